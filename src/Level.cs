/*
 * Draws a side-scrolling parallax scene from stacked textures whose horizontal offsets follow the
 * player's Z position. LoadContent must run first, since the textures start null and drawing reads
 * their Width. Update then recomputes each layer's X offset, and Draw tiles the six background
 * layers inside its own Begin/End pair. DrawFrontLayer draws one more grass layer but opens no
 * batch itself.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;
using Microsoft.Xna.Framework;

namespace AC
{
    class Level
    {
        Texture2D mountain;
        Texture2D blueTrees;
        Texture2D trees;
        Texture2D backGrass;
        Texture2D animalLayer;
        Texture2D frontGrass;

        Texture2D blurGrass;

        /// <summary>
        /// Each Y is the layer's fixed screen-space top edge; only X changes at run time.
        /// </summary>
        Vector2 mountainOffset = new Vector2(0f, -200f);
        Vector2 blueTreesOffset = new Vector2(0f, 300);
        Vector2 treesOffset = new Vector2(0f, 300);
        Vector2 backGrassOffset = new Vector2(0f, 560);
        Vector2 animalLayerOffset = new Vector2(0f, 600);
        Vector2 frontGrassOffset = new Vector2(0f, 600);

        Vector2 blurGrassOffset = new Vector2(0f, 560);

        FadeTimer fadeBlurLayer = new FadeTimer();

        public Level()
        {


        }

        public void LoadContent(Game game)
        {
            mountain = game.Content.Load<Texture2D>("Level/BackGroundMountain");
            blueTrees = game.Content.Load<Texture2D>("Level/Layer1_Blue_flipped");
            trees = game.Content.Load<Texture2D>("Level/layer1_alpha");
            backGrass = game.Content.Load<Texture2D>("Level/grasstufts1");
            animalLayer = game.Content.Load<Texture2D>("Level/GroundLayer");
            // Same asset name as backGrass; ContentManager caches loads by name, so both fields
            // hold the same texture.
            frontGrass = game.Content.Load<Texture2D>("Level/grasstufts1");

            blurGrass = game.Content.Load<Texture2D>("Level/grasstufts");
        }

        public void Update(GameTime gameTime, Player player)
        {
            // The smaller a layer's divisor, the farther it scrolls per unit of Z. Lerp is not
            // clamped, so the amount can pass 1: with Z = -50 the mountain gets 0.005 of -405,
            // about -2, while the front grass gets 2, giving -810.
            mountainOffset.X = MathHelper.Lerp(0f, -405f, player.Position.Z * -1 / 10000f);
            blueTreesOffset.X = MathHelper.Lerp(0f, -385f, player.Position.Z * -1 / 250f);
            treesOffset.X = MathHelper.Lerp(0f, -405f, player.Position.Z * -1 / 150f);
            backGrassOffset.X = MathHelper.Lerp(0f, -405f, player.Position.Z * -1 / 100f);
            animalLayerOffset.X = MathHelper.Lerp(0f, -405f, player.Position.Z * -1 / 50f);
            frontGrassOffset.X = MathHelper.Lerp(0f, -405f, player.Position.Z * -1 / 25f);

            blurGrassOffset.X = MathHelper.Lerp(0f, -405f, player.Position.Z * -1 / 10f);

            fadeBlurLayer.UpdateTransition(gameTime, TimeSpan.FromSeconds(2), 1);
        }

        /// <summary>
        /// Layers go farthest to nearest so each one paints over those behind it.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            DrawBackground(mountainOffset, spriteBatch, mountain);
            DrawBackground(blueTreesOffset, spriteBatch, blueTrees);
            DrawBackground(treesOffset, spriteBatch, trees);
            DrawBackground(backGrassOffset, spriteBatch, backGrass);
            DrawBackground(animalLayerOffset, spriteBatch, animalLayer);
            DrawBackground(frontGrassOffset, spriteBatch, frontGrass);
            spriteBatch.End();
        }

        /// <summary>
        /// Calls Draw with no Begin or End, so the caller must already have the batch open.
        /// </summary>
        public void DrawFrontLayer(GameTime gameTime, SpriteBatch spriteBatch)   
        {
            DrawBackground(blurGrassOffset, spriteBatch, blurGrass);
        }

        void DrawBackground(Vector2 scrollOffset, SpriteBatch spriteBatch, Texture2D texture, float scale)
        {
            int diff = (int)scrollOffset.X % texture.Width;

            if (diff > 0)
            {
                diff -= texture.Width;
            }

            for (int x = diff; x < 1280; x += texture.Width)
            {
                spriteBatch.Draw(texture, new Vector2(640, 650),
                        new Rectangle(0, 0, texture.Width, texture.Height), 
                        new Color(255, 255, 255, 255), 
                        0.0f, 
                        new Vector2(texture.Width / 2, texture.Height / 2),
                        scale,
                        SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Repeats the texture across a 1280-pixel span starting from the scrolled offset; a
        /// zero-width texture makes the remainder throw DivideByZeroException.
        /// </summary>
        void DrawBackground(Vector2 scrollOffset, SpriteBatch spriteBatch, Texture2D texture)
        {
            // C# remainder keeps the dividend's sign, so a negative offset gives a value in
            // (-Width, 0]. A positive one is shifted down by one width, so the first tile always
            // starts at or left of 0.
            int diff = (int)scrollOffset.X % texture.Width;

            if (diff > 0)
            {
                diff -= texture.Width;
            }

            // For X = -810 and a 512-wide texture, diff is -298 and tiles land at -298, 214, 726
            // and 1238, the last covering the right edge.
            for (int x = diff; x < 1280; x += texture.Width)
            {
                spriteBatch.Draw(texture, new Vector2(x, scrollOffset.Y),
                        new Color(255, 255, 255, 255));
            }
        }
    }
}
