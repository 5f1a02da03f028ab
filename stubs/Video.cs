// Stand-in for MonoGame's Video, VideoPlayer and VideoReader (Microsoft.Xna.Framework.Media): on DesktopGL every one
// of their platform methods throws NotImplementedException, and no served package plays video here. These live in the
// namespace Lanlavel, so the game's `Video` and `VideoPlayer` resolve to them before the `using` of MonoGame's.
// A video is its frame size only; its player keeps MediaPlayer-like state and shows a blank frame of that size.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Lanlavel
{
    public class Video
    {
        public GraphicsDevice GraphicsDevice { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>Reads a placeholder video's XNB: two Int32s, its width and height.</summary>
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            var graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return new Video { GraphicsDevice = graphics.GraphicsDevice, Width = input.ReadInt32(), Height = input.ReadInt32() };
        }
    }

    public class VideoPlayer
    {
        private Video video;
        private Texture2D frame;

        public bool IsLooped { get; set; }

        public MediaState State { get; private set; } = MediaState.Stopped;

        public void Play(Video video)
        {
            this.video = video;
            State = MediaState.Playing;
        }

        public void Pause()
        {
            if (State == MediaState.Playing)
                State = MediaState.Paused;
        }

        public void Resume()
        {
            if (State == MediaState.Paused)
                State = MediaState.Playing;
        }

        public Texture2D GetTexture()
        {
            if (video == null)
                throw new InvalidOperationException("Play a video before asking for its texture.");
            if (frame == null)
            {
                frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                var pixels = new Color[video.Width * video.Height];
                Array.Fill(pixels, Color.DimGray);
                frame.SetData(pixels);
            }
            return frame;
        }
    }
}
