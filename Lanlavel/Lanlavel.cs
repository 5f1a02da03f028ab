#region Using Statements
using System.Linq;
using Lanlavel.Core;
using Lanlavel.Management;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace Lanlavel
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Lanlavel : Game
    {

        private readonly GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private ObjectManager gameObjectManager;
        private ScreenManager screenManager;

        public Lanlavel()
        {
            // Update and Draw run once per rendered frame, so the gameTime handed to GameTimer
            // covers a varying span.
            IsFixedTimeStep = false;
            IsMouseVisible = true;

            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // Copies the preferred sizes set just above, so the two must be kept in step; the
            // tests read a 1280 by 720 back buffer.
            GraphicsManager.ScreenDimensions = new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Set before base.Initialize, which runs LoadContent, so the screens are set up with
            // MainMenu already current.
            GameStateManager.GameState = GameState.MainMenu;
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Initialize the GraphicsManager here
            GraphicsManager.ConfigureGraphics(GraphicsDevice, Content);
            AudioManager.ConfigureSounds(Content);

            // Set up the default state
            gameObjectManager = new ObjectManager();
            screenManager = new ScreenManager(new ScreenTextManager(Content));
            screenManager.Init();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Exit the Game if necessary
            if (GameStateManager.GameState == GameState.Exit)
                Exit();

            // Runs ahead of the focus and connection checks, so a pad can register even when no
            // manager updates this frame.
            CheckController();

            // Set before any manager updates, so they all read this frame's timing.
            GameTimer.GameTime = gameTime;

            // Initialize the Game if necessary
            // Has to be done like this because it can't happen while looping through ?

            if (GameStateManager.GameState == GameState.NewGame)
            {
                // Swapping in a new ObjectManager resets the whole world; moving to Game makes the
                // reset happen once.
                gameObjectManager = new ObjectManager();
                GameStateManager.GameState = GameState.Game;
            }

            // Determines whether the game is currently active to allow simulation pausing
            // This prevents things from happening while the game window isn't focused
            if (IsActive)
            {
                // Check if a controller has been registered, and if it's still connected
                if (!ControllerRegister.IsPlayerRegistered() || GamePad.GetState(ControllerRegister.GetPlayerIndex()).IsConnected)
                {
                    // Updates other managers if the game isn't over
                    switch (GameStateManager.GameState)
                    {
                        // With a registered pad that is unplugged, no case runs and the game
                        // stands still until it reconnects. NewGame and Exit match no case.
                        case GameState.MainMenu:
                            screenManager.Update();
                            break;
                        case GameState.Game:
                            // While a fade runs, the world is held still, but the screen manager
                            // keeps updating so the fade can end.
                            if (!screenManager.IsFading())
                            {
                                gameObjectManager.Update();
                            }
                            screenManager.Update();
                            break;
                        case GameState.Pause:
                            screenManager.Update();
                            break;
                    }
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Registers the first pad, by index 0 to 3, that presses Start, A, DPad up or down, or
        /// pushes the left stick past 0.5 either way. When several press in one frame, the lowest
        /// index wins.
        /// </summary>
        private static void CheckController()
        {
            if(!ControllerRegister.IsPlayerRegistered())
            {
                // Go over all indexes until one is found that fits the criteria
                for (int index = 0; index <= 3; index++)
                {
                    PlayerIndex playerIndex = (PlayerIndex) index;
                    var gamePadState = GamePad.GetState(playerIndex);
                    
                    // Skips any pad that shows none of the inputs above.
                    if (gamePadState.Buttons.Start != ButtonState.Pressed && gamePadState.DPad.Down != ButtonState.Pressed && 
                        gamePadState.ThumbSticks.Left.Y >= -0.5f && gamePadState.DPad.Up != ButtonState.Pressed &&
                        gamePadState.ThumbSticks.Left.Y <= 0.5f && gamePadState.Buttons.A != ButtonState.Pressed)
                        continue;

                    // If the controller meets these requirements, register it
                    ControllerRegister.RegisterController(playerIndex);
                    ControllerRegister.LockRegistration();
                    break;
                    
                }
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.WhiteSmoke);

            // Has to be done like this because it can't happen while looping through ?
            if (GameStateManager.GameState == GameState.NewGame)
            {
                // The check in Update runs before the screen manager updates, so a NewGame set
                // there reaches Draw first and is reset here, before anything is drawn.
                gameObjectManager = new ObjectManager();
                GameStateManager.GameState = GameState.Game;
            }

            // The GameObjectManager's Draw call is dependant on the GameState, only being drawn if the game is active.
            switch (GameStateManager.GameState)
            {
                case GameState.MainMenu:
                    screenManager.DrawAllToPile();
                    break;
                case GameState.Game:
                    // The screen is piled before the world objects; while it fades, only the
                    // screen is piled.
                    screenManager.DrawAllToPile();
                    if (!screenManager.IsFading())
                    {
                        gameObjectManager.DrawAllToPile();
                    }
                    break;
                case GameState.Pause:
                    screenManager.DrawAllToPile();
                    break;
            }

            // Draws everything piled this frame; in NewGame or Exit nothing has been piled.
            GraphicsManager.DrawAll(spriteBatch);


            base.Draw(gameTime);
        }
    }

    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            // The game is disposed once Run returns.
            using (var game = new Lanlavel())
                game.Run();
        }
    }
}
