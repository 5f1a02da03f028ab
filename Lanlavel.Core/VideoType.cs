/*
 * Names the kinds of video the game can refer to.
 */
namespace Lanlavel.Core
{
    public enum VideoType
    {
        CollectCloud,
        Rain,
        CollectRain,
        Lightning
    }
}
