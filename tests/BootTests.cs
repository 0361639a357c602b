/*
 * Checks that a first-session boot plays the intro video exactly once and leaves the main menu
 * active, and that after an engine reset that keeps the same prefs folder, a second first-session
 * boot does not play the intro again.
 */
using Assets.Raldadex.CreaVideo;
using Xunit;

namespace Luca.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void FirstStartPlaysTheIntroThenTheMainMenu_LaterStartSkipsIt()
        {
            var introPlays = 0;
            CreaVideoPlayer.VideoPlayerStarted += () => introPlays++;
            Boot(firstSession: true);
            Assert.Equal(1, introPlays);
            Assert.True(Luca.MainMenuController.isActiveAndEnabled);

            UnityEngine.EngineLoop.Reset();
            UnityEngine.EngineLoop.PrefsFolder = PrefsFolder;
            Example.GameScenes.Register();
            CreaVideoPlayer.VideoPlayerStarted += () => introPlays++;
            Boot(firstSession: true);
            Assert.Equal(1, introPlays);
        }
    }
}
