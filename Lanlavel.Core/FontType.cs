/*
 * Names the fonts text fields can use, by typeface and size or weight.
 */
namespace Lanlavel.Core
{
    public enum FontType
    {
        ForteVerySmall,
        ForteSmall,
        ForteMedium,
        ForteLarge,
        ForteHuge,
        ForteHugeBold,
        SylfaenMedium,
        SylfaenSmall
    }
}
