using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataSpecialized.Screens;
using Lanlavel.Management;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lanlavel.Tests
{
    /// <summary>
    /// Starts the real game and plays it through an SDL virtual game controller. A script is a sequence of waits: each is
    /// asked once a frame, from the game's own Update, until it answers true; then the script goes on. A second game in
    /// one process crashes in Mesa's GLX, so each script runs in a child process: this assembly's own Main.
    /// </summary>
    public sealed class GameDriver : GameComponent
    {
        /// <summary>
        /// Indexes in SDL's game controller button and axis order.
        /// </summary>
        public const int A = 0, B = 1, Back = 4, Start = 6, DPadUp = 11, DPadDown = 12;
        public const int LeftX = 0, LeftY = 1, LeftTrigger = 4, RightTrigger = 5;

        private const string Sdl = "libSDL2-2.0.so.0";
        /// <summary>
        /// Applies to each step on its own and stays below the four minutes after which the parent
        /// kills the child.
        /// </summary>
        private static readonly TimeSpan WaitLimit = TimeSpan.FromSeconds(90);

        private readonly IntPtr pad;
        private IEnumerator<Func<bool>> script;
        private Stopwatch waited;

        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("libc")] private static extern int setenv(string name, string value, int overwrite);

        private GameDriver(Lanlavel game) : base(game)
        {
            Game = game;
            // Type 1 is SDL's game controller type, so MonoGame reads the virtual joystick as a
            // gamepad.
            pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            // A virtual axis starts at 0, which for a trigger is half pulled; -1 is a trigger at
            // rest.
            SetAxis(LeftTrigger, -1);
            SetAxis(RightTrigger, -1);
        }

        public new Lanlavel Game { get; }

        public bool ScriptFinished { get; private set; }

        /// <summary>
        /// These read private fields by name, so renaming a field in the game breaks the tests with
        /// a NullReferenceException.
        /// </summary>
        public ScreenManager ScreenManager => Field<ScreenManager>(Game, "screenManager");

        public Screen CurrentScreen => ScreenManager.Screens[Field<int>(ScreenManager, "currentScreen")];

        public ObjectManager Objects => Field<ObjectManager>(Game, "gameObjectManager");

        /// <summary>
        /// Throws unless exactly one text item on the current screen is selected.
        /// </summary>
        public string Selected => CurrentScreen.GetTextInfo().Single(t => t.IsSelected).Text.ToString();

        /// <summary>
        /// Plays the static script method `script` of T in a child process. It must run to its end, or, where
        /// `closesItself`, the game must close by itself in GameState.Exit before the script ends.
        /// </summary>
        public static void Play<T>(string script, bool closesItself = false)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardError = true, RedirectStandardOutput = true };
            foreach (var arg in new[] { typeof(GameDriver).Assembly.Location, typeof(T).FullName, script })
                start.ArgumentList.Add(arg);
            using var child = Process.Start(start);
            // Both streams are drained while the child runs, so a full pipe cannot stall it.
            var output = child.StandardOutput.ReadToEndAsync();
            var errors = child.StandardError.ReadToEndAsync();
            // A killed child gives neither 0 nor 2, so the assertion fails and shows what the
            // child wrote.
            if (!child.WaitForExit(TimeSpan.FromMinutes(4)))
                child.Kill();
            child.WaitForExit();
            Assert.True(child.ExitCode == (closesItself ? 2 : 0), $"{script}: exit code {child.ExitCode}\n{output.Result}\n{errors.Result}");
        }

        /// <summary>The child: runs one script; exit code 0 when it ends, 2 when the game closed itself in GameState.Exit.</summary>
        public static int Main(string[] args)
        {
            // Set before the game is created, so OpenAL and SDL read them at start-up. Overwrite 0
            // keeps an audio driver already set; the null driver needs no sound device.
            setenv("ALSOFT_DRIVERS", "null", 0);
            setenv("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1", 1);
            var method = Type.GetType(args[0]).GetMethod(args[1], BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            using var game = new Lanlavel();
            var driver = new GameDriver(game);
            // Current stays null until the first MoveNext, so the first Update goes straight to
            // the first step.
            driver.script = ((IEnumerable<Func<bool>>)method.Invoke(null, new object[] { driver })).GetEnumerator();
            // As a component, the driver updates in base.Update after the game's managers, so each
            // step sees that frame's state.
            game.Components.Add(driver);
            game.Run();
            if (driver.ScriptFinished)
                return 0;
            Console.Error.WriteLine("The game closed in GameState." + GameStateManager.GameState + " before the script ended.");
            // 1 means the game closed in any other state.
            return GameStateManager.GameState == GameState.Exit ? 2 : 1;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)FieldInfo(owner, name).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            FieldInfo(owner, name).SetValue(owner, value);
        }

        public override void Update(GameTime gameTime)
        {
            if (ScriptFinished)
                return;
            // Started at the first Update, so loading time does not count against the first step.
            waited ??= Stopwatch.StartNew();
            if (script.Current != null && !script.Current())
            {
                if (waited.Elapsed > WaitLimit)
                    throw new TimeoutException("A step of the script did not come true in " + WaitLimit);
                return;
            }
            // The limit counts again from the start of each step.
            waited.Restart();
            if (!script.MoveNext())
            {
                ScriptFinished = true;
                Game.Exit();
            }
        }

        public Func<bool> Until(Func<bool> condition) => condition;

        /// <summary>Waits for the main menu, moves down to row `down` (0 Play .. 4 Exit) and selects it.</summary>
        public IEnumerable<Func<bool>> Choose(int down)
        {
            yield return OnScreen<MainScreen>();
            for (var i = 0; i < down; i++)
                yield return Press(DPadDown);
            yield return Press(A);
        }

        public Func<bool> OnScreen<T>() where T : Screen => () => CurrentScreen is T && !ScreenManager.IsFading();

        /// <summary>
        /// The count lives in the closure: Frames(10) is true on its 11th call, and one instance
        /// cannot be yielded twice.
        /// </summary>
        public Func<bool> Frames(int count) => () => --count < 0;

        /// <summary>Presses a button and lets it go, a few frames each, as the menus act on release.</summary>
        public Func<bool> Press(int button) => PushAndLetGo(down => SDL_JoystickSetVirtualButton(pad, button, (byte)(down ? 1 : 0)));

        /// <summary>Tilts the left stick up (+1) or down (-1) and lets it back, as a menu step.</summary>
        public Func<bool> Tilt(float up) => PushAndLetGo(down => SetAxis(LeftY, down ? -up : 0));

        /// <summary>Sets an axis from -1 to 1; MonoGame's sticks read SDL's Y upside down, and triggers rest at -1.</summary>
        public void SetAxis(int axis, float value)
        {
            // Full deflection, 1 × 32768 = 32768, is clamped to 32767; -1 gives -32768.
            SDL_JoystickSetVirtualAxis(pad, axis, (short)Math.Clamp(value * 32768, -32768, 32767));
        }

        /// <summary>
        /// Pushes on the first call and lets go on the fourth, then answers true on the seventh:
        /// three frames held, three released.
        /// </summary>
        private static Func<bool> PushAndLetGo(Action<bool> set)
        {
            var frame = 0;
            return () =>
            {
                frame++;
                if (frame == 1 || frame == 4)
                    set(frame == 1);
                return frame > 6;
            };
        }

        private static FieldInfo FieldInfo(object owner, string name)
        {
            // Finds only fields declared on the runtime type itself, not private fields of its
            // base classes, and gives null when the name is absent.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }
    }
}
