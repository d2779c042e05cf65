using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    /// <summary>
    /// The IMessageDisplay service: each message stays on screen for a few seconds, newest on
    /// top, and fades out over its last half second.
    /// </summary>
    class AnimalMessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        /// <summary>
        /// One message on screen and the time it has left.
        /// </summary>
        class Message
        {
            public string Text;
            public Color Color;
            public TimeSpan TimeLeft;
        }

        List<Message> messages = new List<Message>();
        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// Registers itself as the IMessageDisplay service, which Main looks up in LoadContent.
        /// </summary>
        public AnimalMessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Fonts/ArialBlack16");
        }

        /// <summary>
        /// Shows string.Format(message, parameters) for three seconds, in the colour of a leading
        /// Color argument or else in white.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            Message item = new Message();
            item.Color = Color.White;
            if (parameters.Length > 0 && parameters[0] is Color)
            {
                item.Color = (Color)parameters[0];
                object[] rest = new object[parameters.Length - 1];
                Array.Copy(parameters, 1, rest, 0, rest.Length);
                parameters = rest;
            }
            item.Text = string.Format(message, parameters);
            item.TimeLeft = TimeSpan.FromSeconds(3);
            messages.Insert(0, item);
        }

        public override void Update(GameTime gameTime)
        {
            foreach (Message item in messages)
            {
                item.TimeLeft -= gameTime.ElapsedGameTime;
            }
            messages.RemoveAll(item => item.TimeLeft <= TimeSpan.Zero);
        }

        /// <summary>
        /// Draws the messages centred one line apart below the top of the title-safe area, each
        /// with a one-pixel black shadow.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (messages.Count == 0)
                return;

            spriteBatch.Begin();
            Vector2 position = new Vector2(640, 120);
            foreach (Message item in messages)
            {
                byte alpha = (byte)(255 * MathHelper.Clamp((float)item.TimeLeft.TotalSeconds * 2, 0, 1));
                Vector2 origin = font.MeasureString(item.Text) / 2;
                spriteBatch.DrawString(font, item.Text, position + Vector2.One, new Color(0, 0, 0, alpha), 0f,
                    origin, 1f, SpriteEffects.None, 0f);
                spriteBatch.DrawString(font, item.Text, position, new Color(item.Color.R, item.Color.G, item.Color.B, alpha), 0f,
                    origin, 1f, SpriteEffects.None, 0f);
                position.Y += font.LineSpacing;
            }
            spriteBatch.End();
        }
    }
}
