/*
 * Named kinds of particle effect: bursts, swirl streams, rain, sparkles and fireflies.
 */
namespace Lanlavel.DataComponent.Data
{
    public enum ParticleSystemType
    {
        CloudBurst,
        SwirlStream,
        MiniSwirlStream,
        Rain,
        ScreenRain,
        Sparkle,
        RainBurst,
        Firefly
    }
}
