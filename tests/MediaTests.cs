/*
 * Tests for video playback, music and ambience sources, audio listeners and Spine animation
 * through the running game. Each test boots the game with the inherited GameTest helpers and
 * drives it by clicking named scene objects or calling controllers directly. It then advances
 * simulated time with EngineLoop and asserts on the singletons' state. The private helpers read
 * the singleton video and audio controllers, so every assertion sees the live instance that Boot
 * created. Several tests first seed saved progress with Unlock or ObscuredPrefs, because Boot
 * reads that state when it loads the menu.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Raldadex.CreaVideo;
using Assets.Raldadex.CreaVideo.Args;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.Settings;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Controllers.Spine;
using Assets.Scripts.Models.Spine;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using LucaDll.Helpers.Enums;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Luca.Tests
{
    public class MediaTests : GameTest
    {
        private static CreaVideoController Video => CreaVideoController.Instance;

        /// <summary>
        /// Yields null whenever the player reports it is not playing, so a paused video and a
        /// stopped one both read as null here.
        /// </summary>
        private static VideoClip Playing => Video.CreaVideoPlayer.IsPlaying() ? Video.CreaVideoPlayer.GetComponent<VideoPlayer>().clip : null;

        private static AudioSource Music(MusicAudioSourceTypes type) => AudioController.Instance.MusicAudioSources[type];

        /// <summary>
        /// Wraps a clip with empty audio arguments; a null clip is passed straight through, which
        /// the queue test uses to build a video with no source.
        /// </summary>
        private static PlayVideoArgs Clip(VideoClip clip) => new PlayVideoArgs { VideoArgs = new VideoClipArgs(clip), AudioArgs = new AudioSourceArgs() };

        /// <summary>
        /// Returns to the main menu through the pause menu. The one-second run lets the pause menu
        /// appear before its main-menu button is clicked. Waiting until the loading screen is
        /// inactive, as well as the menu enabled, keeps later assertions from running
        /// mid-transition.
        /// </summary>
        private static void LeaveLevel()
        {
            GameScenes.Click("PauseButton");
            EngineLoop.Run(1f);
            GameScenes.Click("PauseMainMenuButton");
            Assert.True(EngineLoop.RunUntil(() => Luca.MainMenuController.isActiveAndEnabled && !LoadingController.Instance.IsActive, 20f), "the main menu never came back");
        }

        [Fact]
        public void MenuCinematicShowsInTheVideoCanvas_CloseStopsItAndTheMenuMusicReturns()
        {
            Boot();
            var menuMusic = Music(MusicAudioSourceTypes.MainMenu);
            Assert.True(menuMusic.isPlaying);

            // The 2.5 seconds give the cinematic time to prepare and start; the menu music must
            // already be silenced by then.
            GameScenes.Click("PlayCinematicButton");
            EngineLoop.Run(2.5f);
            Assert.Same(Luca.StartVideoClip, Playing);
            Assert.True(Video.VideoPlayerCanvas.gameObject.activeSelf);
            Assert.True(Video.CloseButton.gameObject.activeSelf);
            Assert.False(Video.PauseButton.gameObject.activeSelf);
            Assert.False(menuMusic.isPlaying);

            // A single frame is enough for closing to stop the video, hide the canvas and bring
            // the menu music back.
            GameScenes.Click("VideoCloseButton");
            EngineLoop.Step();
            Assert.Null(Playing);
            Assert.False(Video.VideoPlayerCanvas.gameObject.activeSelf);
            Assert.True(menuMusic.isPlaying);
        }

        [Fact]
        public void VideoPauseButtonPausesAndResumesAndSwapsItsIcon()
        {
            Boot();
            Video.PlayFromQueue(Clip(EngineLoop.CreateVideoClip("Trailer", 3.0)));
            EngineLoop.Run(0.5f);
            var icon = Video.PauseButton.GetComponent<Image>();
            Assert.Same(Video.PauseSprite, icon.sprite);

            // The time is read right after the click, so the one-second run that follows must
            // leave it unchanged while paused.
            GameScenes.Click("VideoPauseButton");
            var pausedAt = Video.CreaVideoPlayer.GetCurrentVideoTime();
            EngineLoop.Run(1f);
            Assert.Null(Playing);
            Assert.Equal(pausedAt, Video.CreaVideoPlayer.GetCurrentVideoTime());
            Assert.Same(Video.ResumeSprite, icon.sprite);

            // Clicking the same button a second time resumes playback from the paused time rather
            // than from zero, so the time must have moved past pausedAt.
            GameScenes.Click("VideoPauseButton");
            EngineLoop.Run(0.5f);
            Assert.True(Video.CreaVideoPlayer.GetCurrentVideoTime() > pausedAt);
            Assert.NotNull(Playing);
            Assert.Same(Video.PauseSprite, icon.sprite);
        }

        [Fact]
        public void FinishingTheBossLevelWithEnoughCoinsPlaysTheEpisodeCinematicThenOpensTheNextEpisode()
        {
            Unlock(3);
            // Levels 1 to 3 each get 100 coins, 300 in all, which the test name treats as enough
            // to open the next episode.
            for (int levelId = 1; levelId <= 3; levelId++) ObscuredPrefs.SetInt($"LevelCoinAmount_{levelId}", 100);
            Boot();
            PlayLevel(4);
            EngineLoop.SetAxis("Move", 1f);
            // Stops 2.5 units short of the die point and jumps, so the character reaches the final
            // checkpoint that ends the level.
            RunTo(GameScenes.DiePointX - 2.5f);
            Press("Jump");
            Assert.True(EngineLoop.RunUntil(() => GameController.CurrentGameState != GameStates.GameCycle, 10f), "the final checkpoint did not finish the level");
            // The move axis is released so the character stops once the level is over and cannot
            // trigger anything more.
            EngineLoop.SetAxis("Move", 0f);

            var cinematic = Luca.EpisodeCinematicsDictionary[EpisodeTypes.Episode1];
            // The cinematic is checked by reference against the clip that the dictionary holds for
            // the first episode.
            Assert.True(EngineLoop.RunUntil(() => Playing == cinematic, 20f), "the episode cinematic never played");
            Assert.True(Luca.MainMenuController.isActiveAndEnabled);
            Assert.True(EngineLoop.RunUntil(() => Luca.MainMenuController.CurrentEpisodeType == EpisodeTypes.DesertEpisode, 10f), "the next episode's page never opened");
            Assert.Null(Playing);
            // After the cinematic the parallax camera must sit at x = 40, the position the menu
            // uses for the next episode's page.
            Assert.Equal(40f, Luca.ParallaxCamera.transform.position.x);
            Assert.True(Music(MusicAudioSourceTypes.MainMenu).isPlaying);
        }

        [Fact]
        public void VideoQueue_WaitsItsTurn_PlayImmediateDropsTheQueue_ASourcelessVideoIsSkipped()
        {
            Boot();
            var started = new List<string>();
            // The handler runs on each start and records the name of the clip playing at that
            // moment, so started lists starts in order.
            CreaVideoPlayer.VideoPlayerStarted += () => started.Add(Playing.name);
            VideoClip a = EngineLoop.CreateVideoClip("A", 1.0), b = EngineLoop.CreateVideoClip("B", 1.0), c = EngineLoop.CreateVideoClip("C", 1.0);

            Video.PlayFromQueue(Clip(a));
            Video.PlayFromQueue(Clip(b));
            EngineLoop.Run(0.5f);
            Assert.Same(a, Playing);
            Assert.True(EngineLoop.RunUntil(() => Playing == b, 2f), "the queued video never played");
            Assert.True(EngineLoop.RunUntil(() => !Video.VideoPlayerCanvas.gameObject.activeSelf, 2f), "the canvas stayed after the queue ran dry");
            Assert.Equal(new[] { "A", "B" }, started);

            // Phase two: PlayImmediate plays C at once and drops the queued B, so only A and C are
            // recorded.
            started.Clear();
            Video.PlayFromQueue(Clip(a));
            Video.PlayFromQueue(Clip(b));
            EngineLoop.Run(0.5f);
            Video.PlayImmediate(Clip(c));
            EngineLoop.Run(0.2f);
            Assert.Same(c, Playing);
            EngineLoop.Run(2.5f);
            Assert.Equal(new[] { "A", "C" }, started);
            Assert.False(Video.VideoPlayerCanvas.gameObject.activeSelf);

            // Phase three: a queued entry with a null clip is skipped without a start event, and
            // the next clip still plays.
            started.Clear();
            Video.PlayFromQueue(Clip(null));
            Video.PlayFromQueue(Clip(b));
            EngineLoop.Run(2f);
            Assert.Equal(new[] { "B" }, started);
            Assert.False(Video.VideoPlayerCanvas.gameObject.activeSelf);

            // A looping video plays on past its loop point while the next waits; the player prepared again reports one start.
            started.Clear();
            var loop = Clip(a);
            loop.VideoArgs.IsLoop = true;
            Video.PlayFromQueue(loop);
            Video.PlayFromQueue(Clip(b));
            EngineLoop.Run(2.5f);
            Assert.Same(a, Playing);
            // Preparing the player directly with C replaces the looping A and fires one start
            // event, so started ends as A then C.
            Video.CreaVideoPlayer.PrepareVideoPlayer(Clip(c).VideoArgs, loop.AudioArgs);
            EngineLoop.Run(0.5f);
            Assert.Same(c, Playing);
            Assert.Equal(new[] { "A", "C" }, started);
        }

        [Fact]
        public void Level3PlaysItsAmbiences_LeavingStopsThemAndTheMenuMusicReturns()
        {
            // Unlock(2) comes before Boot so that level 3 can be played.
            Unlock(2);
            Boot();
            PlayLevel(3);
            EngineLoop.Run(2.5f);
            var back = Music(MusicAudioSourceTypes.InGameBackAmbiance);
            var front = Music(MusicAudioSourceTypes.InGameFrontAmbiance);
            // The back ambience must loop; the front one only has to be one of the four listed
            // clips.
            Assert.True(back.isPlaying && back.loop);
            Assert.Equal("BeachAmbiance", back.clip.name);
            Assert.True(front.isPlaying);
            Assert.Contains(front.clip.name, new[] { "Berimbau", "Domestic", "LaLaLuca", "MelanLuca" });
            Assert.False(Music(MusicAudioSourceTypes.MainMenu).isPlaying);
            // While in a level the character's listener is the one enabled and the general
            // listener is off; leaving the level must turn the general one back on.
            Assert.True(Character.GetComponent<AudioListener>().enabled);
            Assert.False(LucaAudioController.Instance.GeneralAudioListener.enabled);

            LeaveLevel();
            Assert.False(back.isPlaying);
            Assert.False(front.isPlaying);
            Assert.True(Music(MusicAudioSourceTypes.MainMenu).isPlaying);
            Assert.True(LucaAudioController.Instance.GeneralAudioListener.enabled);
        }

        [Fact]
        public void MusicVolumeAtATenthOrLessPlaysNoMusic_RaisingItPlaysTheMusicAskedFor()
        {
            // The music volume is saved before Boot, so the game starts with it at 0.1, which the
            // test name counts as too low to play music.
            PlayerPrefs.SetFloat("Music", 0.1f);
            Unlock(2);
            Boot();
            Assert.False(Music(MusicAudioSourceTypes.MainMenu).isPlaying);
            PlayLevel(3);
            EngineLoop.Run(2.5f);
            Assert.False(Music(MusicAudioSourceTypes.InGameBackAmbiance).isPlaying);
            Assert.False(Music(MusicAudioSourceTypes.InGameFrontAmbiance).isPlaying);
            Assert.True(Character.GetComponent<AudioListener>().enabled);
            Assert.False(LucaAudioController.Instance.GeneralAudioListener.enabled);

            // Raised in the menu, the music asked for while it was off plays.
            LeaveLevel();
            GameScenes.Click("SettingsButton");
            EngineLoop.Run(2f);
            var panel = Luca.SettingsController.GetComponent<SettingsPanelController>();
            // Moving the slider to 0.7 starts the main-menu music at that volume but not the level
            // ambience, which the menu no longer asks for.
            panel.MusicSlider.value = 0.7f;
            Assert.True(Music(MusicAudioSourceTypes.MainMenu).isPlaying);
            Assert.Equal(0.7f, Music(MusicAudioSourceTypes.MainMenu).volume, 3);
            Assert.False(Music(MusicAudioSourceTypes.InGameBackAmbiance).isPlaying);
        }

        [Fact]
        public void AVolumeBelowFiveHundredthsPlaysTheMuteClipOnAGeneralVoice()
        {
            Boot();
            GameScenes.Click("SettingsButton");
            EngineLoop.Run(1f);
            var panel = Luca.SettingsController.GetComponent<SettingsPanelController>();
            var audio = AudioController.Instance;
            var mute = audio.EffectAudioClips[EffectAudioClipTypes.PauseMenuMute];
            // The mute clip may play on any of the three general voices, so the check passes if
            // any of them is playing that clip.
            bool MutePlays() => new[] { EffectAudioSourceTypes.GeneralLuca, EffectAudioSourceTypes.GeneralLuca2, EffectAudioSourceTypes.GeneralLuca3 }
                .Any(t => audio.EffectAudioSources[t].isPlaying && audio.EffectAudioSources[t].clip == mute);

            // 0.05 is the boundary and plays nothing; 0.04, just below it, plays the mute clip and
            // is saved to PlayerPrefs as given.
            panel.MusicSlider.value = 0.05f;
            Assert.False(MutePlays());
            panel.MusicSlider.value = 0.04f;
            Assert.True(MutePlays());
            Assert.Equal(0.04f, PlayerPrefs.GetFloat("Music"));
        }

        [Fact]
        public void Level4CracklesItsElectricCableBackToBack()
        {
            Unlock(3);
            Boot();
            PlayLevel(4);
            // The cable's clip name is only checked for its prefix. It must still be playing two
            // seconds later, with one clip following straight after another.
            var cable = GameObject.Find("ElectricCable").GetComponent<AudioSource>();
            Assert.True(cable.isPlaying);
            Assert.StartsWith("ElectricCable", cable.clip.name);
            EngineLoop.Run(2f);
            Assert.True(cable.isPlaying);
        }

        [Fact]
        public void SpineControllerPlaysTheCurrentAnimationOnceUnlessOverridden()
        {
            // Builds a skeleton outside any scene with a single one-second Idle animation, so this
            // test does not need Boot.
            var hero = new GameObject("Hero").AddComponent<SkeletonAnimation>();
            hero.skeletonDataAsset = EngineLoop.CreateSkeletonData("Hero", new Dictionary<string, float> { ["Idle"] = 1f });
            SpineController.PlayAnimation(hero, "Idle", loop: true);
            EngineLoop.Run(0.5f);
            // Asking for the animation that is already playing does not restart it, so the track
            // time stays at about 0.5 s.
            SpineController.PlayAnimation(hero, "Idle", loop: true);
            Assert.Equal(0.5f, SpineController.GetCurrentAnimationTime(hero), 2);
            // With overrideAnim set the same animation restarts, so the time drops back to 0.
            SpineController.PlayAnimation(hero, "Idle", loop: true, overrideAnim: true);
            Assert.Equal(0f, SpineController.GetCurrentAnimationTime(hero));
        }

        [Fact]
        public void SpineControllerSetsAttachments()
        {
            var rig = new GameObject("Rig").AddComponent<SkeletonAnimator>();
            // The skeleton data has no animations and two slots, Hat and Eyes.
            rig.skeletonDataAsset = EngineLoop.CreateSkeletonData("Rig", new Dictionary<string, float>(), "Hat", "Eyes");
            var skeleton = rig.skeleton;

            SpineController.SetAttachment(skeleton, new SpineItem { SlotName = "Hat", AttachmentName = "Sombrero" });
            Assert.Equal("Sombrero", skeleton.FindSlot("Hat").Attachment.Name);
            // Setting a list of attachments replaces the earlier Hat attachment as well as filling
            // Eyes.
            SpineController.SetAttachments(skeleton, new List<SpineItem>
            {
                new SpineItem { SlotName = "Hat", AttachmentName = "Beret" },
                new SpineItem { SlotName = "Eyes", AttachmentName = "Goggles" }
            });
            Assert.Equal("Beret", skeleton.FindSlot("Hat").Attachment.Name);
            Assert.Equal("Goggles", skeleton.FindSlot("Eyes").Attachment.Name);
        }

        [Fact]
        public void TintedObjectsTakeTheirPaletteColour_SpineTintColoursOnlyItsNamedAndMatchingSlots()
        {
            // Level 2's flower bed and its villager's head and arms take the second colour of the level's palette.
            Unlock(1);
            Boot();
            PlayLevel(2);
            // Tints is indexed from zero, so index 1 is the palette's second colour.
            var second = Game.CurrentLevelController.Tints[1];
            Assert.Equal(second, GameObject.Find("Flowers").GetComponent<SpriteRenderer>().color);
            var villager = GameObject.Find("Villager").GetComponent<SkeletonAnimator>().skeleton;
            // The villager's first three slots take the palette's red and the fourth keeps a red
            // of 1. This shows that only the named slots are tinted.
            Assert.Equal(new[] { second.r, second.r, second.r, 1f }, villager.slots.Select(s => s.R));
            Assert.Equal(second.b, villager.FindSlot("ArmRight").B);
        }

        [Fact]
        public void Level2VoiceTriggerCallsTheTrainStationWhenTheCharacterRunsThroughIt()
        {
            Unlock(1);
            Boot();
            PlayLevel(2);
            var voice = AudioController.Instance.EffectAudioSources[EffectAudioSourceTypes.GeneralInGame];
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(EngineLoop.RunUntil(() => voice.isPlaying, 3f), "the voice trigger did not call");
            Assert.Equal("TrainStation", voice.clip.name);
            // When the voice starts the character must be between x = 7 and 8.5, the band where
            // the trigger sits.
            Assert.InRange(Character.transform.position.x, 7f, 8.5f);
        }
    }
}
