/*
 * Lists the results a screen option can produce: screens to go to, setting changes, Back and None.
 */
namespace Lanlavel.Core
{
    public enum ScreenOptionResult
    {
        Exit,
        MainMenu,
        Options,
        Directions,
        Credits,
        Pause,
        Game,
        MusicVolumeChange,
        SoundEffectVolumeChange,
        LanguageChange,
        Back,
        None,
        NewGame
    }
}
