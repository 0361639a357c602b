using System;
using System.IO;
using Assets.Scripts;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Level;
using Assets.Scripts.Controllers.Loading;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Luca.Tests
{
    /// <summary>
    /// Each test starts the game afresh, as a new process would, on the host's own scenes, and fails if the game threw.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string PrefsFolder = Path.Combine(Path.GetTempPath(), "luca-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            EngineLoop.Reset();
            EngineLoop.PrefsFolder = PrefsFolder;
            GameScenes.Register();
        }

        public void Dispose() => Assert.Empty(EngineLoop.Exceptions);

        protected static Assets.Scripts.Luca Luca => Assets.Scripts.Luca.Instance;

        protected static GameController Game => Luca.GameController;

        protected static BaseCharacterBehaviour Character => Game.CurrentCharacterBehaviour;

        /// <summary>Loads the boot scene and runs until the main menu shows. Unless asked, the intro and the basic tutorial count as seen.</summary>
        protected static void Boot(bool firstSession = false, bool basicTutorialSeen = true)
        {
            if (!firstSession) ObscuredPrefs.SetBool("FirstSession", true);
            if (basicTutorialSeen) ObscuredPrefs.SetBool("BasicTutorial", true);
            SceneManager.LoadSceneAsync("Loader");
            Assert.True(EngineLoop.RunUntil(() => Assets.Scripts.Luca.Instance && Luca.WindowController.gameObject.activeSelf && !LoadingController.Instance.IsActive, 30f), "the main menu never showed");
        }

        /// <summary>Opens the pins up to the level after this one, as finishing it does.</summary>
        protected static void Unlock(int maxAchievedLevelId) => ObscuredPrefs.SetInt("MaxAchievedLevelId", maxAchievedLevelId);

        /// <summary>From the main menu, through the level-select page and the level's pin, until the game cycle runs.</summary>
        protected static void PlayLevel(int levelId)
        {
            GameScenes.Click("LevelSelectButton");
            EngineLoop.Run(1f);
            GameScenes.Click($"LevelPinItem-{levelId}");
            Assert.True(EngineLoop.RunUntil(() => GameController.CurrentGameState == GameStates.GameCycle && !LoadingController.Instance.IsActive, 20f), $"level {levelId} never started");
        }

        /// <summary>A button held for one frame, as a tap.</summary>
        protected static void Press(string button)
        {
            EngineLoop.SetButton(button, true);
            EngineLoop.Step();
            EngineLoop.SetButton(button, false);
            EngineLoop.Step();
        }

        /// <summary>A hot roof over x from..to: it heats the character standing on it every physics step.</summary>
        protected static HotSurface Hot(LevelController level, float fromX, float toX, float heat)
        {
            var hot = GameScenes.Trigger(level.gameObject, "HotRoof", new Vector2((fromX + toX) / 2f, 1f), new Vector2(toX - fromX, 2f)).AddComponent<HotSurface>();
            hot.Heat = heat;
            return hot;
        }

        /// <summary>Sets the character's heat every physics step while it stands on it, as the game's hot roofs do.</summary>
        protected class HotSurface : MonoBehaviour
        {
            public float Heat;
            private BaseCharacterBehaviour _character;

            private void OnTriggerEnter2D(Collider2D other)
            {
                var character = other.GetComponent<BaseCharacterBehaviour>();
                if (character) _character = character;
            }

            private void OnTriggerExit2D(Collider2D other)
            {
                if (other.GetComponent<BaseCharacterBehaviour>() == _character) _character = null;
            }

            private void FixedUpdate()
            {
                if (_character) _character.Hot = Heat;
            }
        }

        protected static bool RunTo(float x, float timeout = 15f) => EngineLoop.RunUntil(() => Character.transform.position.x >= x, timeout);
    }
}
