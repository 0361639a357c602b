/*
 * Drives the game as a player would, holding the Move axis, tapping buttons and clicking UI, then
 * checks checkpoints, coins, camera, hazards, pause, restart, ability locks and level parts
 * against the fixed layouts of the built levels. Each test gets a fresh engine from the GameTest
 * constructor, may write MaxAchievedLevelId with Unlock before Boot to open later pins, and enters
 * a level with PlayLevel. Some tests re-register Level1 with extra objects before Boot so the
 * level is built with them. Deaths from GameController.CharacterDeathCompleted go into a per-test
 * list, which DieAndRespawn waits on before waiting for the character to move again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Behaviours.Characters.Abilities.Action;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Level;
using Assets.Scripts.Controllers.Loading;
using Assets.Scripts.Models.Game.Collidable.Barrel;
using Assets.Scripts.Models.Game.Collidable.Obstacle.Box;
using Assets.Scripts.Models.Level.CheckPoint;
using Assets.Scripts.Models.Level.Coin;
using Assets.Scripts.Models.Level.LevelPart;
using Assets.Scripts.Models.Particle.ParticleItem;
using CodeStage.AntiCheat.ObscuredTypes;
using Controllers.PopupNotification;
using Example;
using LucaDll.Helpers.Enums;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Luca.Tests
{
    /// <summary>
    /// Positions asserted to one decimal, such as respawning at x 20 after checkpoint 2, come from
    /// the built levels, so a change to a level's layout means changing these numbers too.
    /// </summary>
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Holds every death kind reported since this test's constructor, in order, so a test can
        /// check that none or a given one happened.
        /// </summary>
        private readonly List<CharacterDeath> _deaths = new List<CharacterDeath>();

        /// <summary>
        /// Subscribing in the constructor, before Boot, means deaths from the very first frame of
        /// play are caught.
        /// </summary>
        public LevelTests() => GameController.CharacterDeathCompleted += (character, death) => _deaths.Add(death);

        /// <summary>Re-registers level 1 with extra objects added to the standard level.</summary>
        private static void Level1(Action<LevelController> extra) => EngineLoop.RegisterScene("Level1", () => extra(GameScenes.BuildLevel(1)));

        /// <summary>
        /// The trigger is 1 wide and 10 tall, centred at height 5, so it spans y 0 to 10 and a
        /// character walking along the floor at x passes through it.
        /// </summary>
        private static void CheckPoint(LevelController level, string name, int id, float x)
        {
            var checkpoint = GameScenes.Trigger(level.CheckPointController.gameObject, name, new Vector2(x, 5f), new Vector2(1f, 10f)).AddComponent<CheckPointItem>();
            checkpoint.CheckpointId = id;
            // The respawn point is a child so it moves with the checkpoint; 4.4 below the centre
            // puts it near the floor, at about y 0.6.
            checkpoint.RespawnPoint = GameScenes.Child(checkpoint.gameObject, "Respawn").transform;
            checkpoint.RespawnPoint.localPosition = new Vector3(0f, -4.4f, 0f);
        }

        /// <summary>
        /// Single throws when no coin, or more than one, has this id, so a test fails plainly if a
        /// level's coin numbering changes.
        /// </summary>
        private static CoinItem Coin(int id) => Game.CurrentLevelController.EnvironmentObjectsController.GetComponentsInChildren<CoinItem>().Single(c => c.CoinId == id);

        /// <summary>
        /// Read from the saved prefs rather than from the controller, so it shows what the game
        /// actually persisted.
        /// </summary>
        private static int LatestCheckpoint => ObscuredPrefs.GetInt("LatestCheckpoint");

        /// <summary>
        /// All three must hold: the loading screen gone, the character shown again, and its input
        /// accepted.
        /// </summary>
        private static bool Respawned() => !LoadingController.Instance.IsActive && Character.gameObject.activeSelf && Character.CanMove;

        /// <summary>
        /// Waits for this test's death of the given kind, then for the respawn; the die point
        /// reports CharacterDeath.None here.
        /// </summary>
        private void DieAndRespawn(CharacterDeath death)
        {
            Assert.True(EngineLoop.RunUntil(() => _deaths.Contains(death), 10f), $"no {death} death");
            // Releasing Move before the respawn keeps the character standing at the respawn point,
            // where callers then assert its x.
            EngineLoop.SetAxis("Move", 0f);
            Assert.True(EngineLoop.RunUntil(Respawned, 10f), "no respawn");
        }

        [Fact]
        public void LevelStartsAtCheckpointOneWithTheViewKeptBetweenTheCameraBounds()
        {
            // In level 2 the floor of the view rises to -2 at the start and falls to -10 past x 14, where the ceiling drops to 5.
            Unlock(1);
            Boot();
            PlayLevel(2);
            var camera = Game.GameCamera.transform;
            Assert.Equal(1, Game.CurrentLevelController.CheckPointController.GetAprropriateCheckpointItem().CheckpointId);
            Assert.Equal(0f, Character.transform.position.x, 3);
            // The camera leads the character by 2 along x: character at 0, camera at 2.
            Assert.Equal(2f, camera.position.x, 1);
            // Bottom edge of the view is centre y minus the orthographic half-height, which the
            // level holds at -2 here.
            Assert.Equal(-2f, camera.position.y - Game.GameCamera.orthographicSize, 3);

            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(20f));
            EngineLoop.SetAxis("Move", 0f);
            EngineLoop.Run(1f);
            // After a second at rest the camera has caught up and again sits 2 ahead of the
            // character.
            Assert.Equal(Character.transform.position.x + 2f, camera.position.x, 1);
            // Top edge is centre y plus the half-height, clamped to the lowered ceiling of 5 past
            // x 14.
            Assert.Equal(5f, camera.position.y + Game.GameCamera.orthographicSize, 3);
        }

        /// <summary>
        /// Coin and box states are restored to what they were when the latest checkpoint was
        /// reached, not to the level's start.
        /// </summary>
        [Fact]
        public void DiePointRespawnsAtTheLatestCheckpointWithCoinsAndBoxesAsThatCheckpointFoundThem()
        {
            Unlock(2);
            Boot();
            PlayLevel(3);
            var box = Object.FindObjectOfType<BaseBoxObstacleItem>().transform;
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(13f));
            // Five coins are picked up before x 13; coin 1 shows collected by its disabled
            // collider and its sprite faded to alpha 0.4.
            Assert.Equal("5/150", Game.CoinAmountText.text);
            Assert.False(Coin(1).GetComponent<Collider2D>().enabled);
            Assert.Equal(0.4f, Coin(1).SpriteRendererCoin.color.a, 3);

            // Past checkpoint 2 the character pushes level 3's box, standing at x 23, on toward the die point.
            Assert.True(RunTo(27f));
            // The Pushing status proves the character reached the box rather than passing it.
            Assert.Equal(CharacterStatus.Pushing, Character.CurrentStatus);
            Assert.True(box.position.x > 27.9f);
            Assert.Equal("7/150", Game.CoinAmountText.text);
            DieAndRespawn(CharacterDeath.None);

            // Respawn at x 20 is checkpoint 2; coins 6 and 7 taken after it come back, coin 5
            // taken before it stays gone.
            Assert.Equal(20f, Character.transform.position.x, 1);
            Assert.Equal("5/150", Game.CoinAmountText.text);
            Assert.True(Coin(6).IsActive && Coin(7).GetComponent<Collider2D>().enabled);
            Assert.Equal(1f, Coin(7).SpriteRendererCoin.color.a, 3);
            Assert.False(Coin(5).IsActive);
            // Exact equality: the box is put back at its starting place, not merely near it.
            Assert.Equal(new Vector3(23f, 0.5f, 0f), box.position);
        }

        /// <summary>
        /// The view settles only while the character is inside the zone, and the usual size returns
        /// once it has left.
        /// </summary>
        [Fact]
        public void ACameraZoneZoomsAndShiftsTheViewWhileTheCharacterStaysInIt()
        {
            // Level 3's zone spans x 8 to 12: zoom 8, the view 5 higher.
            Unlock(2);
            Boot();
            PlayLevel(3);
            var camera = Game.GameCamera;
            var size = camera.orthographicSize;

            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(9.5f));
            EngineLoop.SetAxis("Move", 0f);
            // Three seconds of standing still let the zoom and the vertical shift finish easing.
            EngineLoop.Run(3f);
            Assert.Equal(8f, camera.orthographicSize, 1);
            Assert.Equal(Character.transform.position.y + 5f, camera.transform.position.y, 1);

            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(14f));
            EngineLoop.SetAxis("Move", 0f);
            EngineLoop.Run(3f);
            Assert.Equal(size, camera.orthographicSize, 1);
        }

        /// <summary>
        /// Coin particles come from a pool, and are switched off rather than destroyed once their
        /// time is up.
        /// </summary>
        [Fact]
        public void ACollectedCoinShowsItsParticleUntilThePoolTakesItBack()
        {
            Boot();
            PlayLevel(1);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(4.5f));
            EngineLoop.SetAxis("Move", 0f);
            var particle = Game.ParticleSpawnController.CoinParticleSpawn.Container.GetComponentInChildren<CoinParticleItem>();
            // The coin at x 4 is taken before x 4.5, and its particle appears at the coin, not at
            // the character.
            Assert.Equal(4f, particle.transform.position.x, 1);
            EngineLoop.Run(3.1f);
            // Within 3.1 seconds the particle has played out and been deactivated back into the
            // pool's container.
            Assert.False(particle.gameObject.activeSelf);
        }

        /// <summary>
        /// Finishing level 1 saves progress and coins, starts level 2 at once, and a new session
        /// later shows the pins to match.
        /// </summary>
        [Fact]
        public void CheckpointIsSavedAndTheFinalOneFinishesTheLevelUnlockingTheNext()
        {
            Boot();
            PlayLevel(1);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(21f));
            Assert.Equal(2, LatestCheckpoint);
            Assert.Equal(3, Game.CurrentLevelController.CheckPointController.NextCheckpoint().CheckpointId);
            // Stopping 2.5 before the die point and jumping carries the character over it onto the
            // final checkpoint.
            Assert.True(RunTo(GameScenes.DiePointX - 2.5f));
            Press("Jump");
            Assert.True(EngineLoop.RunUntil(() => GameController.CurrentGameState != GameStates.GameCycle, 10f), "the final checkpoint did not finish the level");
            EngineLoop.SetAxis("Move", 0f);
            // Finishing level 1 raises the achieved id to 1 and stores its 7 coins.
            Assert.Equal(1, Luca.UserData.MaxAchievedLevelId);
            Assert.Equal(7, Luca.UserData.GetLevelCoinAmount(1));
            Assert.True(EngineLoop.RunUntil(() => GameController.CurrentGameState == GameStates.GameCycle && Game.CurrentLevelController && Game.CurrentLevelController.LevelId == 2, 20f), "level 2 never started");
            // Checked here, before the reset below begins a second session, since Dispose only
            // sees the list at the end.
            Assert.Empty(EngineLoop.Exceptions);

            // The same steps as the constructor, but with the same prefs folder, so the second
            // boot reads the first session's saves as a restarted game would.
            EngineLoop.Reset();
            EngineLoop.PrefsFolder = PrefsFolder;
            GameScenes.Register();
            Boot();
            // Achieved id 1 enables pin 2 only; pin 1 shows the stored coins out of 150.
            Assert.True(GameObject.Find("LevelPinItem-2").GetComponent<Button>().enabled);
            Assert.False(GameObject.Find("LevelPinItem-3").GetComponent<Button>().enabled);
            Assert.Equal("7/150", GameObject.Find("LevelPinItem-1").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        }

        /// <summary>
        /// The hot roof covers x 22 to 28 and sets heat 2 on each physics step while the character
        /// stands on it.
        /// </summary>
        [Fact]
        public void HeatKillsWhenHotnessIsFullAndRespawnsAtTheLatestCheckpoint()
        {
            Level1(level => Hot(level, 22f, 28f, 2f));
            Boot();
            PlayLevel(1);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(23f));
            EngineLoop.SetAxis("Move", 0f);
            // Heat first raises Hotness past 0.5 within a second without killing, and the death
            // comes only later, when it is full.
            Assert.True(EngineLoop.RunUntil(() => Character.Hotness > 0.5f, 1f), "the roof does not heat");
            Assert.Empty(_deaths);
            DieAndRespawn(CharacterDeath.Heat);
            // Respawn is at checkpoint 2, x 20, with Hotness back at zero.
            Assert.Equal(20f, Character.transform.position.x, 1);
            Assert.Equal(0f, Character.Hotness);
        }

        /// <summary>
        /// Barrels leave x 14 and roll left toward the character walking right from x 0.
        /// </summary>
        [Fact]
        public void BarrelRollingIntoTheCharacterKillsItAndItRespawnsAtTheLatestCheckpoint()
        {
            // Level 5's barrels leave x 14 every half second.
            var diedAt = float.NaN;
            // Records where the character stood when the death started, before the respawn moves
            // it.
            GameController.CharacterDeathStarted += (character, death) => diedAt = character.transform.position.x;
            Unlock(4);
            Boot();
            PlayLevel(5);
            var spawn = GameObject.Find("BarrelSpawn").transform;
            int Barrels() => spawn.GetComponentsInChildren<Barrel>().Length;
            var count = Barrels();
            Assert.True(EngineLoop.RunUntil(() => Barrels() > count, 1f));
            count = Barrels();
            var spawnedAt = Time.time;
            Assert.True(EngineLoop.RunUntil(() => Barrels() > count, 1f));
            // The gap between two spawns is measured in game time and must be half a second, to
            // one decimal.
            Assert.Equal(0.5f, Time.time - spawnedAt, 1);
            EngineLoop.SetAxis("Move", 1f);
            DieAndRespawn(CharacterDeath.Barrel);
            // A death between x 2 and 13 means a rolling barrel met the character on its way, not
            // at the spawn.
            Assert.InRange(diedAt, 2f, 13f);
            // No later checkpoint was reached, so the respawn is at checkpoint 1, x 0.
            Assert.Equal(0f, Character.transform.position.x, 1);
        }

        /// <summary>
        /// Move is held at 1 throughout, so any change in x while paused would show time still
        /// running.
        /// </summary>
        [Fact]
        public void PauseStopsTimeUnderThePauseBoardAndContinueResumes()
        {
            Boot();
            PlayLevel(1);
            var pause = Luca.CommonUIController.PauseController.gameObject;
            EngineLoop.SetAxis("Move", 1f);
            EngineLoop.Run(0.2f);
            GameScenes.Click("PauseButton");
            // One second lets the pause board open before the position is recorded and compared a
            // second later.
            EngineLoop.Run(1f);
            var x = Character.transform.position.x;
            EngineLoop.Run(1f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(pause.activeSelf);
            Assert.False(Game.ButtonPause.gameObject.activeSelf);
            Assert.Equal(x, Character.transform.position.x);

            GameScenes.Click("ContinueButton");
            Assert.True(EngineLoop.RunUntil(() => !pause.activeSelf, 2f), "the pause board stays");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Game.ButtonPause.gameObject.activeSelf);
            EngineLoop.Run(0.5f);
            // Half a second of running after Continue covers more than 2 units, so movement really
            // resumed.
            Assert.True(Character.transform.position.x > x + 2f);
        }

        /// <summary>
        /// Restart unloads and reloads the same level; leaving to the main menu unloads it without
        /// a load.
        /// </summary>
        [Fact]
        public void RestartReloadsTheLevelFromCheckpointOne_MainMenuUnloadsIt()
        {
            var loads = new List<int>();
            var unloads = new List<int>();
            GameController.LevelLoaded += loads.Add;
            GameController.LevelUnloaded += unloads.Add;
            Boot();
            PlayLevel(1);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(21f));
            EngineLoop.SetAxis("Move", 0f);
            GameScenes.Click("PauseButton");
            EngineLoop.Run(1f);
            GameScenes.Click("RestartButton");
            // Two loads are the first entry and the restart.
            Assert.True(EngineLoop.RunUntil(() => loads.Count == 2 && GameController.CurrentGameState == GameStates.GameCycle && !LoadingController.Instance.IsActive, 20f), "the level did not reload");
            // Restart unloaded level 1 once; progress returns to checkpoint 1, x 0, with no coins.
            Assert.Equal(new[] { 1 }, unloads);
            Assert.Equal(0f, Character.transform.position.x, 1);
            Assert.Equal(1, LatestCheckpoint);
            Assert.Equal("0/150", Game.CoinAmountText.text);

            GameScenes.Click("PauseButton");
            EngineLoop.Run(1f);
            GameScenes.Click("PauseMainMenuButton");
            Assert.True(EngineLoop.RunUntil(() => Luca.MainMenuController.isActiveAndEnabled && !LoadingController.Instance.IsActive, 20f), "the main menu never showed");
            // The second unload of level 1 comes from leaving to the main menu, which also removes
            // its scene object and clears the current level controller.
            Assert.Equal(new[] { 1, 1 }, unloads);
            Assert.Null(GameObject.Find("Level1"));
            Assert.True(Game.CurrentLevelController == null);
            Assert.False(Luca.WindowController.GameWindow.activeSelf);
        }

        /// <summary>
        /// Reaching checkpoint 2, which locks nothing, re-enables both abilities and shows the
        /// popup.
        /// </summary>
        [Fact]
        public void ReachingACheckpointWithoutTheLockOfTheLastOneNotifiesTheUnlock()
        {
            // Level 2's first checkpoint locks the double jump and the wall jump; the second locks nothing.
            Unlock(1);
            Boot();
            PlayLevel(2);
            var notification = Luca.GetComponentInChildren<PopupNotificationController>(true).gameObject;
            Assert.False(Character.GetComponent<WallJumpAbility>().enabled);
            Assert.False(notification.activeSelf);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(21f));
            Assert.True(Character.GetComponent<WallJumpAbility>().enabled);
            Assert.True(Character.GetComponent<JumpAbility>().CanDoubleJump);
            Assert.True(notification.activeSelf);
            // Only the wall jump is named in the popup text, although the double jump comes back
            // too.
            Assert.Equal("WallJump Unlocked!", notification.GetComponentInChildren<Text>().text);
        }

        /// <summary>
        /// Neither the repeated id 2 at x 25 nor the lower id 1 at x 27 replaces the saved
        /// checkpoint.
        /// </summary>
        [Fact]
        public void CheckpointIdsOnlyMoveForward()
        {
            // Past checkpoint 2 stand a second checkpoint 2 and a checkpoint 1; both must be ignored.
            Level1(level =>
            {
                CheckPoint(level, "CheckPoint2Again", 2, 25f);
                CheckPoint(level, "CheckPoint1Again", 1, 27f);
            });
            Boot();
            PlayLevel(1);
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(28f));
            Assert.Equal(2, LatestCheckpoint);
            DieAndRespawn(CharacterDeath.None);
            // The respawn is still at checkpoint 2, x 20, with the 5 coins held there.
            Assert.Equal(20f, Character.transform.position.x, 1);
            Assert.Equal("5/150", Game.CoinAmountText.text);
        }

        /// <summary>
        /// Level 2's first checkpoint locks the double jump and the wall jump, while other
        /// abilities stay on.
        /// </summary>
        [Fact]
        public void CheckpointLockBitsLockTheirAbilities_DoubleJumpOnlyLosesTheSecondJump()
        {
            Unlock(1);
            Boot();
            PlayLevel(2);
            var jump = Character.GetComponent<JumpAbility>();
            Assert.True(jump.enabled);
            // The jump ability stays enabled for the ground jump; only its double jump is refused.
            Assert.False(jump.CanDoubleJump);
            Assert.False(Character.GetComponent<WallJumpAbility>().enabled);
            Assert.True(Character.GetComponent<SuperSpeedAbility>().enabled);
            Assert.True(Character.GetComponent<StickToWallAbility>().enabled);

            Press("Jump");
            Assert.True(Character.GetVerticalVelocity() > 0f);
            Assert.True(EngineLoop.RunUntil(() => Character.GetVerticalVelocity() < 0f, 2f));
            // A second tap while falling would start a double jump if it were allowed; the
            // character still falls.
            Press("Jump");
            Assert.True(Character.GetVerticalVelocity() < 0f);
        }

        /// <summary>
        /// Parts span -4 to 2, 2 to 8, 8 to 14 and 14 to 20, and each part's particles are on only
        /// when it or a neighbour holds the character.
        /// </summary>
        [Fact]
        public void EnteringALevelPartKeepsItAndItsNeighboursContentsOn()
        {
            // Level 3's four parts are 6 wide, from x -4 to 20.
            Unlock(2);
            Boot();
            PlayLevel(3);
            var parts = Game.CurrentLevelController.LevelPartController.GetComponentsInChildren<LevelPartItem>().OrderBy(p => p.LevelPartId).ToArray();
            bool[] On() => parts.Select(p => p.TransformParticles.gameObject.activeSelf).ToArray();
            // At x 0 the character is in part 0, so parts 0 and 1 are on.
            Assert.Equal(new[] { true, true, false, false }, On());
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(9f));
            // At x 9 it is in part 2, so parts 1 to 3 are on and part 0 is off.
            Assert.Equal(new[] { false, true, true, true }, On());
            Assert.True(RunTo(15f));
            // At x 15 it is in part 3, the last, so only parts 2 and 3 are on.
            Assert.Equal(new[] { false, false, true, true }, On());
        }
    }
}
