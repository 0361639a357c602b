/*
 * Tests for the main menu: parallax window slides and swipes, the settings sliders and control
 * schemes, level pins, episode coin requirements, popups, progress reset and the loading screen.
 * Each test seeds saved progress with SaveProgress or ObscuredPrefs before calling the inherited
 * Boot, because the menu reads that state at start-up. It then clicks named objects or sends
 * pointer events and advances simulated time with EngineLoop. Assertions read the live
 * controllers, the saved prefs and the current Spine animation of the UI skeletons. The settings
 * test restarts the engine while keeping the prefs folder, to check that saved values come back.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Game.Settings;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Controllers.Popup;
using Assets.Scripts.Controllers.UI.Common.Board;
using Assets.Scripts.Models.LevelSelect.LevelPin;
using Assets.Scripts.Models.User;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using I2.Loc;
using LucaDll.Helpers.Enums;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Luca.Tests
{
    public class MenuTests : GameTest
    {
        private static float CameraX => Luca.ParallaxCamera.transform.position.x;

        /// <summary>
        /// Indexed by a ParallaxWindows value cast to int, so the enum's order must match the order
        /// of the slide positions.
        /// </summary>
        private static float SlideX(int slot) => Luca.MainMenuParallaxController.ParallaxSlidePositions[slot];

        private static LevelPinItem Pin(int levelId) => GameObject.Find($"LevelPinItem-{levelId}").GetComponent<LevelPinItem>();

        /// <summary>
        /// Returns the name-bearing text of track 0's current entry, or null when no animation is
        /// set on that track.
        /// </summary>
        private static string Animation(Component skeleton) => skeleton.GetComponentInChildren<SkeletonGraphic>().AnimationState.GetCurrent(0)?.ToString();

        /// <summary>
        /// Invokes the close button's onClick handlers directly instead of going through a pointer
        /// click.
        /// </summary>
        private static void CloseBoard(BoardController board) => board.CloseButton.GetComponent<Button>().onClick.Invoke();

        /// <summary>A finger dragged across the menu, from one screen point to another.</summary>
        private static void Swipe(Vector2 from, Vector2 to)
        {
            var drag = Luca.MainMenuParallaxController.MainMenuDragItem;
            drag.OnBeginDrag(new PointerEventData(null) { position = from });
            // One intermediate drag at the midpoint, then the end point, mimics a continuous
            // finger movement. The 1.5 s run afterwards lets the camera finish sliding.
            drag.OnDrag(new PointerEventData(null) { position = Vector2.Lerp(from, to, 0.5f) });
            drag.OnDrag(new PointerEventData(null) { position = to });
            drag.OnEndDrag(new PointerEventData(null) { position = to });
            EngineLoop.Run(1.5f);
        }

        private static void SaveProgress(int maxAchievedLevelId, params (int LevelId, int Coins)[] coins)
        {
            // Writes the keys the menu reads at start-up, so it must be called before Boot.
            ObscuredPrefs.SetInt("MaxAchievedLevelId", maxAchievedLevelId);
            foreach (var (levelId, amount) in coins) ObscuredPrefs.SetInt($"LevelCoinAmount_{levelId}", amount);
        }

        [Fact]
        public void MenuButtonsSlideTheCameraToTheirWindow_TheSettingsPanelShowsOnlyOnSettings()
        {
            Boot();
            var windows = new List<ParallaxWindows>();
            Luca.WindowController.WindowChanged += windows.Add;
            var panel = Luca.SettingsController.GetComponent<SettingsPanelController>();
            var mountains = GameObject.Find("Mountains").transform;

            GameScenes.Click("SettingsButton");
            EngineLoop.Run(2.5f);
            Assert.Equal(new[] { ParallaxWindows.Settings }, windows);
            Assert.Equal(SlideX((int)ParallaxWindows.Settings), CameraX);
            // The mountains layer moves at half the camera's rate. For a settings slide it must
            // sit at minus half the gap between the first two slide positions.
            Assert.Equal(-0.5f * (SlideX(1) - SlideX(0)), mountains.localPosition.x, 3);
            // The settings panel's skeleton plays Loop only while its window is shown and Hidden
            // on any other window.
            Assert.Equal("Loop", Animation(panel));

            GameScenes.Click("SettingsBackButton");
            EngineLoop.Run(1.5f);
            Assert.Equal(ParallaxWindows.MainMenu, windows.Last());
            Assert.Equal(SlideX((int)ParallaxWindows.MainMenu), CameraX);
            Assert.Equal("Hidden", Animation(panel));

            GameScenes.Click("LevelSelectButton");
            EngineLoop.Run(1.5f);
            Assert.Equal(ParallaxWindows.LevelSelect, windows.Last());
            Assert.Equal(SlideX((int)ParallaxWindows.LevelSelect), CameraX);
            Assert.Equal("Hidden", Animation(panel));
        }

        [Fact]
        public void ASwipeMovesOneWindow_AShortOrUpwardSwipeNone()
        {
            Boot();
            // A 400-pixel leftward drag at constant height moves one window, from the main menu to
            // level select.
            Swipe(new Vector2(1200f, 500f), new Vector2(800f, 500f));
            Assert.Equal(SlideX((int)ParallaxWindows.LevelSelect), CameraX);

            // A 100-pixel drag is too short and a mostly vertical drag goes the wrong way, so
            // neither moves the camera.
            Swipe(new Vector2(800f, 500f), new Vector2(900f, 500f));
            Swipe(new Vector2(1000f, 200f), new Vector2(900f, 800f));
            Assert.Equal(SlideX((int)ParallaxWindows.LevelSelect), CameraX);

            Swipe(new Vector2(800f, 500f), new Vector2(1200f, 500f));
            Assert.Equal(SlideX((int)ParallaxWindows.MainMenu), CameraX);
        }

        [Fact]
        public void SettingsSlidersSaveTheVolumes_PlayingSourcesFollow_TheNextStartAppliesThem()
        {
            Boot();
            GameScenes.Click("SettingsButton");
            EngineLoop.Run(2f);
            var panel = Luca.SettingsController.GetComponent<SettingsPanelController>();
            var music = GameObject.Find("MainMenu").GetComponent<AudioSource>();
            var click = GameObject.Find("ButtonClick").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);

            panel.MusicSlider.value = 0.5f;
            // With the effect volume at 0 the back button's click sound must not play; at 0.3 on a
            // later visit it plays at that volume.
            panel.SoundSlider.value = 0f;
            Assert.Equal(0.5f, music.volume, 3);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("Music", 1f), 3);
            Assert.Equal(0f, PlayerPrefs.GetFloat("Effect", 1f), 3);
            GameScenes.Click("SettingsBackButton");
            Assert.False(click.isPlaying);
            EngineLoop.Run(2f);

            // Raised again on a later visit, the effects sound again.
            GameScenes.Click("SettingsButton");
            EngineLoop.Run(2f);
            panel.SoundSlider.value = 0.3f;
            GameScenes.Click("SettingsBackButton");
            Assert.True(click.isPlaying);
            Assert.Equal(0.3f, click.volume, 3);

            // Resets the engine but points it back at the same prefs folder and registers the
            // scenes again, so the second Boot reads the volumes saved above.
            EngineLoop.Reset();
            EngineLoop.PrefsFolder = PrefsFolder;
            GameScenes.Register();
            Boot();
            panel = Luca.SettingsController.GetComponent<SettingsPanelController>();
            Assert.Equal(0.5f, panel.MusicSlider.value, 3);
            Assert.Equal(0.3f, panel.SoundSlider.value, 3);
            Assert.Equal(0.5f, GameObject.Find("MainMenu").GetComponent<AudioSource>().volume, 3);
        }

        [Fact]
        public void ControlSchemeButtonsSaveTheScheme_AndSwitchTheTouchControls()
        {
            Boot();
            Assert.True(Game.AnalogControlsParent.activeSelf);
            Assert.False(Game.ArrowButtonsParent.activeSelf);
            GameScenes.Click("SettingsButton");
            EngineLoop.Run(1.5f);

            GameScenes.Click("ButtonScheme");
            // Choosing a scheme updates the user data and the saved int at once. It also swaps
            // which touch-control parent is active and marks the chosen button by activating its
            // first child.
            Assert.Equal(ControlScheme.Button, Luca.UserData.CurrentControlScheme);
            Assert.Equal((int)ControlScheme.Button, ObscuredPrefs.GetInt("ControlScheme", -1));
            Assert.True(Game.ArrowButtonsParent.activeSelf);
            Assert.False(Game.AnalogControlsParent.activeSelf);
            Assert.True(GameObject.Find("ButtonScheme").transform.GetChild(0).gameObject.activeSelf);
            Assert.False(GameObject.Find("AnalogScheme").transform.GetChild(0).gameObject.activeSelf);

            GameScenes.Click("AnalogScheme");
            Assert.Equal((int)ControlScheme.Analog, ObscuredPrefs.GetInt("ControlScheme", -1));
            Assert.True(Game.AnalogControlsParent.activeSelf);
            Assert.False(Game.ArrowButtonsParent.activeSelf);
            Assert.True(GameObject.Find("AnalogScheme").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void PinsOpenUpToTheLevelAfterTheFurthestFinished_APinLoadsItsLevel()
        {
            // Level 1 is the furthest finished, with 120 coins, and level 3 has 50 coins saved but
            // is not reached yet.
            SaveProgress(1, (1, 120), (3, 50));
            Boot();
            GameScenes.Click("LevelSelectButton");
            EngineLoop.Run(1.5f);
            Assert.True(Pin(1).ButtonLevelPin.enabled);
            Assert.Equal("120/150", Pin(1).CoinText.text);
            Assert.True(Pin(2).ButtonLevelPin.enabled);
            Assert.Equal("0/150", Pin(2).CoinText.text);
            // Pins open up to one past the furthest finished level, so pin 2 opens and pin 3 stays
            // locked. Pin 3 shows 0/150 despite its saved 50 coins, and its background is tinted
            // instead of white.
            Assert.False(Pin(3).ButtonLevelPin.enabled);
            Assert.Equal("0/150", Pin(3).CoinText.text);
            Assert.NotEqual(Color.white, Pin(3).LevelPinBackgroundImage.color);

            GameScenes.Click("LevelPinItem-2");
            Assert.True(EngineLoop.RunUntil(() => Game.CurrentLevelController && !LoadingController.Instance.IsActive, 20f));
            Assert.Equal(2, Game.CurrentLevelController.LevelId);
            Assert.False(Luca.MainMenuController.gameObject.activeSelf);
        }

        [Fact]
        public void TheEpisodeIndicatorSumsTheEpisodesFourLevels_TheRequireCoinPopupOpensOnlyWhileShort()
        {
            // Levels 1 to 4 hold 100 + 100 + 50 + 49 = 299 coins, one short of the first episode's
            // 300. Level 5 holds 150 toward the desert episode's 350.
            SaveProgress(8, (1, 100), (2, 100), (3, 50), (4, 49), (5, 150));
            Boot();
            var indicator = Luca.MainMenuController.EpisodeGoldIndicator;
            var popup = Luca.CommonUIController.PopupController.RequireCoinPopupController;
            GameScenes.Click("LevelSelectButton");
            EngineLoop.Run(1.5f);
            Assert.True(indicator.gameObject.activeSelf);
            Assert.Equal("299/300", indicator.CoinText.text);
            Assert.True(indicator.DisabledBackground.gameObject.activeSelf);

            // While the episode is short of coins the requirement button opens the popup with the
            // episode's required amount, 300 here.
            GameScenes.Click("RequirementButton");
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(string.Format(ScriptLocalization.Game_CoinAmount_Requirement, 300), popup.TextRequireCoinText.text);
            Assert.Equal("300", popup.TextRequireCoinAmountText.text);
            CloseBoard(popup.BoardController);
            EngineLoop.Run(1f);
            Assert.False(popup.gameObject.activeSelf);

            GameScenes.Click("EpisodeArrowButton");
            EngineLoop.Run(1.5f);
            Assert.Equal(EpisodeTypes.DesertEpisode, Luca.MainMenuController.CurrentEpisodeType);
            Assert.Equal("150/350", indicator.CoinText.text);
            GameScenes.Click("RequirementButton");
            Assert.Equal(string.Format(ScriptLocalization.Game_CoinAmount_Requirement, 350), popup.TextRequireCoinText.text);
            Assert.Equal("350", popup.TextRequireCoinAmountText.text);
            CloseBoard(popup.BoardController);
            EngineLoop.Run(1f);

            // Raising level 4 to 50 brings the first episode to 300/300. The swipe back to it
            // makes the indicator recount, and at the full amount the requirement button opens no
            // popup.
            Luca.UserData.SetLevelCoinAmount(4, 50);
            Swipe(new Vector2(800f, 500f), new Vector2(1200f, 500f));
            Assert.Equal("300/300", indicator.CoinText.text);
            Assert.False(indicator.DisabledBackground.gameObject.activeSelf);
            GameScenes.Click("RequirementButton");
            Assert.False(popup.gameObject.activeSelf);

            // Two leftward swipes move from the first episode past the desert one to the France
            // episode, where the indicator is hidden.
            Swipe(new Vector2(1200f, 500f), new Vector2(800f, 500f));
            Swipe(new Vector2(1200f, 500f), new Vector2(800f, 500f));
            Assert.Equal(EpisodeTypes.FranceEpisode, Luca.MainMenuController.CurrentEpisodeType);
            Assert.False(indicator.gameObject.activeSelf);
        }

        [Fact]
        public void ResetProgressWarnsOnTheFirstPress_DeletesTheProgressOnTheSecond()
        {
            SaveProgress(2, (1, 100));
            Boot();
            var popup = Luca.CommonUIController.PopupController.ResetProgressPopupController;
            GameScenes.Click("ResetProgressButton");
            EngineLoop.Run(1f);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(ScriptLocalization.Game_Reset_Progress, popup.TextWarning.text);

            // The first confirm only changes the warning to the extra check; the saved coins and
            // the open pins stay as they were.
            GameScenes.Click("ResetProgressConfirmButton");
            Assert.Equal(ScriptLocalization.Game_Reset_Progress_ExtraCheck, popup.TextWarning.text);
            Assert.Equal(100, ObscuredPrefs.GetInt("LevelCoinAmount_1", 0));
            Assert.True(Pin(3).ButtonLevelPin.enabled);

            // The second confirm deletes the saved coin and progress keys, and the pins refresh at
            // once to the empty state.
            GameScenes.Click("ResetProgressConfirmButton");
            Assert.False(ObscuredPrefs.HasKey("LevelCoinAmount_1"));
            Assert.False(ObscuredPrefs.HasKey("MaxAchievedLevelId"));
            Assert.Equal("0/150", Pin(1).CoinText.text);
            Assert.False(Pin(2).ButtonLevelPin.enabled);
            Assert.False(Pin(3).ButtonLevelPin.enabled);
            EngineLoop.Run(1f);
            Assert.False(popup.gameObject.activeSelf);

            // A locked pin takes no tap.
            GameScenes.Click("LevelPinItem-2");
            // With progress reset, pin 2 is locked, so the loading screen must stay inactive for
            // the whole five seconds.
            Assert.False(EngineLoop.RunUntil(() => LoadingController.Instance.IsActive, 5f));

            // The game's controls still follow the scheme buttons after the reset.
            GameScenes.Click("ButtonScheme");
            Assert.True(Game.ArrowButtonsParent.activeSelf);
            Assert.True(GameObject.Find("ButtonScheme").transform.GetChild(0).gameObject.activeSelf);

            // A reset keeps the chosen scheme.
            GameScenes.Click("ResetProgressButton");
            EngineLoop.Run(1f);
            // Confirming twice runs a full reset again, and the Button scheme chosen before it
            // must survive.
            GameScenes.Click("ResetProgressConfirmButton");
            GameScenes.Click("ResetProgressConfirmButton");
            Assert.Equal(ControlScheme.Button, Luca.UserData.CurrentControlScheme);
        }

        [Fact]
        public void InfoPopupOpens_OpensItsLinks_ClosesAfterTheExitAnimation_ReopensAsNew()
        {
            Boot();
            var popups = Luca.CommonUIController.PopupController;
            var info = popups.InfoPopupController;
            GameScenes.Click("InfoButton");
            Assert.True(info.gameObject.activeSelf);
            // The popup's skeleton starts on Entry and is on Loop after one second.
            Assert.Equal("Entry", Animation(info));
            EngineLoop.Run(1f);
            Assert.Equal("Loop", Animation(info));

            GameScenes.Click("GameWebsiteButton");
            Assert.Equal("https://www.game.example", EngineLoop.LastOpenedUrl);

            CloseBoard(info.BoardController);
            EngineLoop.Run(0.25f);
            // Closing plays Exit while the popup stays active; it is deactivated only once the
            // exit animation ends, within another half second.
            Assert.Equal("Exit", Animation(info));
            Assert.True(info.gameObject.activeSelf);
            EngineLoop.Run(0.5f);
            Assert.False(info.gameObject.activeSelf);

            GameScenes.Click("InfoButton");
            // Reopening must reactivate the inner container and start from Entry again, not carry
            // on from the closed state.
            Assert.True(info.Container.gameObject.activeSelf);
            Assert.Equal("Entry", Animation(info));
        }

        [Fact]
        public void FinishingTheLastLevelSavesIt_ShowsTheCongratulationPopupThatClosesAfterTheExitAnimation()
        {
            // Every level but the last is marked as finished, so the last level can be played and
            // finishing it completes the game.
            SaveProgress(GameScenes.LevelCount - 1);
            Boot();
            var finish = Luca.CommonUIController.PopupController.GameFinishPopupController;
            PlayLevel(GameScenes.LevelCount);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(GameScenes.DiePointX - 2.5f));
            Press("Jump");
            Assert.True(EngineLoop.RunUntil(() => finish.gameObject.activeSelf, 10f), "the congratulation popup never showed");
            EngineLoop.SetAxis("Move", 0f);
            Assert.True(finish.BoardController.gameObject.activeSelf);
            Assert.Equal(ScriptLocalization.Game_Congratulations, finish.TextFinishGameTitle.text);
            Assert.Equal(ScriptLocalization.Game_Finish_Desc, finish.TextFinishGameDesc.text);
            Assert.Equal(GameScenes.LevelCount, Luca.UserData.MaxAchievedLevelId);
            // Finishing saves the last level as the furthest reached and stores 7 coins for it.
            Assert.Equal(7, Luca.UserData.GetLevelCoinAmount(GameScenes.LevelCount));

            Assert.True(EngineLoop.RunUntil(() => Luca.MainMenuController.isActiveAndEnabled && !LoadingController.Instance.IsActive, 20f), "the main menu never came back");
            // The congratulation popup stays open through the return to the menu and closes only
            // after its exit animation, not on the close click itself.
            Assert.True(finish.gameObject.activeSelf);
            CloseBoard(finish.BoardController);
            Assert.True(finish.gameObject.activeSelf);
            EngineLoop.Run(1f);
            Assert.False(finish.gameObject.activeSelf);
        }

        [Fact]
        public void OpenPopUpScalesTheInformationIn_CloseScalesItOut_ASecondOpenClosesTheFirst()
        {
            Boot();
            var popups = Luca.CommonUIController.PopupController;
            var information = popups.InformationController.transform;
            var opened = 0;
            // The close button stays hidden while the information panel scales in. It appears, and
            // the callback runs once, only when the scale has reached one.
            popups.OpenPopUp(PopUpTypes.GeneralInfo, true, () => opened++);
            EngineLoop.Run(0.1f);
            Assert.True(information.gameObject.activeSelf);
            Assert.InRange(information.localScale.x, 0.01f, 0.99f);
            Assert.False(popups.CloseButton.gameObject.activeSelf);
            Assert.True(popups.BackgroundObjects.gameObject.activeSelf);
            EngineLoop.Run(0.6f);
            Assert.Equal(Vector3.one, information.localScale);
            Assert.True(popups.CloseButton.gameObject.activeSelf);
            Assert.Equal(1, opened);

            // A second open first scales the current panel out, below half size at 0.28 s, then
            // scales it in again. Its callback then adds 10, giving 11.
            popups.OpenPopUp(PopUpTypes.GeneralInfo, true, () => opened += 10);
            Assert.False(popups.CloseButton.gameObject.activeSelf);
            EngineLoop.Run(0.28f);
            Assert.True(information.localScale.x < 0.5f);
            EngineLoop.Run(1f);
            Assert.Equal(11, opened);
            Assert.Equal(Vector3.one, information.localScale);
            Assert.True(popups.CloseButton.gameObject.activeSelf);

            // Clicking close hides the close button at once. Half a second later the panel and the
            // background objects are both inactive.
            GameScenes.Click("PopupCloseButton");
            Assert.False(popups.CloseButton.gameObject.activeSelf);
            EngineLoop.Run(0.5f);
            Assert.False(information.gameObject.activeSelf);
            Assert.False(popups.BackgroundObjects.gameObject.activeSelf);
        }

        [Fact]
        public void EnteringALevelShowsAnUpperCasedTipOnTheLoadingScreen()
        {
            Boot();
            // Collects the sixteen tip translations upper-cased with the invariant culture, which
            // the loading hint must match exactly.
            var tips = Enumerable.Range(1, 16).Select(n => LocalizationManager.GetTranslation($"Game_Tip_{n}").ToUpperInvariant()).ToList();
            var loading = LoadingController.Instance;
            GameScenes.Click("LevelSelectButton");
            EngineLoop.Run(1f);
            GameScenes.Click("LevelPinItem-1");
            Assert.True(EngineLoop.RunUntil(() => loading.IsActive, 5f));
            Assert.True(loading.gameObject.activeSelf);
            Assert.True(loading.TextLoadingHint.gameObject.activeSelf);
            Assert.Contains(loading.TextLoadingHint.text, tips);

            // The hint is hidden again together with the loading screen once the level has loaded.
            Assert.True(EngineLoop.RunUntil(() => !loading.IsActive, 20f));
            Assert.False(loading.gameObject.activeSelf);
            Assert.False(loading.TextLoadingHint.gameObject.activeSelf);
        }
    }
}
