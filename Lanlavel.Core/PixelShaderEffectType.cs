/*
 * Names the kinds of pixel shader effect the game distinguishes.
 */
namespace Lanlavel.Core
{
    public enum PixelShaderEffectType
    {
        BlackAndWhite,
        Light,
        Darkness
    }
}
