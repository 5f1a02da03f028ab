/*
 * Holds one game state value that any code in the process can read or set, starting as MainMenu.
 */
using Lanlavel.Core;

namespace Lanlavel.Management
{
    public static class GameStateManager
    {
        #region Properties

        public static GameState GameState { get; set; }
        #endregion

        #region Constructors

        static GameStateManager()
        {
            GameState = GameState.MainMenu;
        }
        #endregion
    }
}
