/*
 * Pause menu with two headings (title and Paused) followed by four selectable entries, with
 * Continue preselected. Update pulses the scale of selected entries and updates components at a
 * fixed point. GetDrawInfo returns the background plus DrawComponent output, and
 * GetScreenOptionResult turns the selected index into Game, Options, MainMenu or Exit. ReloadText
 * rebuilds the list with the same indices, which that mapping depends on.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent;

#endregion

namespace Lanlavel.DataSpecialized.Screens
{
    public class PauseScreen : Screen
    {
        public PauseScreen(Sprite backgroundSprite, Vector2 position, ScreenTextManager screenText)
            : base(backgroundSprite, position)
        {
            // Indices 0 and 1 are headings that GetScreenOptionResult never checks; indices 2–5
            // are Continue, Options, MainMenu and Exit.
            TextFields = new List<TextField>

                             {
                                 new TextField(FontType.ForteHugeBold, screenText.GetText(LanguageKey.Lanlavel), new Vector2(640, 100),
                                               Color.White, false),
                                 new TextField(FontType.ForteLarge, screenText.GetText(LanguageKey.Paused), new Vector2(640, 250), Color.White, false),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Continue), new Vector2(640, 350), Color.White, true),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Options), new Vector2(640, 450), Color.White, true),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.MainMenu), new Vector2(640, 550), Color.White, true),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Exit), new Vector2(640, 650), Color.White, true),
                             };
            // Continue starts selected, so the default result is Game.
            TextFields[2].IsSelected = true;
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            // Only the background and DrawComponent output go in; base.GetDrawInfo is not used.
            var result = new List<DrawInfo>();
            result.Add(new DrawInfo(Sprite, Position));
            foreach (DrawComponent component in Components.OfType<DrawComponent>())
            {
                result.AddRange(component.GetDrawInfo());
            }
            return result;
        }

        public override void Update(GameTime gameTime)
        {
            foreach (TextField textField in TextFields.Where(t => t.IsSelected))
            {
                // The scale is 1 + 0.075·sin(2π·t/2000); at t = 1500 ms it hits its low point of
                // 0.925.
                float value = ((float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 2000*2*Math.PI)*0.075f) + 1;
                textField.Scale = new Vector2(value, value);
            }

            foreach (Component component in Components)
            {
                // Each frame, components get the fixed point (640, 100); base.Update is not
                // called.
                component.Update(gameTime, new Vector2(640, 100));
            }
        }

        public override ScreenOptionResult GetScreenOptionResult()
        {
            // The first selected entry in index order decides the result; Continue maps to Game.
            if (TextFields[2].IsSelected)
                return ScreenOptionResult.Game;
            if (TextFields[3].IsSelected)
                return ScreenOptionResult.Options;
            if (TextFields[4].IsSelected)
                return ScreenOptionResult.MainMenu;
            if (TextFields[5].IsSelected)
                return ScreenOptionResult.Exit;
            return ScreenOptionResult.None;
        }


        public override void ReloadText(ScreenTextManager screenText)
        {
            // Rebuilding resets the selection to Continue, whatever was chosen before.
            TextFields.Clear();
            TextFields = new List<TextField>
                             {
                                 new TextField(FontType.ForteHugeBold, screenText.GetText(LanguageKey.Lanlavel), new Vector2(640, 100),
                                               Color.White, false),
                                 new TextField(FontType.ForteLarge, screenText.GetText(LanguageKey.Paused), new Vector2(640, 250), Color.White, false),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Continue), new Vector2(640, 350), Color.White, true),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Options), new Vector2(640, 450), Color.White, true),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.MainMenu), new Vector2(640, 550), Color.White, true),
                                 new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Exit), new Vector2(640, 650), Color.White, true),
                             };
            TextFields[2].IsSelected = true;
        }
    }
}
