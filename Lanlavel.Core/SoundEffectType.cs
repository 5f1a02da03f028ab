namespace Lanlavel.Core
{
    /// <summary>
    /// Sound effect names; Pop, listed first, is the default value.
    /// </summary>
    public enum SoundEffectType
    {
        Pop,
        Rain,
        Thunder
    }
}
