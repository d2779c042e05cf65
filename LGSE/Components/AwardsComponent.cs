using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Components
{
    /// <summary>
    /// Holds the game's awards, keeps each gamer's progress and unlocks, saves and loads them as
    /// XML, and shows a short notice with the award's picture when one is unlocked.
    /// </summary>
    public class AwardsComponent : DrawableGameComponent
    {
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<AwardRecord>));
        static readonly TimeSpan toastDuration = TimeSpan.FromSeconds(3);

        SpriteBatch spriteBatch;
        SpriteFont font;
        Queue<Award> toasts = new Queue<Award>();
        TimeSpan toastTime;

        /// <summary>
        /// The awards, in the order the game lists them.
        /// </summary>
        public List<Award> Awards = new List<Award>();

        /// <summary>
        /// The path of the award file, set by the game once a storage device is chosen.
        /// </summary>
        public string filename;

        public AwardsComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Fonts/HelpFont");
            LoadTextures();
            base.LoadContent();
        }

        /// <summary>
        /// Loads the textures of awards that do not have one yet.
        /// </summary>
        void LoadTextures()
        {
            foreach (Award award in Awards)
            {
                if (award.Texture == null)
                {
                    award.Texture = Game.Content.Load<Texture2D>(award.TextureAssetName);
                }
            }
        }

        public bool IsAwardUnlocked(Award award, string gamertag)
        {
            AwardRecord record;
            return award.Records.TryGetValue(gamertag, out record) && record.Unlocked;
        }

        /// <summary>
        /// Unlocks the award for the gamer and shows the unlock notice the first time.
        /// </summary>
        public void UnlockAward(Award award, string gamertag)
        {
            AwardRecord record = GetRecord(award, gamertag);
            if (!record.Unlocked)
            {
                record.Unlocked = true;
                toasts.Enqueue(award);
            }
        }

        /// <summary>
        /// Adds progress for the gamer and unlocks the award once ProgressNeeded is reached.
        /// </summary>
        public void AddAwardProgress(Award award, string gamertag, int amount)
        {
            AwardRecord record = GetRecord(award, gamertag);
            record.Progress += amount;
            if (record.Progress >= award.ProgressNeeded)
            {
                UnlockAward(award, gamertag);
            }
        }

        AwardRecord GetRecord(Award award, string gamertag)
        {
            AwardRecord record;
            if (!award.Records.TryGetValue(gamertag, out record))
            {
                record = new AwardRecord();
                record.Gamertag = gamertag;
                record.Award = award.Name;
                award.Records.Add(gamertag, record);
            }
            return record;
        }

        /// <summary>
        /// Writes every gamer's progress to the file. The caller opens the storage container.
        /// </summary>
        public void SaveAwardProgress(string path)
        {
            List<AwardRecord> records = new List<AwardRecord>();
            foreach (Award award in Awards)
            {
                records.AddRange(award.Records.Values);
            }
            using (FileStream stream = File.Create(path))
            {
                serializer.Serialize(stream, records);
            }
        }

        /// <summary>
        /// Replaces every gamer's progress with the file's. Records of unknown awards are dropped.
        /// The caller opens the storage container.
        /// </summary>
        public void LoadAwardProgress(string path)
        {
            List<AwardRecord> records;
            using (FileStream stream = File.OpenRead(path))
            {
                records = (List<AwardRecord>)serializer.Deserialize(stream);
            }
            foreach (Award award in Awards)
            {
                award.Records.Clear();
            }
            foreach (AwardRecord record in records)
            {
                Award award = Awards.Find(a => a.Name == record.Award);
                if (award != null)
                {
                    award.Records[record.Gamertag] = record;
                }
            }
        }

        /// <summary>
        /// Times the unlock notice at the head of the queue.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (toasts.Count > 0)
            {
                toastTime += gameTime.ElapsedGameTime;
                if (toastTime >= toastDuration)
                {
                    toasts.Dequeue();
                    toastTime = TimeSpan.Zero;
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the unlock notice: the award's picture and its name near the top of the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (toasts.Count > 0)
            {
                Award award = toasts.Peek();
                Vector2 position = new Vector2(440, 40);
                spriteBatch.Begin();
                spriteBatch.Draw(award.Texture, position, Color.White);
                spriteBatch.DrawString(font, "Award unlocked: " + award.Name, position + new Vector2(70, 0), Color.White);
                spriteBatch.End();
            }
            base.Draw(gameTime);
        }
    }
}
