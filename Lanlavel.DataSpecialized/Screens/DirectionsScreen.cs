/*
 * Shows the game's instructions as four looped videos in a two-by-two grid, with captions beneath
 * them, a title and a selectable Back entry. The constructor starts each player and pauses it at
 * once. Update resumes all four whenever the first player reports Paused, so StopVideos only holds
 * while Update is not being called. GetVideoInfo hands each player's current frame and grid
 * position to the drawing code. ReloadText rebuilds the captions in a new language without
 * touching the videos.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Lanlavel.Core;
using Lanlavel.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanlavel.DataSpecialized.Screens
{
    public class DirectionsScreen : Screen
    {
        private readonly Video cloudCollectVideo;
        private readonly Video rainVideo;
        private readonly Video collectRainVideo;
        private readonly Video lightningVideo;

        /// <summary>
        /// Index i in videoPlayers matches index i in videoPositions. The order is cloud
        /// collecting, rain, rain collecting, lightning.
        /// </summary>
        private readonly List<VideoPlayer> videoPlayers;
        private readonly List<Vector2> videoPositions;

        public DirectionsScreen(Sprite backgroundSprite, Vector2 position, ScreenTextManager screenText,
            Video video1, Video video2, Video video3, Video video4)
            : base(backgroundSprite, position)
        {
            // Field order matters: index 0 is the title, 1 to 8 are captions placed below the
            // videos at Y 235 and 535, and 9 is the Back entry that other methods address by
            // index.
            TextFields = new()
            {
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Directions), new(640, 40), Color.White, false),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.CollectingClouds), new(180, 235), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.ClickToRain), new(674, 235), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.RainingRemovesClouds), new(674, 260), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.MoreCloudsMoreRain), new(674, 285), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.CollectingRain), new(180, 535), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.ClickToLightning), new(674, 535), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.LightningGivesRain), new(674, 560), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.LightningRecharges), new(674, 585), Color.White),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Back), new(150, 655), Color.White, true)
            };

            // Back is selected from the start, so it pulses in Update and GetScreenOptionResult
            // reports Back.
            TextFields[9].IsSelected = true;

            cloudCollectVideo = video1;
            rainVideo = video2;
            collectRainVideo = video3;
            lightningVideo = video4;

            videoPlayers = new()
            {
                new() { IsLooped = true },
                new() { IsLooped = true },
                new() { IsLooped = true },
                new() { IsLooped = true }
            };

            videoPositions = new()
            {
                new(180, 80),
                new(674, 80),
                new(180, 380),
                new(674, 380)
            };

            // Play followed by Pause loads each video at its start without running it; the first
            // Update resumes them.
            videoPlayers[0].Play(cloudCollectVideo);
            videoPlayers[1].Play(rainVideo);
            videoPlayers[2].Play(collectRainVideo);
            videoPlayers[3].Play(lightningVideo);

            videoPlayers[0].Pause();
            videoPlayers[1].Pause();
            videoPlayers[2].Pause();
            videoPlayers[3].Pause();
        }

        public void StopVideos()
        {
            videoPlayers[0].Pause();
            videoPlayers[1].Pause();
            videoPlayers[2].Pause();
            videoPlayers[3].Pause();
        }

        public override void Update(GameTime gameTime)
        {
            // Only the first player is checked. The other three follow it because every method
            // here pauses and resumes all four together.
            if (videoPlayers[0].State is MediaState.Paused)
            {
                videoPlayers[0].Resume();
                videoPlayers[1].Resume();
                videoPlayers[2].Resume();
                videoPlayers[3].Resume();
            }

            foreach (var selectedText in TextFields.Where(t => t.IsSelected))
            {
                // Scale pulses between 0.925 and 1.075 with a 2000 ms period; at 500 ms sin is 1,
                // giving 1.075.
                var scale = (float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 2000f * MathHelper.TwoPi) * 0.075f + 1f;
                selectedText.Scale = new(scale, scale);
            }
        }

        public override ScreenOptionResult GetScreenOptionResult()
        {
            return TextFields[9].IsSelected ? ScreenOptionResult.Back : ScreenOptionResult.None;
        }

        public List<VideoTexture> GetVideoInfo()
        {
            // IndexOf pairs each player with its position, which relies on the four players being
            // distinct objects.
            return videoPlayers.Select(videoPlayer => new VideoTexture(videoPlayer.GetTexture(), videoPositions[videoPlayers.IndexOf(videoPlayer)])).ToList();
        }

        public override void ReloadText(ScreenTextManager screenText)
        {
            // Rebuilt exactly as in the constructor so index 9 is still Back. Video playback is
            // left untouched.
            TextFields.Clear();
            TextFields = new()
            {
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Directions), new(640, 40), Color.White, false),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.CollectingClouds), new(180, 235), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.ClickToRain), new(674, 235), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.RainingRemovesClouds), new(674, 260), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.MoreCloudsMoreRain), new(674, 285), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.CollectingRain), new(180, 535), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.ClickToLightning), new(674, 535), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.LightningGivesRain), new(674, 560), Color.White),
                new(FontType.SylfaenSmall, screenText.GetText(LanguageKey.LightningRecharges), new(674, 585), Color.White),
                new(FontType.ForteMedium, screenText.GetText(LanguageKey.Back), new(150, 655), Color.White, true)
            };

            TextFields[9].IsSelected = true;
        }
    }
}
