using Microsoft.Xna.Framework.Media;
using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;

namespace AC
{
    /// <summary>
    /// Switches music, sound effects and rumble on and off. Each entry shows its setting and
    /// applies it at once.
    /// </summary>
    class OptionsScreen : MenuScreen
    {
        MenuEntry musicEntry, sfxEntry, rumbleEntry;

        public OptionsScreen()
            : base("Options")
        {
            musicEntry = new MenuEntry("");
            sfxEntry = new MenuEntry("");
            rumbleEntry = new MenuEntry("");
            MenuEntry back = new MenuEntry("Back");
            SetMenuEntryText();

            musicEntry.Selected += musicEntry_Selected;
            sfxEntry.Selected += sfxEntry_Selected;
            rumbleEntry.Selected += rumbleEntry_Selected;
            back.Selected += OnCancel;

            MenuEntries.Add(musicEntry);
            MenuEntries.Add(sfxEntry);
            MenuEntries.Add(rumbleEntry);
            MenuEntries.Add(back);
        }

        void SetMenuEntryText()
        {
            musicEntry.Text = "Music: " + (Settings.isMusicEnabled ? "On" : "Off");
            sfxEntry.Text = "Sound Effects: " + (Settings.isSfxEnabled ? "On" : "Off");
            rumbleEntry.Text = "Rumble: " + (Settings.isRumbleEnabled ? "On" : "Off");
        }

        /// <summary>
        /// Pauses or resumes the song. A game reset starts it again only while music is on.
        /// </summary>
        void musicEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            Settings.isMusicEnabled = !Settings.isMusicEnabled;
            if (Settings.isMusicEnabled)
                MediaPlayer.Resume();
            else
                MediaPlayer.Pause();
            SetMenuEntryText();
        }

        /// <summary>
        /// Mutes or restores every cue through the XACT Default category.
        /// </summary>
        void sfxEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            Settings.isSfxEnabled = !Settings.isSfxEnabled;
            Main.DefaultCategory.SetVolume(Settings.isSfxEnabled ? 1f : 0f);
            SetMenuEntryText();
        }

        void rumbleEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            Settings.isRumbleEnabled = !Settings.isRumbleEnabled;
            SetMenuEntryText();
        }
    }
}
