/*
 * Global on/off flags for music, sound effects and rumble, all on at start.
 */
using System;

namespace AC
{
    public  static class Settings
    {
        public static Boolean isMusicEnabled = true;
        public static Boolean isSfxEnabled = true;
        public static Boolean isRumbleEnabled = true;

    }
}
