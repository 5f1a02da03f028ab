namespace Lanlavel.Core
{
    /// <summary>
    /// Only one song type exists; BackgroundMusic is also the default value.
    /// </summary>
    public enum SongType
    {
        BackgroundMusic
    }
}
