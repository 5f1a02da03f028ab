/*
 * Static holders for values shared across the game: a darkness amount with a point-light list, and
 * the current GameTime. The static constructors give an empty list and a default GameTime, so
 * neither is null before first being set; ScreenManager reads GameTime every update and
 * DarknessAmount while the game screen is active.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Lanlavel.DataComponent.Components;

namespace Lanlavel.Management
{
    public static class PixelShaderEffectManager
    {
        #region Properties

        public static float DarknessAmount { get; set; }
        public static List<PointLight> PointLights { get; set; }
        #endregion

        #region Constructors

        static PixelShaderEffectManager()
        {
            PointLights = new List<PointLight>();
        }
        #endregion
    }

    public static class GameTimer
    {
        #region Properties

        public static GameTime GameTime { get; set; }
        #endregion

        #region Constructors

        static GameTimer()
        {
            GameTime = new GameTime();
        }
        #endregion
    }
}
