/*
 * Loads every texture, font, video and pixel shader effect once, then collects per-frame draw
 * requests in piles that DrawAll renders and empties. ConfigureGraphics must run before any other
 * member, since it creates all dictionaries, piles and render targets. DrawAll renders sprites,
 * videos, text and overlay into one offscreen target and draws point lights into a separate light
 * target. It then passes the scene through each active effect, alternating between two targets,
 * and copies the last result to the targets bound on entry. Callers re-add requests every frame
 * because DrawAll clears all piles and the shared point light list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Lanlavel.Core;
using Lanlavel.DataComponent.Components;

namespace Lanlavel.Management
{
    public static class GraphicsManager
    {
        /// <summary>
        /// Sprites carry only a TextureType, and DrawAll looks up the actual texture here.
        /// </summary>
        private static Dictionary<TextureType, TextureData> _textures;
        private static Dictionary<FontType, SpriteFont> _fonts;
        private static Dictionary<PixelShaderEffectType, PixelShaderEffect> _pixelShaderEffects;
        private static Dictionary<VideoType, Video> _videos;
        /// <summary>
        /// Per-frame request lists filled by the Add methods and emptied at the end of DrawAll; the
        /// scene draws them in the order sprites, videos, text, overlay, so later lists appear on
        /// top.
        /// </summary>
        private static List<DrawInfo> _drawPile;
        private static List<TextField> _textPile;
        private static List<VideoTexture> _videoPile;
        /// <summary>
        /// Two offscreen targets used alternately: index 0 first receives the scene, and each
        /// effect reads one target and writes the other.
        /// </summary>
        private static List<RenderTarget2D> _shaderTargets;
        private static List<DrawInfo> _overlay;
        /// <summary>
        /// Receives the point lights each frame and is handed to the Light effect as its
        /// LightTexture parameter.
        /// </summary>
        private static RenderTarget2D _lightTextureTarget;

        public static Vector2 ScreenDimensions { get; set; }

        public static GraphicsDevice GraphicsDevice { get; set; }

        public static Rectangle VideoRectangle { get; set; }

        public static void ConfigureGraphics(GraphicsDevice graphicsDevice, ContentManager contentManager)
        {
            GraphicsDevice = graphicsDevice;
            // Source rectangle cut from each video frame in DrawAll: a 640×300 region starting 100
            // pixels down from the top.
            VideoRectangle = new Rectangle(0, 100, 640, 300);
            _drawPile = new List<DrawInfo>();
            _textPile = new List<TextField>();
            _videoPile = new List<VideoTexture>();
            _overlay = new List<DrawInfo>();
            _lightTextureTarget = PixelShader.GetNewShaderRenderTarget(GraphicsDevice);
            _shaderTargets = new List<RenderTarget2D>()
            {
                PixelShader.GetNewShaderRenderTarget(GraphicsDevice),
                PixelShader.GetNewShaderRenderTarget(GraphicsDevice)
            };
            // The four numbers after each texture go to TextureData unchanged; for several entries
            // the third is a whole multiple of the first (Fox: 1044 = 12 × 87, Bush: 2900 = 20 ×
            // 145), while single-image entries repeat one pair twice.
            _textures = new Dictionary<TextureType, TextureData>()
            {
                {
                    TextureType.Empty,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Empty"), 1, 1, 1, 1)
                },
                {
                    TextureType.Logo,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Logo"), 1280, 720, 1280, 720)
                },
                {
                    TextureType.MainScreen,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/MainScreen"), 1280, 720, 1280, 720)
                },
                {
                    TextureType.Credits,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Credits"), 1280, 720, 1280, 720)
                },
                {
                    TextureType.PauseBackground,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/PauseBackground"), 1280, 720, 1280, 720)
                },
                {
                    TextureType.HillSceneForeground1,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/HillSceneForeground-1"), 3300, 720, 3300, 720)
                },
                {
                    TextureType.HillSceneForeground2,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/HillSceneForeground-2"), 3300, 720, 3300, 720)
                },
                {
                    TextureType.HillSceneMidground,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/HillSceneMidground"), 3300, 720, 3300, 720)
                },
                {
                    TextureType.HillSceneMidBackground,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/HillSceneMidBackground"), 3300, 720, 3300, 720)
                },
                {
                    TextureType.HillSceneBackground,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/HillSceneBackground"), 3300, 720, 3300, 720)
                },
                {
                    TextureType.Glow,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Glow"), 64, 64, 64, 64)
                },
                {
                    TextureType.Fade,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Fade"), 1280, 720, 1280, 720)
                },
                {
                    TextureType.Fade2,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Fade2"), 1280, 720, 1280, 720)
                },
                {
                    TextureType.PuffyCloud,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Cloud"), 150, 79, 150, 79)
                },
                {
                    TextureType.Swirl,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Swirl"), 50, 50, 50, 50)
                },
                {
                    TextureType.RainParticle,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/RainParticle"), 1, 50, 1, 50)
                },
                {
                    TextureType.RainDrop,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/RainDrop"), 167, 256, 167, 256)
                },
                {
                    TextureType.Fox,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Fox"), 87, 41, 1044, 41)
                },
                {
                    TextureType.Bear,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Bear"), 83, 55, 2241, 55)
                },
                {
                    TextureType.Tree,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Tree"), 543, 454, 543, 454)
                },
                {
                    TextureType.Leaves,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Leaves"), 543, 454, 543, 454)
                },
                {
                    TextureType.Flower,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Flower"), 100, 242, 3800, 242)
                },
                {
                    TextureType.Flower2,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Flower2"), 100, 220, 4000, 220)
                },
                {
                    TextureType.Bush,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Bush"), 145, 80, 2900, 80)
                },
                {
                    TextureType.Bush2,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Bush2"), 108, 82, 2160, 82)
                },
                {
                    TextureType.Rose,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Rose"), 60, 200, 2400, 200)
                },
                {
                    TextureType.Light,
                    new TextureData(contentManager.Load<Texture2D>("Sprites/Light"), 64, 64, 64, 64)
                }
            };
            _fonts = new Dictionary<FontType, SpriteFont>()
            {
                {
                    FontType.ForteVerySmall,
                    contentManager.Load<SpriteFont>("Fonts/ForteVerySmall")
                },
                {
                    FontType.ForteSmall,
                    contentManager.Load<SpriteFont>("Fonts/ForteSmall")
                },
                {
                    FontType.ForteMedium,
                    contentManager.Load<SpriteFont>("Fonts/ForteMedium")
                },
                {
                    FontType.ForteLarge,
                    contentManager.Load<SpriteFont>("Fonts/ForteLarge")
                },
                {
                    FontType.ForteHuge,
                    contentManager.Load<SpriteFont>("Fonts/ForteHuge")
                },
                {
                    FontType.ForteHugeBold,
                    contentManager.Load<SpriteFont>("Fonts/ForteHugeBold")
                },
                {
                    FontType.SylfaenMedium,
                    contentManager.Load<SpriteFont>("Fonts/SylfaenMedium")
                },
                {
                    FontType.SylfaenSmall,
                    contentManager.Load<SpriteFont>("Fonts/SylfaenSmall")
                }
            };
            _videos = new Dictionary<VideoType, Video>()
            {
                {
                    VideoType.CollectCloud,
                    contentManager.Load<Video>("Videos/CollectCloud")
                },
                {
                    VideoType.Rain,
                    contentManager.Load<Video>("Videos/Rain")
                },
                {
                    VideoType.CollectRain,
                    contentManager.Load<Video>("Videos/CollectRain")
                },
                {
                    VideoType.Lightning,
                    contentManager.Load<Video>("Videos/Lightning")
                }
            };
            // Each effect starts inactive; DrawAll applies only those switched on through
            // ActivateEffect, and it picks the code path by the effect's technique name, not by
            // this key.
            _pixelShaderEffects = new Dictionary<PixelShaderEffectType, PixelShaderEffect>()
            {
                {
                    PixelShaderEffectType.Darkness,
                    new PixelShaderEffect(contentManager.Load<Effect>("Effects/Darkness"), false)
                },
                {
                    PixelShaderEffectType.Light,
                    new PixelShaderEffect(contentManager.Load<Effect>("Effects/Light"), false)
                },
                {
                    PixelShaderEffectType.BlackAndWhite,
                    new PixelShaderEffect(contentManager.Load<Effect>("Effects/BlackAndWhite"), false)
                }
            };
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type not loaded in
        /// ConfigureGraphics; the font and video getters behave the same way.
        /// </summary>
        public static Texture2D GetTexture(TextureType textureType)
        {
            return _textures[textureType].Texture;
        }

        public static SpriteFont GetSpriteFont(FontType fontType)
        {
            return _fonts[fontType];
        }

        public static Video GetVideo(VideoType videoType)
        {
            return _videos[videoType];
        }

        /// <summary>
        /// Forwards whatever the texture's TextureData reports through GetSpriteInfo.
        /// </summary>
        public static Vector4 GetTextureSpecs(TextureType textureType)
        {
            return _textures[textureType].GetSpriteInfo();
        }

        public static bool IsEffectActive(PixelShaderEffectType pixelShaderEffectType)
        {
            // Keys are unique, so at most one entry can match; an unknown type yields false
            // instead of throwing.
            return _pixelShaderEffects.Count(p => p.Key == pixelShaderEffectType && p.Value.Active) > 0;
        }

        public static void ActivateEffect(PixelShaderEffectType pixelShaderEffectType)
        {
            // The filter matches at most one entry, so this sets a single flag, and an unknown
            // type is ignored; activation lasts across frames until deactivated.
            foreach (var effect in _pixelShaderEffects.Where(p => p.Key == pixelShaderEffectType))
            {
                effect.Value.Active = true;
            }
        }

        public static void DeactivateEffect(PixelShaderEffectType pixelShaderEffectType)
        {
            foreach (var effect in _pixelShaderEffects.Where(p => p.Key == pixelShaderEffectType))
            {
                effect.Value.Active = false;
            }
        }

        /// <summary>
        /// With every flag off, DrawAll runs no effect passes and copies the plain scene target
        /// out.
        /// </summary>
        public static void DeactivateAllEffects()
        {
            foreach (var effect in _pixelShaderEffects)
            {
                effect.Value.Active = false;
            }
        }

        /// <summary>
        /// A null sprite is dropped here instead of failing later in DrawAll, which reads the
        /// sprite's fields.
        /// </summary>
        public static void AddToDrawPile(Sprite sprite, Vector2 position)
        {
            if (sprite == null)
                return;

            _drawPile.Add(new DrawInfo(sprite, position));
        }

        /// <summary>
        /// Null or empty lists are ignored; the items are copied into the pile, so later changes to
        /// the caller's list do not alter it.
        /// </summary>
        public static void AddRangeToDrawPile(List<DrawInfo> drawInfos)
        {
            if (drawInfos == null || drawInfos.Count == 0)
                return;

            _drawPile.AddRange(drawInfos);
        }
        
        /// <summary>
        /// There is no null check here, so a null list makes List.AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public static void AddRangeToVideoPile(List<VideoTexture> videoTextures)
        {
            _videoPile.AddRange(videoTextures);
        }

        public static void AddRangeToOverlayPile(List<DrawInfo> drawInfos)
        {
            if (drawInfos == null || drawInfos.Count == 0)
                return;

            _overlay.AddRange(drawInfos);
        }

        public static void AddToTextPile(TextField textField)
        {
            _textPile.Add(textField);
        }

        public static void AddRangeToTextPile(List<TextField> textField)
        {
            _textPile.AddRange(textField);
        }

        /// <summary>
        /// Must run after ConfigureGraphics, once per frame after all Add calls; it switches render
        /// targets and restores the ones it found on entry before the final copy.
        /// </summary>
        public static void DrawAll(SpriteBatch spriteBatch)
        {
            // Saved so the final composite goes back to whatever was bound on entry, such as the
            // back buffer.
            var lastRenderTargets = GraphicsDevice.GetRenderTargets();

            ///////////////////Start: Texture Stuff/////////////////////
            //Draw all spirtes

            GraphicsDevice.SetRenderTarget(_shaderTargets[0]);
            // Clearing to black makes any area no sprite covers black in the scene passed to the
            // effects.
            GraphicsDevice.Clear(Color.Black);

            // Default Begin uses deferred sorting, so items appear in submission order and the
            // layer depth arguments below do not reorder them.
            spriteBatch.Begin();
            foreach (DrawInfo drawInfo in _drawPile)
            {
                var sprite = drawInfo.Sprite;

                spriteBatch.Draw(
                    _textures[sprite.TextureType].Texture,
                    drawInfo.Position,
                    sprite.GetSpriteRectangle(), 
                    sprite.Color,
                    sprite.Rotation,
                    sprite.SpriteOrigin,
                    sprite.Scale,
                    sprite.SpriteEffects,
                    0);
            }

            foreach (VideoTexture videoTexture in _videoPile)
            {
                // The 640×300 source region is scaled by 0.665625 and 0.5, so each video appears
                // as 426×150 pixels with its top-left corner at Position.
                spriteBatch.Draw(
                    videoTexture.Texture,
                    videoTexture.Position,
                    VideoRectangle,
                    Color.White,
                    0,
                    Vector2.Zero,
                    new Vector2(0.665625f, 0.5f),
                    SpriteEffects.None,
                    0);
            }

            foreach (TextField textField in _textPile)
            {
                // With ShouldCenter the origin is half the measured text size, so Position becomes
                // the text's center: text measuring 200×40 gets origin (100, 20).
                spriteBatch.DrawString(
                    GetSpriteFont(textField.FontType),
                    textField.Text,
                    textField.Position,
                    textField.Color,
                    textField.Rotation,
                    textField.ShouldCenter ? GetSpriteFont(textField.FontType).MeasureString(textField.Text) / 2 : textField.Origin,
                    textField.Scale,
                    textField.SpriteEffects,
                    textField.LayerDepth);
            }

            //Draws all temporaroy overlay sprites onscreen
            foreach (DrawInfo drawInfo in _overlay)
            {
                // Overlay items are submitted last in the batch, so they are drawn over sprites,
                // videos and text.
                spriteBatch.Draw(
                    GetTexture(drawInfo.Sprite.TextureType),
                    drawInfo.Position,
                    drawInfo.Sprite.GetSpriteRectangle(),
                    drawInfo.Sprite.Color,
                    drawInfo.Sprite.Rotation,
                    drawInfo.Sprite.SpriteOrigin,
                    drawInfo.Sprite.Scale,
                    drawInfo.Sprite.SpriteEffects,
                    drawInfo.Sprite.LayerDepth);
            }
            spriteBatch.End();
            ///////////////////End: Texture Stuff/////////////////////
            
            ///////////////////Start: Shader Stuff/////////////////////
            int shaderI = 0;
            // Keeps the ScreenTexture given to the most recent effect, which the Light branch
            // reuses.
            Texture2D lastShader = null;

            // Point lights go to their own target, cleared black so areas with no light stay black
            // in the light map.
            GraphicsDevice.SetRenderTarget(_lightTextureTarget);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            var lightTexture = GetTexture(TextureType.Light);

            foreach (PointLight pointLight in PixelShaderEffectManager.PointLights)
            {
                // Each light is the full Light texture centered on its position, tinted and scaled
                // per light; a 64×64 texture gets origin (32, 32).
                spriteBatch.Draw(lightTexture,
                    pointLight.Position,
                    new Rectangle(0, 0, lightTexture.Width, lightTexture.Height),
                    pointLight.Color,
                    0,
                    new Vector2(lightTexture.Width / 2f, lightTexture.Height / 2f),
                    pointLight.Scale,
                    SpriteEffects.None,
                    0);
            }
            spriteBatch.End();

            // Effects run in the dictionary's enumeration order and only while marked active.
            foreach (var pixelShader in _pixelShaderEffects.Where(e => e.Value.Active).Select(e => e.Value))
            {
                // Darkness and BlackAndWhite share one path: read the current image and draw it
                // through the effect into the other target.
                if (pixelShader.Effect.CurrentTechnique.Name == "Darkness" || pixelShader.Effect.CurrentTechnique.Name == "BlackAndWhite")
                {
                    GraphicsDevice.SetRenderTarget(_shaderTargets[1 - shaderI % 2]);
                    GraphicsDevice.Clear(Color.Black);
                    // The null-conditional skips effects whose shader has no DarknessAmount
                    // parameter.
                    pixelShader.Effect.Parameters["DarknessAmount"]?.SetValue(PixelShaderEffectManager.DarknessAmount);
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    // Immediate mode sends each Draw at once, so the pass applied here is still
                    // bound when the following Draw runs.
                    foreach (EffectPass effectPass in pixelShader.Effect.CurrentTechnique.Passes)
                    {
                        effectPass.Apply();
                    }

                    // With two active effects, the first reads target 0 and writes 1 (shaderI
                    // becomes 1), and the second reads 1 and writes 0 (shaderI becomes 2).
                    spriteBatch.Draw(_shaderTargets[shaderI % 2], Vector2.Zero, Color.White);
                    spriteBatch.End();
                    // Records the source target as ScreenTexture after the draw; lastShader reads
                    // it back on the following line.
                    pixelShader.Effect.Parameters["ScreenTexture"].SetValue(_shaderTargets[shaderI % 2]);
                    shaderI++;
                    lastShader = pixelShader.Effect.Parameters["ScreenTexture"].GetValueTexture2D();
                }
                if (pixelShader.Effect.CurrentTechnique.Name == "Light")
                {
                    // lastShader is null when no Darkness or BlackAndWhite pass ran earlier this
                    // frame, and then ScreenTexture keeps whatever value it already held.
                    if (lastShader != null)
                    {
                        pixelShader.Effect.Parameters["ScreenTexture"].SetValue(lastShader);
                    }
                    pixelShader.Effect.Parameters["LightTexture"].SetValue(_lightTextureTarget);
                    // Uses the same alternation as the other branch, so a Light pass can sit
                    // anywhere in the effect order.
                    GraphicsDevice.SetRenderTarget(_shaderTargets[1 - shaderI % 2]);
                    GraphicsDevice.Clear(Color.Black);
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    foreach (EffectPass effectPass in pixelShader.Effect.CurrentTechnique.Passes)
                    {
                        effectPass.Apply();
                    }

                    spriteBatch.Draw(_shaderTargets[shaderI % 2], Vector2.Zero, Color.White);
                    spriteBatch.End();
                    pixelShader.Effect.Parameters["ScreenTexture"].SetValue(_shaderTargets[shaderI % 2]);
                    pixelShader.Effect.Parameters["LightTexture"].SetValue(_lightTextureTarget);
                    shaderI++;
                    lastShader = pixelShader.Effect.Parameters["ScreenTexture"].GetValueTexture2D();
                }
            }

            // Restores the targets saved on entry; with no active effects shaderI is 0, so target
            // 0 holding the raw scene is copied out.
            GraphicsDevice.SetRenderTargets(lastRenderTargets);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
            spriteBatch.Draw(_shaderTargets[shaderI % 2], Vector2.Zero, Color.White);
            spriteBatch.End();
            ///////////////////End: Shader Stuff/////////////////////

            _drawPile.Clear();
            // All piles and the shared point light list are emptied, so nothing drawn this frame
            // repeats next frame unless it is added again.
            _videoPile.Clear();
            _textPile.Clear();
            _overlay.Clear();
            PixelShaderEffectManager.PointLights.Clear();
        }
    }
}
