using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LGSE
{
    /// <summary>
    /// Reads the four game pads once a frame and keeps the states of the frame before, so that a
    /// new press (down now, up last frame) can be told from a held button. A null controlling
    /// player means any pad; the out parameter then tells which pad it was.
    /// </summary>
    public class InputState
    {
        const int MaxInputs = 4;

        /// <summary>
        /// Pad states read by the latest Update, indexed by (int)PlayerIndex.
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        /// <summary>
        /// Pad states of the Update before, indexed by (int)PlayerIndex.
        /// </summary>
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        /// <summary>
        /// Latches true once a pad has been seen connected, so a lost pad can be told from one
        /// that was never there.
        /// </summary>
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        /// <summary>
        /// Reads the current state of every pad and keeps the previous one.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// True if the button was pressed this frame on the controlling player's pad, or on any
        /// pad when controllingPlayer is null; playerIndex tells which pad.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (controllingPlayer.HasValue && (int)controllingPlayer.Value != i)
                {
                    continue;
                }

                if (CurrentGamePadStates[i].IsButtonDown(button) && !LastGamePadStates[i].IsButtonDown(button))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// True if the button was pressed this frame on the controlling player's pad, or on any
        /// pad when controllingPlayer is null.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True if Start or Back was pressed this frame.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            return IsNewButtonPress(Buttons.Start, controllingPlayer) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer);
        }

        /// <summary>
        /// True if A or Start was pressed this frame.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True if B or Back was pressed this frame.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True if the D-pad or the left stick was newly pushed up this frame.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// True if the D-pad or the left stick was newly pushed down this frame.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }
    }
}
