/*
 * Options menu that cycles music and sound-effect volume through four localized levels and offers
 * a language switch and a Back entry. When an entry is chosen, GetScreenOptionResult advances the
 * stored level index for a volume entry, rewrites that label and reports which volume changed. The
 * actual volume and language changes are left to the caller. ReloadText rebuilds every label in
 * the current language while keeping both level indices. Update pulses selected entries and
 * updates the screen's components.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lanlavel.DataSpecialized.Screens
{
    public class OptionScreen : Screen
    {
        /// <summary>
        /// Order is High, Medium, Low, Off. Both selection indices point into this list, so index 0
        /// means High.
        /// </summary>
        private List<string> volumeOptions;
        private List<string> languageOptions;
        private readonly ScreenTextManager screenTextManager;

        private int currentSoundEffectSelectionIndex;
        private int currentMusicSelectionIndex;

        public OptionScreen(Sprite backgroundSprite, Vector2 position, ScreenTextManager screenText)
            : base(backgroundSprite, position)
        {
            screenTextManager = screenText;
            currentMusicSelectionIndex = 0;
            currentSoundEffectSelectionIndex = 0;

            volumeOptions = new()
            {
                screenText.GetText(LanguageKey.High),
                screenText.GetText(LanguageKey.Medium),
                screenText.GetText(LanguageKey.Low),
                screenText.GetText(LanguageKey.Off)
            };

            // Indexed by (int)CurrentLanguage, so the language values must map to 0, 1 and 2 in
            // English, French, Spanish order.
            languageOptions = new()
            {
                screenText.GetText(LanguageKey.English),
                screenText.GetText(LanguageKey.French),
                screenText.GetText(LanguageKey.Spanish)
            };

            // Index 0 is the title, 1 the heading, 2 music volume, 3 sound-effect volume, 4
            // language, 5 Back. GetScreenOptionResult reads them by these indices.
            TextFields = new()
            {
                new(FontType.ForteHugeBold, screenText.GetText(LanguageKey.Lanlavel), new(640, 100), Color.White, false),
                new(FontType.ForteHuge, screenText.GetText(LanguageKey.Options), new(640, 250), Color.White, false),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.MusicVolume) + ": " + volumeOptions[currentMusicSelectionIndex], new(640, 350), Color.White, true),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.SoundEffectVolume) + ": " + volumeOptions[currentSoundEffectSelectionIndex], new(640, 450), Color.White, true),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Language) + ": " + languageOptions[(int)screenText.CurrentLanguage], new(640, 550), Color.White, true),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Back), new(640, 650), Color.White, true)
            };

            // Music volume starts selected.
            TextFields[2].IsSelected = true;
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            // The background is placed first in the list, ahead of each DrawComponent's entries.
            var drawInfos = new List<DrawInfo>()
            {
                new(Sprite, Position)
            };

            foreach (var drawComponent in Components.OfType<DrawComponent>())
            {
                drawInfos.AddRange(drawComponent.GetDrawInfo());
            }

            return drawInfos;
        }

        public override void Update(GameTime gameTime)
        {
            foreach (var selectedText in TextFields.Where(t => t.IsSelected))
            {
                var scale = (float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 2000f * MathHelper.TwoPi) * 0.075f + 1f;
                selectedText.Scale = new(scale, scale);
            }

            foreach (var component in Components)
            {
                // Each component is updated with the point (640, 100), the title field's position.
                component.Update(gameTime, new(640, 100));
            }
        }

        public override ScreenOptionResult GetScreenOptionResult()
        {
            // Entries are checked in order 2 to 5, and the first selected one decides the result.
            if (TextFields[2].IsSelected)
            {
                currentMusicSelectionIndex++;

                // Wraps after Off: from index 3 the increment gives 4, which equals the count, so
                // the index returns to 0 (High).
                if (currentMusicSelectionIndex >= volumeOptions.Count)
                {
                    currentMusicSelectionIndex = 0;
                }

                StringBuilder sb = new(screenTextManager.GetText(LanguageKey.MusicVolume) + ": ");
                sb.Append(volumeOptions[currentMusicSelectionIndex]);
                // Only the label is rebuilt here; the new level reaches the caller through the
                // return value.
                TextFields[2].Text = sb;

                return ScreenOptionResult.MusicVolumeChange;
            }

            if (TextFields[3].IsSelected)
            {
                currentSoundEffectSelectionIndex++;

                if (currentSoundEffectSelectionIndex >= volumeOptions.Count)
                {
                    currentSoundEffectSelectionIndex = 0;
                }

                StringBuilder sb = new(screenTextManager.GetText(LanguageKey.SoundEffectVolume) + ": ");
                sb.Append(volumeOptions[currentSoundEffectSelectionIndex]);
                TextFields[3].Text = sb;

                return ScreenOptionResult.SoundEffectVolumeChange;
            }

            // Nothing changes here; the language switch is left to whoever handles LanguageChange.
            if (TextFields[4].IsSelected)
            {
                return ScreenOptionResult.LanguageChange;
            }

            if (TextFields[5].IsSelected)
            {
                return ScreenOptionResult.Back;
            }

            return ScreenOptionResult.None;
        }

        public override void ReloadText(ScreenTextManager screenText)
        {
            volumeOptions.Clear();
            languageOptions?.Clear();
            TextFields.Clear();

            // The level indices are kept, so the labels show the same levels in the new language.
            volumeOptions = new()
            {
                screenText.GetText(LanguageKey.High),
                screenText.GetText(LanguageKey.Medium),
                screenText.GetText(LanguageKey.Low),
                screenText.GetText(LanguageKey.Off)
            };

            languageOptions = new()
            {
                screenText.GetText(LanguageKey.English),
                screenText.GetText(LanguageKey.French),
                screenText.GetText(LanguageKey.Spanish)
            };

            TextFields = new()
            {
                new(FontType.ForteHugeBold, screenText.GetText(LanguageKey.Lanlavel), new(640, 100), Color.White, false),
                new(FontType.ForteHuge, screenText.GetText(LanguageKey.Options), new(640, 250), Color.White, false),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.MusicVolume) + ": " + volumeOptions[currentMusicSelectionIndex], new(640, 350), Color.White, true),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.SoundEffectVolume) + ": " + volumeOptions[currentSoundEffectSelectionIndex], new(640, 450), Color.White, true),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Language) + ": " + languageOptions[(int)screenText.CurrentLanguage], new(640, 550), Color.White, true),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Back), new(640, 650), Color.White, true)
            };

            // Unlike the constructor, this marks the Language entry as selected after a reload.
            TextFields[4].IsSelected = true;
        }
    }
}
