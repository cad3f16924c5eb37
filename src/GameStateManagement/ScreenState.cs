/*
 * Lists the four states a screen can be in, which screens such as LevelMenuScreen check while
 * drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    public enum ScreenState
    {
        /// <summary>
        /// LevelMenuScreen.Draw shifts entries left only in this state and right in every other
        /// state.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
