/*
 * Builds an off-screen render target that matches the device's back buffer, so a pixel shader pass
 * can draw into it.
 */
namespace Lanlavel.Core
{
    using Microsoft.Xna.Framework.Graphics;

    public static class PixelShader
    {
        public static RenderTarget2D GetNewShaderRenderTarget(GraphicsDevice graphicsDevice)
        {
            // Width, height, depth format, multisample count and usage come from the presentation
            // parameters, and the surface format comes from the display mode; true requests
            // mipmaps.
            return new RenderTarget2D(graphicsDevice, graphicsDevice.PresentationParameters.BackBufferWidth, graphicsDevice.PresentationParameters.BackBufferHeight, true, graphicsDevice.DisplayMode.Format, graphicsDevice.PresentationParameters.DepthStencilFormat, graphicsDevice.PresentationParameters.MultiSampleCount, graphicsDevice.PresentationParameters.RenderTargetUsage);
        }
    }
}
