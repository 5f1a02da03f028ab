/*
 * Lists the states the game can be in, from menus to exit.
 */
namespace Lanlavel.Core
{
    public enum GameState
    {
        MainMenu,
        Game,
        Pause,
        Exit,
        Test,
        NewGame
    }
}
