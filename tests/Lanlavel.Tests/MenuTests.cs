/*
 * Each fact passes the name of a private script to GameDriver.Play, which runs it against the real
 * game in a child process and checks the exit code. The driver polls the waits a script yields
 * once a frame, so the assertions between two yields see the menu only after a whole press and
 * release. Choose walks the main menu, Press and Tilt move and act, and OnScreen waits until a
 * screen is current and no fade runs. The exit scripts end on a wait that never comes true, so
 * only the game closing itself can finish them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataSpecialized.Screens;
using Lanlavel.DataSpecialized.Units;
using Lanlavel.Management;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Lanlavel.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainMenuSelectionFollowsDPadAndLeftStickAndASelects() => GameDriver.Play<MenuTests>(nameof(MainMenu));

        /// <summary>
        /// closesItself makes exit code 2 the pass: the game must close in GameState.Exit while the
        /// script is still waiting.
        /// </summary>
        [Fact]
        public void ExitInTheMainMenuClosesTheGame() => GameDriver.Play<MenuTests>(nameof(MainMenuExit), closesItself: true);

        [Fact]
        public void OptionsCycleBothVolumesAndBackReturnsToTheMainMenu() => GameDriver.Play<MenuTests>(nameof(Volumes));

        [Fact]
        public void LanguageCyclesEnglishFrenchSpanishAndReloadsEveryScreen() => GameDriver.Play<MenuTests>(nameof(Languages));

        [Fact]
        public void DirectionsShowCaptionsAndFourVideosAndBackReturns() => GameDriver.Play<MenuTests>(nameof(Directions));

        [Fact]
        public void CreditsAnimateTheFoxAndBearAndBackReturns() => GameDriver.Play<MenuTests>(nameof(Credits));

        [Fact]
        public void BStartAndBackPauseAndContinueResumesTheSameGame() => GameDriver.Play<MenuTests>(nameof(PauseAndContinue));

        [Fact]
        public void PauseOptionsComeBackToPauseAndMainMenuThenPlayStartsAFreshGame() => GameDriver.Play<MenuTests>(nameof(PauseOptionsAndMainMenu));

        [Fact]
        public void ExitInThePauseMenuClosesTheGame() => GameDriver.Play<MenuTests>(nameof(PauseExit), closesItself: true);

        /// <summary>
        /// Choose(4) steps down the four rows from Play to Exit and presses A; the last wait never
        /// answers true, so if the game stays open, the driver's 90-second limit throws instead.
        /// </summary>
        private static IEnumerable<Func<bool>> MainMenuExit(GameDriver d)
        {
            foreach (var step in d.Choose(4))
                yield return step;
            yield return d.Until(() => false);
        }

        /// <summary>
        /// The main-menu rows are Play, Directions, Options, Credits and Exit; the D-pad and the
        /// left stick both step through them, and Tilt(-1) moves down just as DPadDown does.
        /// </summary>
        private static IEnumerable<Func<bool>> MainMenu(GameDriver d)
        {
            yield return d.OnScreen<MainScreen>();
            Assert.Equal("Play", d.Selected);
            yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Directions", d.Selected);
            yield return d.Tilt(-1);
            Assert.Equal("Options", d.Selected);
            yield return d.Press(GameDriver.DPadDown);
            yield return d.Tilt(-1);
            Assert.Equal("Exit", d.Selected);
            // Tilt(1) goes back up one row, from Exit to Credits, before A opens the credits.
            yield return d.Tilt(1);
            Assert.Equal("Credits", d.Selected);
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<CreditsScreen>();
        }

        /// <summary>
        /// Options opens on Music Volume; after both volume rows, two more DPadDown steps pass the
        /// language row and reach Back.
        /// </summary>
        private static IEnumerable<Func<bool>> Volumes(GameDriver d)
        {
            foreach (var step in d.Choose(2))
                yield return step;
            yield return d.OnScreen<OptionScreen>();
            // Each label is paired with a getter, so the volume is read again after every press
            // instead of once before the loop.
            foreach (var (label, volume) in new[] { ("Music Volume", (Func<float>)(() => AudioManager.MusicVolume)), ("Sound Effect Volume", () => AudioManager.SoundEffectVolume) })
            {
                Assert.Equal(label + ": High", d.Selected);
                // A on a volume row cycles High, Medium, Low, Off and back to High, giving 0.5,
                // 0.25, 0 and then 1; after four presses each volume is back where it started.
                foreach (var (step, value) in new[] { ("Medium", 0.5f), ("Low", 0.25f), ("Off", 0f), ("High", 1f) })
                {
                    yield return d.Press(GameDriver.A);
                    Assert.Equal(label + ": " + step, d.Selected);
                    Assert.Equal(value, volume());
                }
                yield return d.Press(GameDriver.DPadDown);
            }
            yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Back", d.Selected);
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<MainScreen>();
        }

        /// <summary>
        /// Two DPadDown steps from Music Volume reach the language row; three A presses go French,
        /// Spanish and back to English, so the game ends in the language it began with.
        /// </summary>
        private static IEnumerable<Func<bool>> Languages(GameDriver d)
        {
            foreach (var step in d.Choose(2))
                yield return step;
            yield return d.OnScreen<OptionScreen>();
            yield return d.Press(GameDriver.DPadDown);
            yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Language: English", d.Selected);
            foreach (var (language, row, play) in new[] { ("French", "Langue: Français", "Jouer"), ("Spanish", "Idioma: Español", "Jugar"), ("English", "Language: English", "Play") })
            {
                yield return d.Press(GameDriver.A);
                // The current language sits in the screen manager's private ScreenTextManager; the
                // main screen, which is not the one shown, must already read the new word, so its
                // text is reloaded on each press.
                Assert.Equal(language, Field<ScreenTextManager>(d.ScreenManager, "screenTextManager").CurrentLanguage.ToString());
                Assert.Equal(row, d.Selected);
                Assert.Equal(play, d.ScreenManager.Screens.OfType<MainScreen>().Single().GetTextInfo()[1].Text.ToString());
            }
            yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Back", d.Selected);
        }

        /// <summary>
        /// Directions is row 1; Back is already selected on its screen, so one A press leaves it.
        /// </summary>
        private static IEnumerable<Func<bool>> Directions(GameDriver d)
        {
            foreach (var step in d.Choose(1))
                yield return step;
            yield return d.OnScreen<DirectionsScreen>();
            var screen = (DirectionsScreen)d.CurrentScreen;
            Assert.Contains("Right trigger: rain", screen.GetTextInfo().Select(t => t.Text.ToString()));
            var videos = screen.GetVideoInfo();
            // The four videos form a two-by-two grid, columns at x 180 and 674 and rows at y 80
            // and 380, in that order, each texture 640 by 480.
            Assert.Equal(new[] { new Vector2(180, 80), new Vector2(674, 80), new Vector2(180, 380), new Vector2(674, 380) }, videos.Select(v => v.Position));
            Assert.All(videos, v => Assert.Equal((640, 480), (v.Texture.Width, v.Texture.Height)));
            Assert.Equal("Back", d.Selected);
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<MainScreen>();
        }

        /// <summary>
        /// Credits is row 3; the screen's private fox and bear are read by reflection, and ten
        /// frames later each must show a different sheet frame than before.
        /// </summary>
        private static IEnumerable<Func<bool>> Credits(GameDriver d)
        {
            foreach (var step in d.Choose(3))
                yield return step;
            yield return d.OnScreen<CreditsScreen>();
            Assert.Equal(TextureType.Credits, d.CurrentScreen.Sprite.TextureType);
            var fox = Field<Animal>(d.CurrentScreen, "foxAnimal");
            var bear = Field<Animal>(d.CurrentScreen, "bearAnimal");
            var frames = (fox.GetFrame(), bear.GetFrame());
            yield return d.Frames(10);
            Assert.NotEqual(frames.Item1, fox.GetFrame());
            Assert.NotEqual(frames.Item2, bear.GetFrame());
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<MainScreen>();
        }

        /// <summary>
        /// Row 0 starts a game; B, Start and Back each open the pause menu on Continue, and A must
        /// bring back the same ObjectManager instance, GameState.Game and playing music.
        /// </summary>
        private static IEnumerable<Func<bool>> PauseAndContinue(GameDriver d)
        {
            foreach (var step in d.Choose(0))
                yield return step;
            yield return d.OnScreen<GameScreen>();
            var objects = d.Objects;
            foreach (var button in new[] { GameDriver.B, GameDriver.Start, GameDriver.Back })
            {
                yield return d.Press(button);
                yield return d.OnScreen<PauseScreen>();
                Assert.Equal(GameState.Pause, GameStateManager.GameState);
                Assert.Equal("Continue", d.Selected);
                yield return d.Press(GameDriver.A);
                yield return d.OnScreen<GameScreen>();
                Assert.Equal(GameState.Game, GameStateManager.GameState);
                Assert.Same(objects, d.Objects);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        /// <summary>
        /// The pause rows begin Continue, Options, Main Menu; in options, three DPadDown steps from
        /// Music Volume reach Back, which returns to the pause menu with Options still selected.
        /// </summary>
        private static IEnumerable<Func<bool>> PauseOptionsAndMainMenu(GameDriver d)
        {
            foreach (var step in d.Choose(0))
                yield return step;
            yield return d.OnScreen<GameScreen>();
            var objects = d.Objects;
            yield return d.Press(GameDriver.Start);
            yield return d.OnScreen<PauseScreen>();
            yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Options", d.Selected);
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<OptionScreen>();
            for (var i = 0; i < 3; i++)
                yield return d.Press(GameDriver.DPadDown);
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<PauseScreen>();
            Assert.Equal(GameState.Pause, GameStateManager.GameState);
            Assert.Equal("Options", d.Selected);
            yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Main Menu", d.Selected);
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<MainScreen>();
            Assert.Equal(GameState.MainMenu, GameStateManager.GameState);
            // A on Play now starts a new game, so the ObjectManager must be a new instance.
            yield return d.Press(GameDriver.A);
            yield return d.OnScreen<GameScreen>();
            Assert.Equal(GameState.Game, GameStateManager.GameState);
            Assert.NotSame(objects, d.Objects);
        }

        /// <summary>
        /// From Continue, three DPadDown steps reach Exit; as in MainMenuExit, the final wait holds
        /// until the game closes itself.
        /// </summary>
        private static IEnumerable<Func<bool>> PauseExit(GameDriver d)
        {
            foreach (var step in d.Choose(0))
                yield return step;
            yield return d.OnScreen<GameScreen>();
            yield return d.Press(GameDriver.B);
            yield return d.OnScreen<PauseScreen>();
            for (var i = 0; i < 3; i++)
                yield return d.Press(GameDriver.DPadDown);
            Assert.Equal("Exit", d.Selected);
            yield return d.Press(GameDriver.A);
            yield return d.Until(() => false);
        }

        /// <summary>
        /// Shorthand for GameDriver's reflection read of a private instance field.
        /// </summary>
        private static T Field<T>(object owner, string name) => GameDriver.Field<T>(owner, name);
    }
}
