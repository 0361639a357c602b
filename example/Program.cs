// The host program: registers the scenes, loads "Loader" as Unity loads the first scene of the build, and runs the frames
// with scripted input (a player's touches), printing what happens.
using System;
using System.IO;
using Assets.Raldadex.CreaVideo;
using Assets.Scripts;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Loading;
using Rewired.ComponentControls;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Stamps each message with unscaled engine time, so the clock keeps counting even if the
        /// time scale changes; width 6 with F2 gives, for example, "[  3.50s]".
        /// </summary>
        private static void Say(string message) => Console.WriteLine($"[{Time.unscaledTime,6:F2}s] {message}");

        /// <summary>
        /// Returns 0 only when every wait succeeds within its limit and EngineLoop recorded no
        /// exception. Any missed step returns 1 through Fail at once, and the later steps are
        /// skipped.
        /// </summary>
        public static int Main(string[] args)
        {
            // An optional first argument sets the folder where the prefs are read and written.
            if (args.Length > 0) EngineLoop.PrefsFolder = args[0];
            Say($"Saved prefs: {Path.Combine(EngineLoop.PrefsFolder, "PlayerPrefs.txt")}");

            GameScenes.Register();
            // The handlers are attached before the first scene load, so events raised while
            // loading are logged too.
            CreaVideoPlayer.VideoPlayerStarted += () => Say("Intro video playing");
            CreaVideoPlayer.VideoPlayerLoopPointReached += stopped => Say("Video over");
            GameController.LevelLoaded += id => Say($"Level {id} loaded");
            GameController.LevelUnloaded += id => Say($"Level {id} unloaded");
            GameController.CharacterDeathCompleted += (character, death) => Say($"Luca died ({death})");

            SceneManager.LoadSceneAsync("Loader");
            // Waits up to 30 seconds until the Luca singleton exists, its window controller's
            // object is active and the loading screen is gone.
            if (!EngineLoop.RunUntil(() => Luca.Instance && Luca.Instance.WindowController.gameObject.activeSelf && !LoadingController.Instance.IsActive, 30f)) return Fail("the main menu never showed");
            var luca = Luca.Instance;
            Say($"Main menu shown, menu music playing: {AudioPlaying("MainMenu")}");
            // This is subscribed only after the menu is up, so windows opened during loading are
            // not logged.
            luca.WindowController.WindowChanged += window => Say($"Window shown: {window}");

            // Clicks the button by object name, then gives the page two seconds to change.
            GameScenes.Click("LevelSelectButton");
            EngineLoop.Run(2f);
            Say($"Episode page: {luca.MainMenuController.CurrentEpisodeType}");

            GameScenes.Click("LevelPinItem-1");
            if (!EngineLoop.RunUntil(() => GameController.CurrentGameState == GameStates.GameCycle && !LoadingController.Instance.IsActive, 20f)) return Fail("level 1 never started");
            var game = luca.GameController;
            Say($"Playing level {game.CurrentLevelController.LevelId}, coins {game.CoinAmountText.text}");

            // The first-run tutorial asks for a thumb on the stick, a push right, a push left, then a jump.
            EngineLoop.SetJoystickPointer(game.Joystick.GetComponent<TouchJoystick>(), true);
            // Each push is held for 0.4 seconds and released to zero before the next one, so right
            // and left arrive as separate moves.
            Hold("Move", 1f, 0.4f);
            Hold("Move", -1f, 0.4f);
            Press("Jump");
            EngineLoop.Run(1f);

            Say("Running right");
            // Move stays at 1 until it is set back, so the character keeps running through the
            // following steps.
            EngineLoop.SetAxis("Move", 1f);
            // RunTo gives up after 15 seconds without failing the run, and the steps after it go
            // on from wherever the character is.
            RunTo(14f);
            Say($"Coins {game.CoinAmountText.text}");
            // Two presses a quarter second apart. The first leaves the ground; the second comes in
            // the air, where JumpAbility jumps again while jumps remain.
            Press("Jump");
            EngineLoop.Run(0.25f);
            Say($"Jumped, height {Character().transform.position.y:F2}");
            Press("Jump");
            EngineLoop.Run(0.25f);
            Say($"Double jumped, height {Character().transform.position.y:F2}");
            if (!EngineLoop.RunUntil(() => game.CurrentLevelController.CheckPointController.GetAprropriateCheckpointItem().CheckpointId == 2, 5f)) return Fail("checkpoint 2 was never reached");
            Say($"Checkpoint 2 reached at x {Character().transform.position.x:F1}, coins {game.CoinAmountText.text}");

            // Three signs count as a death: the character object is inactive, its status is Dead,
            // or the loading screen is showing.
            if (!EngineLoop.RunUntil(() => !Character().gameObject.activeSelf || Character().CurrentStatus == CharacterStatus.Dead || LoadingController.Instance.IsActive, 5f)) return Fail("the die point did not kill");
            // Releasing the stick first keeps the respawned character from running off at once.
            EngineLoop.SetAxis("Move", 0f);
            EngineLoop.RunUntil(() => !LoadingController.Instance.IsActive && Character().CanMove, 5f);
            Say($"Respawned at x {Character().transform.position.x:F1}, coins {game.CoinAmountText.text}");

            EngineLoop.SetAxis("Move", 1f);
            // Stops 2.5 units short of the die point and jumps there; with DiePointX at 20, the
            // jump starts at x 17.5.
            RunTo(GameScenes.DiePointX - 2.5f);
            Press("Jump");
            Say("Jumped over the die point");
            // Leaving GameCycle is taken as the level ending at the final checkpoint.
            if (!EngineLoop.RunUntil(() => GameController.CurrentGameState != GameStates.GameCycle, 10f)) return Fail("the final checkpoint did not finish the level");
            EngineLoop.SetAxis("Move", 0f);
            Say($"Final checkpoint reached with {game.CoinAmountText.text} coins");

            // The middle check needs a live level controller before its LevelId is read between
            // levels.
            if (!EngineLoop.RunUntil(() => GameController.CurrentGameState == GameStates.GameCycle && game.CurrentLevelController && game.CurrentLevelController.LevelId == 2, 20f)) return Fail("level 2 never started");
            Say($"Level 2 running; saved coins of level 1: {luca.UserData.GetLevelCoinAmount(1)}, furthest level finished: {luca.UserData.MaxAchievedLevelId}");
            // Exceptions collected at any point in the run turn an otherwise passing run into exit
            // code 1.
            return EngineLoop.Exceptions.Count == 0 ? 0 : Fail($"{EngineLoop.Exceptions.Count} exceptions were thrown");
        }

        /// <summary>
        /// Looked up on every call rather than cached, so it follows whichever character behaviour
        /// the game controller holds at that moment.
        /// </summary>
        private static BaseCharacterBehaviour Character() => Luca.Instance.GameController.CurrentCharacterBehaviour;

        /// <summary>
        /// GameObject.Find sees only active objects, and a missing object or AudioSource ends in an
        /// exception.
        /// </summary>
        private static bool AudioPlaying(string sourceName) => GameObject.Find(sourceName).GetComponent<AudioSource>().isPlaying;

        private static void Hold(string action, float value, float seconds)
        {
            EngineLoop.SetAxis(action, value);
            EngineLoop.Run(seconds);
            EngineLoop.SetAxis(action, 0f);
        }

        /// <summary>
        /// Down for one frame, then up for one frame, so GetButtonDown reports a single press.
        /// </summary>
        private static void Press(string button)
        {
            EngineLoop.SetButton(button, true);
            EngineLoop.Step();
            EngineLoop.SetButton(button, false);
            EngineLoop.Step();
        }

        private static void RunTo(float x) => EngineLoop.RunUntil(() => Character().transform.position.x >= x, 15f);

        /// <summary>
        /// Logs the reason and gives exit code 1, which Main returns as it is.
        /// </summary>
        private static int Fail(string reason)
        {
            Say($"FAILED: {reason}");
            return 1;
        }
    }
}
