/*
 * Animates and draws the front-end screens according to Main.MenuState. Update advances FadeTimer
 * objects and writes the results into position, scale, alpha and offset fields, which Draw reads
 * to place the background, title logo, loading text and footer logo. One shared timer, trans,
 * drives every slide. updateTran resets it on each state change and stores the background's
 * current position as the start of the new state's MenuAnim, so each slide begins where the last
 * one ended. The Loading state runs a timed intro that also starts the threaded load and the song
 * once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using LGSE.Helpers;

namespace AC
{
    #region Menu Class
    public class Menu
    {
        Texture2D avatarText, background, shadowEdge, loadingText, lighthouseGames,
            loadingGame;
        SoundEffect sfxHit;

        /// <summary>
        /// trans is shared by all states and is reset to 0 by updateTran whenever Main.MenuState
        /// changes.
        /// </summary>
        FadeTimer scrollMenuDown, trans;
        FadeTimer scaleTimer, introTimer, loadingScaleTimer, loadingFadeTimer;
        Vector2 position;

        SpriteFont font;


        #region Animation Objects
        /// <summary>
        /// Each MenuAnim holds a slide target and duration; its StartPosition is overwritten with
        /// the current position when its state is entered.
        /// </summary>
        MenuAnim main = new MenuAnim(new Vector2(0.0f, -1000.0f), new Vector2(0, -900), TimeSpan.FromSeconds(1));

        /// <summary>
        /// Offset added to the title logo's centre: random shake during the Loading intro, then a
        /// downward slide of 220 and later 320 pixels.
        /// </summary>
        Vector2 randomMovement = new Vector2(0.0f, 0.0f);
        FadeTimer scrollStartDown;
        #endregion

        /// <summary>
        /// Pulse direction for the loading text: true grows toward scale 1.1, false shrinks toward
        /// 0.9.
        /// </summary>
        bool loadingScaleDirection = true;
        /// <summary>
        /// Loading also slides from start.StartPosition, which stays (0, -1220) until the Start
        /// state is first entered.
        /// </summary>
        MenuAnim start = new MenuAnim(new Vector2(0.0f, -1220.0f), new Vector2(0, -900), TimeSpan.FromSeconds(2));
        int loadingPositionY = -50;

        float scale, loadingScale = 1f;
        /// <summary>
        /// facebookAlpha starts at 0, so the footer logo is invisible until facebookFade runs in
        /// Start or MainMenu.
        /// </summary>
        byte avatarLogoAlpha = 255, loadingAlpha = 255, facebookAlpha;

        FadeTimer facebookFade;
        MenuAnim rewards = new MenuAnim(new Vector2(0, -600), new Vector2(0, -500), TimeSpan.FromSeconds(1));
        MenuAnim credits = new MenuAnim(new Vector2(0, -900), new Vector2(-1280, -900), TimeSpan.FromSeconds(1));
        MenuAnim topScores = new MenuAnim(new Vector2(0, -900), new Vector2(-1280, -900), TimeSpan.FromSeconds(1));

        FadeTimer gameLoadingFade;
        /// <summary>
        /// Latches so the threaded load, the song and the hit sound each start only once per Menu
        /// instance.
        /// </summary>
        bool onceOnly = true, playSfxOnceOnly = true;

        Pulse pulseLoading;

        /// <summary>
        /// Starts at MenuState's default value; if Main.MenuState begins at that value, the first
        /// update performs no reset.
        /// </summary>
        MenuState lastState;

        public Vector2 Position
        {
            get { return position; }
        }

        FadeTimer startGame;

        /// <summary>
        /// Set true once startGame reaches 1 and never cleared.
        /// </summary>
        bool startGameBool;

        /// <summary>
        /// Timers exist after construction, but LoadContent must run before Update or Draw touches
        /// any texture, sound or font.
        /// </summary>
        public Menu()
        {
            scrollMenuDown = new FadeTimer();
            trans = new FadeTimer();
            scaleTimer = new FadeTimer();
            introTimer = new FadeTimer();
            scrollStartDown = new FadeTimer();
            gameLoadingFade = new FadeTimer();
            loadingFadeTimer = new FadeTimer();
            loadingScaleTimer = new FadeTimer();
            facebookFade = new FadeTimer();
            startGame = new FadeTimer();
        }

        /// <summary>
        /// Load all content for the menus
        /// </summary>
        /// <param name="game"></param>
        public void LoadContent(Game game)
        {
            #region Load Textures

            background = game.Content.Load<Texture2D>("Menu/Base");


            shadowEdge = game.Content.Load<Texture2D>("Menu/Shadow_Edge");

            avatarText = game.Content.Load<Texture2D>("Menu/Title_Text");
            loadingText = game.Content.Load<Texture2D>("Menu/LoadingText");
            lighthouseGames = game.Content.Load<Texture2D>("Menu/FacebookLighthouse");

            sfxHit = game.Content.Load<SoundEffect>("Menu/LogoSfx");

            font = game.Content.Load<SpriteFont>("Fonts/MenuFont");

            loadingGame = game.Content.Load<Texture2D>("Menu/Objective");

            #endregion

            #region Generate Pulses

            // Used only when drawing the GameLoading state.
            pulseLoading = new Pulse(game, "Menu/LoadingText", TimeSpan.FromSeconds(1f), 0.95f, 1f);

            #endregion
        }

        /// <summary>
        /// Update the menus depending on the current menu state.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Runs first so a state change made since the last frame resets trans before any case
            // reads it.
            updateTran();
            switch (Main.MenuState)
            {
                case MenuState.Loading:
                    // For the first 0.2 s the method returns here, which also skips the closing
                    // updateTran call.
                    startGame.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.2),
                        1);
                    if (startGame.TransitionPosition == 1)
                    {
                        startGameBool = true;
                    }

                    if (!startGameBool)
                        return;

                    if (playSfxOnceOnly == true)
                    {
                        playSfxOnceOnly = false;
                        sfxHit.Play();
                    }

                    // Intro order: scaleTimer shrinks the logo from 10x to 1x over 0.5 s,
                    // introTimer then decays a shake from 3 to 0 pixels over 0.7 s, and the slide
                    // below follows. At introTimer 0.5, scaleMove is 1.5 and the background and
                    // logo jitter within 1.5 pixels each frame.
                    scaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5), 1);
                    float scaleMove = 0;
                    if (scaleTimer.TransitionPosition == 1)
                    {
                        introTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.7), 1);
                        scaleMove = MathHelper.Lerp(3, 0, introTimer.TransitionPosition);
                    }
                    // After the shake, trans slides the background to (0, -1000) over 1 s while
                    // the logo and loading text drop 220 pixels; at trans 0.5, SmoothStep gives
                    // the midpoint, so Y is -1110 when starting from -1220.
                    if (introTimer.TransitionPosition == 1)
                    {
                        scaleMove = 0;
                        #region trans
                        trans.UpdateTransition(gameTime, TimeSpan.FromSeconds(1), 1);

                        position.X = MathHelper.SmoothStep(start.StartPosition.X,
                            0, trans.TransitionPosition);

                        position.Y = MathHelper.SmoothStep(start.StartPosition.Y,
                            -1000, trans.TransitionPosition);

                        randomMovement.Y = MathHelper.SmoothStep(0, 220, trans.TransitionPosition);
                        loadingPositionY = (int)MathHelper.SmoothStep(0, 220, trans.TransitionPosition);

                        // The pulse timer runs up for 0.7 s and back down for 0.7 s, scaling the
                        // loading text between 0.9 and 1.1.
                        if (loadingScaleDirection == true)
                        {
                            loadingScaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.7), 1);
                        }
                        else
                        {
                            loadingScaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.7), -1);
                        }
                        loadingScale = MathHelper.SmoothStep(0.9f, 1.1f, loadingScaleTimer.TransitionPosition);

                        if (loadingScaleTimer.TransitionPosition == 1)
                        {
                            loadingScaleDirection = false;
                        }
                        if (loadingScaleTimer.TransitionPosition == 0)
                        {
                            loadingScaleDirection = true;

                            // The first time the pulse returns to 0, about 1.4 s into the slide,
                            // the threaded load and the song start; onceOnly stops a repeat.
                            if (onceOnly == true)
                            {
                                Main.BeginThreadedLoad = true;
                                onceOnly = false;
                                MediaPlayer.Play(Main.Song);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Until the shake ends the background sits at (0, -1220) plus jitter;
                        // during the scale stage scaleMove is 0, so it stays still.
                        position = new Vector2(0 + GameHelper.RandomNumberBetween(-scaleMove, scaleMove),
                            -1220 + GameHelper.RandomNumberBetween(-scaleMove, scaleMove));
                        randomMovement = new Vector2(GameHelper.RandomNumberBetween(-scaleMove, scaleMove),
                            GameHelper.RandomNumberBetween(-scaleMove, scaleMove));
                        scale = MathHelper.SmoothStep(10, 1, scaleTimer.TransitionPosition);
                    }
                    break;
                case MenuState.Start:
                    // Start fades the loading text out over 0.5 s while trans slides the
                    // background from wherever Loading left it to (0, -900) over 2 s; the logo
                    // drops from 220 to 320 and fades out with the slide.
                    loadingFadeTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5),
                        1);
                    trans.UpdateTransition(gameTime, start.TransitionTime, 1);

                    position.X = MathHelper.SmoothStep(start.StartPosition.X,
                        start.EndPosition.X, trans.TransitionPosition);

                    position.Y = MathHelper.SmoothStep(start.StartPosition.Y,
                        start.EndPosition.Y, trans.TransitionPosition);

                    // At fade 0.5, SmoothStep gives 127.5, so alpha is 255 - 127.5 = 127.5,
                    // truncated to 127.
                    loadingAlpha = (byte)(255 - MathHelper.SmoothStep(0, 255, loadingFadeTimer.TransitionPosition));

                    randomMovement.Y = MathHelper.SmoothStep(220, 320, trans.TransitionPosition);
                    avatarLogoAlpha = (byte)(255 - MathHelper.SmoothStep(0, 255, trans.TransitionPosition));

                    loadingPositionY = (int)MathHelper.SmoothStep(220, 300, trans.TransitionPosition);

                    if (loadingScaleDirection == true)
                    {
                        loadingScaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.7), 1);
                    }
                    else
                    {
                        loadingScaleTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.7), -1);
                    }
                    loadingScale = MathHelper.SmoothStep(0.9f, 1.1f, loadingScaleTimer.TransitionPosition);

                    if (loadingScaleTimer.TransitionPosition == 1)
                    {
                        loadingScaleDirection = false;
                    }
                    if (loadingScaleTimer.TransitionPosition == 0)
                    {
                        loadingScaleDirection = true;
                    }

                    // The footer logo begins fading in only after the Start slide has finished.
                    if (trans.TransitionPosition == 1)
                    {
                        facebookFade.UpdateTransition(gameTime, TimeSpan.FromSeconds(1), 1);
                        facebookAlpha = (byte)MathHelper.SmoothStep(0, 255, facebookFade.TransitionPosition);
                    }

                    break;
                case MenuState.MainMenu:
                    // MainMenu slides to (0, -900) over 1 s and keeps facebookFade running, so the
                    // footer logo finishes fading in if Start left it partway.
                    trans.UpdateTransition(gameTime, main.TransitionTime, 1);

                    position.X = MathHelper.SmoothStep(main.StartPosition.X,
                        main.EndPosition.X, trans.TransitionPosition);

                    position.Y = MathHelper.SmoothStep(main.StartPosition.Y,
                        main.EndPosition.Y, trans.TransitionPosition);

                    facebookFade.UpdateTransition(gameTime, TimeSpan.FromSeconds(1), 1);
                    facebookAlpha = (byte)MathHelper.SmoothStep(0, 255, facebookFade.TransitionPosition);

                    break;

                case MenuState.TopScores:

                    // TopScores and Credits slide the background 1280 pixels left over 1 s;
                    // Rewards moves it to (0, -500).
                    trans.UpdateTransition(gameTime, topScores.TransitionTime, 1);

                    position.X = MathHelper.SmoothStep(topScores.StartPosition.X,
                        topScores.EndPosition.X, trans.TransitionPosition);

                    position.Y = MathHelper.SmoothStep(topScores.StartPosition.Y,
                        topScores.EndPosition.Y, trans.TransitionPosition);

                    break;

                case MenuState.Rewards:
                    trans.UpdateTransition(gameTime, rewards.TransitionTime, 1);

                    position.X = MathHelper.SmoothStep(rewards.StartPosition.X,
                        rewards.EndPosition.X, trans.TransitionPosition);

                    position.Y = MathHelper.SmoothStep(rewards.StartPosition.Y,
                        rewards.EndPosition.Y, trans.TransitionPosition);
                    break;
                case MenuState.Credits:
                    trans.UpdateTransition(gameTime, credits.TransitionTime, 1);

                    position.X = MathHelper.SmoothStep(credits.StartPosition.X,
                        credits.EndPosition.X, trans.TransitionPosition);

                    position.Y = MathHelper.SmoothStep(credits.StartPosition.Y,
                        credits.EndPosition.Y, trans.TransitionPosition);
                    break;
                // GameLoading does no work here; its fade and pulse advance inside Draw.
                case MenuState.GameLoading:

                    break;
                case MenuState.Exit:
                    break;
            }
            // Runs again so a state change seen now resets trans and records the start position
            // before Draw reads position.
            updateTran();
        }

        /// <summary>
        /// On a change of Main.MenuState, resets trans and stores the current position as the new
        /// state's slide start; Loading has no case, so entering it only resets trans.
        /// </summary>
        private void updateTran()
        {
            if (lastState != Main.MenuState)
            {
                trans.TransitionPosition = 0;
                lastState = Main.MenuState;


                switch (Main.MenuState)
                {
                    case MenuState.Start:
                        start.StartPosition = position;
                        break;
                    case MenuState.MainMenu:
                        main.StartPosition = position;
                        break;

                    case MenuState.TopScores:
                        topScores.StartPosition = position;
                        break;
                    case MenuState.Rewards:
                        rewards.StartPosition = position;
                        break;
                    case MenuState.Credits:
                        credits.StartPosition = position;
                        break;
                    case MenuState.GameLoading:

                        break;
                    case MenuState.Exit:
                        break;
                }
            }
        }

        /// <summary>
        /// The same as the update except it draws whichever menu (depending on the state)
        /// using the information calculates and passed to it by the Update method.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Every slide moves the screen by moving this background; the shadow edge stays fixed
            // at the origin.
            spriteBatch.Draw(background, position, Color.White);

            spriteBatch.Draw(shadowEdge,
                Vector2.Zero,
                Color.White);

            switch (Main.MenuState)
            {
                case MenuState.Loading:
                    // The logo's origin is its centre, so the 10x to 1x scale shrinks around (640,
                    // 390) plus randomMovement.
                    spriteBatch.Draw(avatarText, new Vector2(640 + randomMovement.X, 390 + randomMovement.Y), new Rectangle(0, 0,
                        avatarText.Width, avatarText.Height), Color.White, 0f,
                        new Vector2(avatarText.Width / 2, avatarText.Height / 2), scale,
                        SpriteEffects.None, 0f);


                    spriteBatch.Draw(loadingText, new Vector2(640, loadingPositionY), new Rectangle(0, 0,
                        loadingText.Width, loadingText.Height), Color.White, 0f,
                        new Vector2(loadingText.Width / 2, loadingText.Height / 2), loadingScale,
                        SpriteEffects.None, 0f);

                   
                    break;
                case MenuState.Start:
                    spriteBatch.Draw(loadingText, new Vector2(640, loadingPositionY), new Rectangle(0, 0,
                           loadingText.Width, loadingText.Height), new Color(255, 255, 255, loadingAlpha), 0f,
                           new Vector2(loadingText.Width / 2, loadingText.Height / 2), loadingScale,
                           SpriteEffects.None, 0f);

                    // Avatar Logo

                    spriteBatch.Draw(avatarText, new Vector2(640 + randomMovement.X, 390 + randomMovement.Y), new Rectangle(0, 0,
                        avatarText.Width, avatarText.Height), new Color(255, 255, 255, avatarLogoAlpha), 0f,
                        new Vector2(avatarText.Width / 2, avatarText.Height / 2), scale,
                        SpriteEffects.None, 0f);

             
                    // With no controlling player, Press Start drops in from just above the top to
                    // y 230 minus one line, centred by MeasureString and pulsing with
                    // loadingScale; otherwise the loading text is drawn again at full opacity over
                    // the fading copy.
                    if (GameHelper.ControllingPlayer == null)
                    {
                        spriteBatch.DrawString(font, "Press Start",
                            new Vector2(640,
                                MathHelper.SmoothStep(-font.LineSpacing, 230 - font.LineSpacing, trans.TransitionPosition)), Color.White, 0f, new Vector2(font.MeasureString("Press Start").X / 2f, font.MeasureString("Press Start").Y / 2f), loadingScale,
                            SpriteEffects.None, 0f);
                    }
                    else
                    {
                        spriteBatch.Draw(loadingText, new Vector2(640, loadingPositionY), new Rectangle(0, 0,
                            loadingText.Width, loadingText.Height), Color.White, 0f,
                            new Vector2(loadingText.Width / 2, loadingText.Height / 2), loadingScale,
                            SpriteEffects.None, 0f);
                    }

                    break;
                case MenuState.GameLoading:
                    // This timer advances in Draw, not Update, so the objective screen's 0.5 s
                    // fade-in follows the draw calls.
                    gameLoadingFade.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5), 1);
                    spriteBatch.Draw(loadingGame,
                        new Vector2(0, 0),
                        new Color(255, 255, 255, (byte)MathHelper.SmoothStep(0, 255, gameLoadingFade.TransitionPosition)));

                    // The pulse is also updated here, then drawn at (640, 318).
                    pulseLoading.Update(gameTime);
                    pulseLoading.Draw(gameTime, spriteBatch, new Vector2(640, 318));
                    break;
                case MenuState.Exit:
                    break;
            }

            // Logo

            spriteBatch.Draw(lighthouseGames, new Vector2(640 + position.X, 645 + position.Y + 900), new Rectangle(0, 0,
                lighthouseGames.Width, lighthouseGames.Height), new Color(255, 255, 255, facebookAlpha), 0f,
                new Vector2(lighthouseGames.Width / 2, lighthouseGames.Height / 2), 1f,
                SpriteEffects.None, 0f);
        }
    }
    #endregion

    #region MenuAnimation Class
    /// <summary>
    /// Only StartPosition changes after construction; updateTran writes it when the matching state
    /// is entered.
    /// </summary>
    class MenuAnim
    {
        public Vector2 StartPosition;
        public Vector2 EndPosition;
        public TimeSpan TransitionTime;

        public MenuAnim(Vector2 startPos, Vector2 endPos, TimeSpan transTime)
        {
            StartPosition = startPos;
            EndPosition = endPos;
            TransitionTime = transTime;
        }
    }
    #endregion
}
