/*
 * Screen with only a background: it sets no text fields, always reports ScreenOptionResult.None
 * and ignores language reloads.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;

namespace Lanlavel.DataSpecialized.Screens
{
    public class FadeScreen : Screen
    {
        public FadeScreen(Sprite backgroundSprite, Vector2 position, ScreenTextManager screenText)
            : base(backgroundSprite, position)
        {
        }

        public override ScreenOptionResult GetScreenOptionResult()
        {
            return ScreenOptionResult.None;
        }

        public override void ReloadText(ScreenTextManager screenText)
        {
        }
    }
}
