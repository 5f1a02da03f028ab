/*
 * Keeps an ordered list of screens and the index of the active one, and moves between them behind
 * a full-screen fade overlay. Init must run before Update or DrawAllToPile, because it builds
 * Screens and the overlay. Each Update either advances a running fade and returns, or reads the
 * gamepad, acting on releases, and routes a selection to SelectScreenOption. That method turns the
 * active screen's option result into a game state and calls ChangeToMenuType, which only starts
 * the fade-out; Fade calls SwapScreen at full brightness and then fades back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent.Data;
using Lanlavel.DataSpecialized.Screens;

namespace Lanlavel.Management
{
    public class ScreenManager
    {
        #region Properties

        /// <summary>
        /// Positions are relied on: 0 logo FadeScreen, 1 MainScreen, 2 OptionScreen, 3 GameScreen,
        /// 4 PauseScreen, 5 CreditsScreen, 6 DirectionsScreen. Init's rain loop and the NewGame
        /// branch of SelectScreenOption use these indices.
        /// </summary>
        public List<Screen> Screens;

        private readonly ScreenTextManager screenTextManager;
        /// <summary>
        /// Overlay drawn only during a transition; all four colour channels move together, so R
        /// alone tracks the fade's progress from 0 to 255.
        /// </summary>
        private Screen fade;

        /// <summary>
        /// Fed into the game screen's scroll update each frame and reset to zero on a new game.
        /// </summary>
        public static Vector2 ScreenScrollerPosition;
        /// <summary>
        /// Hold the movement returned by the game screen's scroll update and its scroll offset,
        /// refreshed every frame the game screen is active and reset on a new game.
        /// </summary>
        public static Vector2 LastMovementAmount;
        public static Vector2 SpawnOffset;
        #endregion

        #region Fields

        /// <summary>
        /// Index into Screens; starting at 0 shows the logo screen first.
        /// </summary>
        private int currentScreen;
        private bool isFadingOut;
        private bool isFadingIn;
        /// <summary>
        /// Latches for edge detection: a press sets the flag and the action fires on release, so
        /// holding a button acts only once.
        /// </summary>
        private bool isDownSwitch;
        private bool isUpSwitch;
        private bool isSelectSwitch;
        private bool isPauseSwitch;
        /// <summary>
        /// Target type for the swap at the end of fade-out; SwapScreen compares it to each screen's
        /// exact runtime type.
        /// </summary>
        private Type screenSwap;
        /// <summary>
        /// Type of the screen active before the last swap, used by Back. Starting as FadeScreen
        /// gives the first logo-to-menu fade the slower step in Fade.
        /// </summary>
        private Type backScreen;
        #endregion

        /// <summary>
        /// Milliseconds spent on the logo screen; once past introTimerStep (4000) the main menu is
        /// requested.
        /// </summary>
        private float introTimer;
        private readonly float introTimerStep;

        #region Constructors

        public ScreenManager(ScreenTextManager textManager)
        {
            screenTextManager = textManager;
            introTimer = 0;
            introTimerStep = 4000;
            currentScreen = 0;
            isFadingOut = isFadingIn = isDownSwitch = isUpSwitch = isSelectSwitch = isPauseSwitch = false;
            backScreen = typeof(FadeScreen);
        }
        #endregion

        public void Init()
        {
            Screens = new List<Screen>();

            Screens.Add(new FadeScreen(new Sprite(TextureType.Logo, GraphicsManager.GetTextureSpecs(TextureType.Logo)), Vector2.Zero, screenTextManager));
            Screens.Add(new MainScreen(new Sprite(TextureType.MainScreen, GraphicsManager.GetTextureSpecs(TextureType.MainScreen)), Vector2.Zero, screenTextManager));
            Screens.Add(new OptionScreen(new Sprite(TextureType.MainScreen, GraphicsManager.GetTextureSpecs(TextureType.MainScreen)), Vector2.Zero, screenTextManager));
            Screens.Add(new GameScreen
            (
                new Sprite(TextureType.HillSceneBackground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneBackground)),
                new Sprite(TextureType.HillSceneBackground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneBackground)),
                new Sprite(TextureType.HillSceneForeground1, GraphicsManager.GetTextureSpecs(TextureType.HillSceneForeground1)),
                new Sprite(TextureType.HillSceneForeground2, GraphicsManager.GetTextureSpecs(TextureType.HillSceneForeground2)),
                new Sprite(TextureType.HillSceneMidground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneMidground)),
                new Sprite(TextureType.HillSceneMidBackground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneMidBackground)),
                Vector2.Zero
            ));
            Screens.Add(new PauseScreen(new Sprite(TextureType.MainScreen, GraphicsManager.GetTextureSpecs(TextureType.MainScreen)), Vector2.Zero, screenTextManager));
            Screens.Add(new CreditsScreen
            (
                new Sprite(TextureType.Credits, GraphicsManager.GetTextureSpecs(TextureType.Credits)),
                   Vector2.Zero,
                   screenTextManager,
                   new Sprite(TextureType.Fox, GraphicsManager.GetTextureSpecs(TextureType.Fox)),
                   new Sprite(TextureType.Bear, GraphicsManager.GetTextureSpecs(TextureType.Bear))
));
            Screens.Add(new DirectionsScreen(new Sprite(TextureType.Fade, GraphicsManager.GetTextureSpecs(TextureType.Fade)),
                Vector2.Zero,
                screenTextManager,
                GraphicsManager.GetVideo(VideoType.CollectCloud),
                GraphicsManager.GetVideo(VideoType.Rain),
                GraphicsManager.GetVideo(VideoType.CollectRain),
                GraphicsManager.GetVideo(VideoType.Lightning)));
            // Each pass builds a rain particle system at x 640, but only the main, option and
            // pause screens (indices 1, 2, 4) receive it.
            for (var i = 0; i < Screens.Count; i++)
            {
                var particleSystem = ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.ScreenRain);
                particleSystem.Position = new Vector2(640, 0);

                if (i != 1 && i != 2 && i!= 4)
                    continue;

                Screens[i].AddComponent(particleSystem);
            }
            // The overlay starts fully transparent; Fade raises and lowers its colour.
            fade = new FadeScreen(new Sprite(TextureType.Fade, GraphicsManager.GetTextureSpecs(TextureType.Fade)), Vector2.Zero, screenTextManager) { Sprite = { Color = new Color(0, 0, 0, 0) } };
        }

        public void NextInMenu(bool isDown)
        {
            Screens[currentScreen].NextSelectable(isDown);
        }

        #region Behavior

        public void Update()
        {
            // While the logo screen is active, frame time accumulates; at 16 ms a frame the 4000
            // ms limit is passed on frame 251 and the main menu is requested. Milliseconds is the
            // TimeSpan's millisecond component, equal to whole milliseconds for frames under a
            // second.
            if (Screens[currentScreen] is FadeScreen)
            {
                introTimer += GameTimer.GameTime.ElapsedGameTime.Milliseconds;
                if (introTimer > introTimerStep)
                {
                    ChangeToMenuType(typeof(MainScreen));
                }
            }
            // Rain audio is requested every frame except on the game and credits screens.
            if (!(Screens[currentScreen] is GameScreen) && !(Screens[currentScreen] is CreditsScreen))
            {
                AudioManager.PlayRainWithFade();
            }
            // During a fade the pad is not read and the active screen is not updated; a fade
            // heading to the game or credits screen also fades the rain out.
            if (isFadingOut || isFadingIn)
            {
                if (screenSwap == typeof(GameScreen) || screenSwap == typeof(CreditsScreen))
                {
                    AudioManager.StopRainWithFade();
                }
                Fade();
                return;
            }
            var controller = GamePad.GetState(ControllerRegister.GetPlayerIndex());

            // A D-pad press or a stick beyond 0.5 latches one direction and clears the other, so
            // only the latest direction can fire.
            if ((controller.DPad.Down == ButtonState.Pressed || controller.ThumbSticks.Left.Y < -.5f) && !isDownSwitch)
            {
                isDownSwitch = true;
                isUpSwitch = false;
            }
            else if ((controller.DPad.Up == ButtonState.Pressed || controller.ThumbSticks.Left.Y > .5f) && !isUpSwitch)
            {
                isUpSwitch = true;
                isDownSwitch = false;
            }

            // The move fires on release: a stick at -0.8 latches down, and once it returns above
            // -0.5 with the D-pad released, NextInMenu(true) runs once.
            if (controller.DPad.Down == ButtonState.Released && controller.ThumbSticks.Left.Y > -.5f && isDownSwitch)
            {
                isDownSwitch = false;
                NextInMenu(true);
            }
            else if (controller.DPad.Up == ButtonState.Released && controller.ThumbSticks.Left.Y < .5f && isUpSwitch)
            {
                isUpSwitch = false;
                NextInMenu(false);
            }

            // A selects only outside the Game state, while B, Start and Back act only inside it;
            // both paths end in SelectScreenOption, whose effect depends on the active screen's
            // result.
            if (controller.Buttons.A == ButtonState.Pressed && !isSelectSwitch && GameStateManager.GameState != GameState.Game)
            {
                isSelectSwitch = true;
            }
            else if (controller.Buttons.A == ButtonState.Released && isSelectSwitch && GameStateManager.GameState != GameState.Game)
            {
                isSelectSwitch = false;
                SelectScreenOption();
            }

            if ((controller.Buttons.B == ButtonState.Pressed || controller.Buttons.Start == ButtonState.Pressed || controller.Buttons.Back == ButtonState.Pressed) && !isPauseSwitch && GameStateManager.GameState == GameState.Game)
            {
                isPauseSwitch = true;
            }
            else if (controller.Buttons.B == ButtonState.Released && controller.Buttons.Start == ButtonState.Released && controller.Buttons.Back == ButtonState.Released && isPauseSwitch && GameStateManager.GameState == GameState.Game)
            {
                isPauseSwitch = false;
                SelectScreenOption();
            }

            // Only the game screen scrolls: the shared position drives it, the returned movement
            // and offset go to the statics, and its background light follows the shader darkness
            // amount.
            if (Screens[currentScreen] is GameScreen gameScreen)
            {
                LastMovementAmount = gameScreen.UpdateSceneByScreenScroll(ScreenScrollerPosition, GraphicsManager.ScreenDimensions, GameTimer.GameTime);
                SpawnOffset = gameScreen.GetScrollOffset();
                gameScreen.UpdateBackgroundLight(PixelShaderEffectManager.DarknessAmount);
            }

            Screens[currentScreen].Update(GameTimer.GameTime);
        }

        public void DrawAllToPile()
        {
            GraphicsManager.AddRangeToDrawPile(Screens[currentScreen].GetDrawInfo());
            GraphicsManager.AddRangeToTextPile(Screens[currentScreen].GetTextInfo());
            // The overlay is queued only during a fade, and video only while the directions screen
            // is active.
            if (isFadingIn || isFadingOut)
            {
                GraphicsManager.AddRangeToOverlayPile(fade.GetDrawInfo());
            }
            if (Screens[currentScreen] is DirectionsScreen directionsScreen)
            {
                GraphicsManager.AddRangeToVideoPile(directionsScreen.GetVideoInfo());
            }
        }

        public void ChangeToMenuType(Type menuType)
        {
            // Sounds are cleared and the fade-out begins; the active screen changes later, when
            // Fade reaches full brightness. Another call before the swap replaces the target.
            AudioManager.RemoveAllSounds();
            isFadingOut = true;
            screenSwap = menuType;
        }

        private void Fade()
        {
            // The step is 5 per frame, taking 51 frames each way (255 / 5); the first move from
            // the logo to the main menu uses 2, taking 128 frames each way.
            int change = 5;
            if (screenSwap == typeof(MainScreen) && backScreen == typeof(FadeScreen))
            {
                change = 2;
            }
            if (isFadingOut)
            {
                // Color's int constructor clamps to 0..255, so 250 + 5 and 254 + 2 both land on
                // exactly 255 and the check below is met.
                fade.Sprite.Color = new Color(fade.Sprite.Color.R + change, fade.Sprite.Color.G + change, fade.Sprite.Color.B + change, fade.Sprite.Color.A + change);
            }
            // At full brightness the screen swaps beneath the opaque overlay and fade-in starts;
            // the subtraction below runs in the same frame, so the overlay drops one step at once.
            if (fade.Sprite.Color.R >= 255)
            {
                fade.Sprite.Color = new Color(255, 255, 255, 255);
                isFadingOut = false;
                isFadingIn = true;
                SwapScreen();
            }
            if (isFadingIn)
            {
                fade.Sprite.Color = new Color(fade.Sprite.Color.R - change, fade.Sprite.Color.G - change, fade.Sprite.Color.B - change, fade.Sprite.Color.A - change);
            }

            // Clamping likewise brings R to 0 and ends the transition. Fade-out never meets this
            // check early, because its first step already lifts R above 0.
            if (fade.Sprite.Color.R <= 0)
            {
                fade.Sprite.Color = new Color(0, 0, 0, 0);
                isFadingOut = false;
                isFadingIn = false;

                // After the first completed transition the overlay texture changes from Fade to
                // Fade2 and stays Fade2 for every later fade.
                if (fade.Sprite.TextureType == TextureType.Fade)
                {
                    fade.Sprite = new Sprite(TextureType.Fade2, GraphicsManager.GetTextureSpecs(TextureType.Fade2)) { Color = new Color(0, 0, 0, 0) };
                }
            }
        }

        private void SwapScreen()
        {
            // An exact type match means subclasses do not match; if no screen has that type,
            // nothing changes. The previous screen's type is saved for Back before the index
            // moves, and a directions screen being left stops its videos.
            foreach (var screen in Screens.Where(screen => screen.GetType() == screenSwap))
            {
                if (Screens[currentScreen] is DirectionsScreen directionsScreen)
                {
                    directionsScreen.StopVideos();
                }

                backScreen = Screens[currentScreen].GetType();
                currentScreen = Screens.IndexOf(screen);

                // Entering the game screen starts the background music and turns on the light and
                // darkness effects; every other target turns all effects off, and credits starts
                // the same music.
                if (screen is GameScreen)
                {
                    AudioManager.SetBackgroundMusic(SongType.BackgroundMusic);
                    GraphicsManager.ActivateEffect(PixelShaderEffectType.Light);
                    GraphicsManager.ActivateEffect(PixelShaderEffectType.Darkness);
                }
                if (screen is CreditsScreen)
                {
                    AudioManager.SetBackgroundMusic(SongType.BackgroundMusic);
                }
                if (!(screen is GameScreen))
                {
                    GraphicsManager.DeactivateAllEffects();
                }
            }
        }
        #endregion

        public bool IsFading()
        {
            return isFadingIn || isFadingOut;
        }

        public void SelectScreenOption()
        {
            // Selections are dropped during a fade, so a press cannot start a second transition.
            if (isFadingIn || isFadingOut)
            {
                return;
            }
            var result = Screens[currentScreen].GetScreenOptionResult();
            switch (result)
            {
                case ScreenOptionResult.NewGame:
                    // A new game resets the shared scroll values and replaces slot 3 with a fresh
                    // GameScreen, discarding the old scene; this relies on index 3 holding the
                    // game screen.
                    ScreenScrollerPosition = Vector2.Zero;
                    LastMovementAmount = Vector2.Zero;
                    SpawnOffset = Vector2.Zero;
                    Screens[3] = new GameScreen
                   (
                       new Sprite(TextureType.HillSceneBackground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneBackground)),
                       new Sprite(TextureType.HillSceneBackground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneBackground)),
                       new Sprite(TextureType.HillSceneForeground1, GraphicsManager.GetTextureSpecs(TextureType.HillSceneForeground1)),
                       new Sprite(TextureType.HillSceneForeground2, GraphicsManager.GetTextureSpecs(TextureType.HillSceneForeground2)),
                       new Sprite(TextureType.HillSceneMidground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneMidground)),
                       new Sprite(TextureType.HillSceneMidBackground, GraphicsManager.GetTextureSpecs(TextureType.HillSceneMidBackground)),
                       Vector2.Zero
                   );
                    GameStateManager.GameState = GameState.NewGame;
                    ChangeToMenuType(typeof(GameScreen));
                    break;

                case ScreenOptionResult.Game:
                    // Continuing keeps the existing GameScreen in slot 3.
                    GameStateManager.GameState = GameState.Game;
                    ChangeToMenuType(typeof(GameScreen));
                    break;

                case ScreenOptionResult.MainMenu:
                    GameStateManager.GameState = GameState.MainMenu;
                    ChangeToMenuType(typeof(MainScreen));
                    break;

                case ScreenOptionResult.MusicVolumeChange:
                    // Each press halves the volume and wraps: from 1 it goes 0.5, 0.25, then 0
                    // (0.125 is under 0.25), then back to 1 because 0 / 2 is not above 0.
                    AudioManager.MusicVolume /= 2;
                    if (AudioManager.MusicVolume <= 0)
                    {
                        AudioManager.MusicVolume = 1f;
                    }
                    else if (AudioManager.MusicVolume < .25f)
                    {
                        AudioManager.MusicVolume = 0;
                    }
                    break;

                case ScreenOptionResult.SoundEffectVolumeChange:
                    // Same halving cycle as the music volume.
                    AudioManager.SoundEffectVolume /= 2;
                    if (AudioManager.SoundEffectVolume <= 0)
                    {
                        AudioManager.SoundEffectVolume = 1f;
                    }
                    else if (AudioManager.SoundEffectVolume < .25f)
                    {
                        AudioManager.SoundEffectVolume = 0;
                    }
                    break;

                case ScreenOptionResult.LanguageChange:
                    // Cycles English, French, Spanish; any other language is left unchanged. Every
                    // screen reloads its text, not only the active one, so screens shown later
                    // already use the new language.
                    if (screenTextManager.CurrentLanguage == LanguageType.English)
                    {
                        screenTextManager.CurrentLanguage = LanguageType.French;
                    }
                    else if (screenTextManager.CurrentLanguage == LanguageType.French)
                    {
                        screenTextManager.CurrentLanguage = LanguageType.Spanish;
                    }
                    else if (screenTextManager.CurrentLanguage == LanguageType.Spanish)
                    {
                        screenTextManager.CurrentLanguage = LanguageType.English;
                    }
                    foreach (var screen in Screens)
                    {
                        screen.ReloadText(screenTextManager);
                    }
                    break;

                case ScreenOptionResult.Directions:
                    ChangeToMenuType(typeof(DirectionsScreen));
                    break;

                case ScreenOptionResult.Options:
                    ChangeToMenuType(typeof(OptionScreen));
                    break;

                case ScreenOptionResult.Credits:
                    ChangeToMenuType(typeof(CreditsScreen));
                    break;

                case ScreenOptionResult.Pause:
                    GameStateManager.GameState = GameState.Pause;
                    ChangeToMenuType(typeof(PauseScreen));
                    break;

                case ScreenOptionResult.Exit:
                    // Only the state is set; no fade starts.
                    GameStateManager.GameState = GameState.Exit;
                    break;

                case ScreenOptionResult.Back:
                    // Back fades to whichever screen was active before the last swap; the state is
                    // set only for the main and pause screens, so other targets keep the current
                    // state. Options opened from the main menu, for example, have backScreen
                    // MainScreen.
                    if (backScreen == typeof(MainScreen))
                    {
                        GameStateManager.GameState = GameState.MainMenu;
                    }
                    else if (backScreen == typeof(PauseScreen))
                    {
                        GameStateManager.GameState = GameState.Pause;
                    }
                    ChangeToMenuType(backScreen);
                    break;
            }
        }
    }
}
