// Stand-in for XNA 3.1 GamePad input (Microsoft.Xna.Framework.Input): Buttons, GamePad, GamePadState and
// GamePadThumbSticks. Pad One is the keyboard of the game window (A=Space, B=Backspace, X=X, Y=Y, Start=Enter,
// Back=Escape, D-pad=arrows, shoulders=Q/E, left stick=W/A/S/D, right stick=I/J/K/L); the other pads are
// disconnected. Test hooks: GamePad.SetState/ClearState. Leaves out Keyboard, Mouse, dead zones, capabilities,
// PacketNumber, IsButtonUp, ButtonState with GamePadButtons/DPad/Triggers, the trigger, stick-click and Guide
// buttons, and stick directions as buttons except left stick up/down (nothing reads them; the keyboard has no
// triggers).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using PadButtons = Microsoft.Xna.Framework.Input.Buttons;
using WinKeys = System.Windows.Forms.Keys;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Pad buttons as flags, including the left stick's up and down read as buttons.</summary>
    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftShoulder = 256,
        RightShoulder = 512,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912
    }

    /// <summary>Stick positions, -1..1 each way (Y up).</summary>
    public struct GamePadThumbSticks
    {
        private readonly Vector2 left, right;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick) { left = leftThumbstick; right = rightThumbstick; }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    /// <summary>One reading of a pad; the default value is a disconnected pad.</summary>
    public struct GamePadState
    {
        private const float Threshold = 0.5f;
        private readonly PadButtons buttons;
        private readonly GamePadThumbSticks thumbSticks;
        private readonly bool isConnected;

        /// <summary>A connected state with these sticks and pressed buttons (the triggers are not kept).</summary>
        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params PadButtons[] buttons)
        {
            PadButtons pressed = 0;
            foreach (PadButtons button in buttons)
            {
                pressed |= button;
            }
            if (leftThumbStick.Y < -Threshold)
            {
                pressed |= PadButtons.LeftThumbstickDown;
            }
            if (leftThumbStick.Y > Threshold)
            {
                pressed |= PadButtons.LeftThumbstickUp;
            }
            this.buttons = pressed;
            thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            isConnected = true;
        }

        public bool IsConnected { get { return isConnected; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }

        public bool IsButtonDown(PadButtons button) { return (buttons & button) == button; }
    }

    /// <summary>Reads the pads: pad One from the game window's keyboard, or a state set by a test.</summary>
    public static class GamePad
    {
        private static readonly HashSet<WinKeys> KeysDown = new HashSet<WinKeys>();
        private static readonly GamePadState?[] Overrides = new GamePadState?[4];
        private static readonly WinKeys[] ButtonKeys = { WinKeys.Space, WinKeys.Back, WinKeys.X, WinKeys.Y, WinKeys.Enter, WinKeys.Escape,
            WinKeys.Up, WinKeys.Down, WinKeys.Left, WinKeys.Right, WinKeys.Q, WinKeys.E };
        private static readonly Buttons[] KeyButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight, Buttons.LeftShoulder, Buttons.RightShoulder };

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (KeysDown)
            {
                GamePadState? set = Overrides[(int)playerIndex];
                if (set.HasValue)
                {
                    return set.Value;
                }
                if (playerIndex != PlayerIndex.One)
                {
                    return new GamePadState();
                }
                List<Buttons> pressed = new List<Buttons>();
                for (int i = 0; i < ButtonKeys.Length; i++)
                {
                    if (KeysDown.Contains(ButtonKeys[i]))
                    {
                        pressed.Add(KeyButtons[i]);
                    }
                }
                return new GamePadState(Stick(WinKeys.A, WinKeys.D, WinKeys.S, WinKeys.W), Stick(WinKeys.J, WinKeys.L, WinKeys.K, WinKeys.I),
                    0f, 0f, pressed.ToArray());
            }
        }

        private static Vector2 Stick(WinKeys left, WinKeys right, WinKeys down, WinKeys up)
        {
            return new Vector2((KeysDown.Contains(right) ? 1f : 0f) - (KeysDown.Contains(left) ? 1f : 0f),
                (KeysDown.Contains(up) ? 1f : 0f) - (KeysDown.Contains(down) ? 1f : 0f));
        }

        /// <summary>No motors here; true when the pad is connected, as XNA reports.</summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return GetState(playerIndex).IsConnected;
        }

        /// <summary>Test hook: GetState returns this state for the pad until ClearState.</summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            lock (KeysDown)
            {
                Overrides[(int)playerIndex] = state;
            }
        }

        /// <summary>Test hook: hands the pad back to the keyboard (pad One) or to disconnected.</summary>
        public static void ClearState(PlayerIndex playerIndex)
        {
            lock (KeysDown)
            {
                Overrides[(int)playerIndex] = null;
            }
        }

        internal static void KeyChanged(WinKeys key, bool down)
        {
            lock (KeysDown)
            {
                if (down)
                {
                    KeysDown.Add(key);
                }
                else
                {
                    KeysDown.Remove(key);
                }
            }
        }

        internal static void ReleaseKeys()
        {
            lock (KeysDown)
            {
                KeysDown.Clear();
            }
        }
    }
}
