/*
 * Drives the character through levels of the running game to check its movement, abilities,
 * statuses, tutorials and tint. Each test boots the game and plays a level. It then feeds input
 * through EngineLoop axes and buttons while running single steps, set seconds or until a condition
 * holds, and reads the character, the camera and the game UI. A set axis or button stays as set
 * until it is changed, so tests put Move back to 0 wherever later checks need the character still.
 * Boot, PlayLevel, Press, Unlock, Character and Game come from the GameTest base.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Behaviours.Characters.Abilities.Views;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.UI.Common.Board;
using Assets.Scripts.Controllers.UI.Tutorial;
using Assets.Scripts.Helpers.ChainableEventSystem;
using Assets.Scripts.Models.Level.Ghost;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using I2.Loc;
using LucaDll.Helpers.Enums;
using Rewired.ComponentControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Luca.Tests
{
    public class CharacterTests : GameTest
    {
        /// <summary>Level 6, whose climbing wall the character meets at x 4 running right.</summary>
        private static void PlayClimbWallLevel()
        {
            Unlock(5);
            Boot();
            PlayLevel(6);
        }

        /// <summary>
        /// The axis is left at the held value on return; callers that need the input off set it
        /// back themselves.
        /// </summary>
        private static void Hold(string action, float value, float seconds)
        {
            EngineLoop.SetAxis(action, value);
            EngineLoop.Run(seconds);
        }

        /// <summary>
        /// Runs single engine steps; the velocity rules below count their changes per step.
        /// </summary>
        private static void Steps(int frames)
        {
            for (int i = 0; i < frames; i++) EngineLoop.Step();
        }

        /// <summary>Runs right into the wall and jumps: the character sticks to it.</summary>
        private static void JumpOntoWall()
        {
            EngineLoop.SetAxis("Move", 1f);
            // Waits until the character both touches the wall and stands on the ground, so the
            // jump starts from the foot of the wall.
            Assert.True(EngineLoop.RunUntil(() => Character.CollidableCharacter.IsOnWall && Character.CollidableCharacter.IsOnGround, 5f));
            Press("Jump");
            Assert.True(EngineLoop.RunUntil(() => Character.CurrentStatus == CharacterStatus.Stick, 1f));
        }

        /// <summary>
        /// Searches inactive children too (the true argument), takes the first Graphic found and
        /// reports whether it actually shows in the hierarchy.
        /// </summary>
        private static bool SuperSpeedButtonShown => Game.ButtonSuperSpeed.GetComponentInChildren<Graphic>(true).gameObject.activeInHierarchy;

        [Fact]
        public void RunJumpAndDoubleJump_CurrentJumpCountJumpsInAll()
        {
            Boot();
            PlayLevel(1);
            // Level 1 gives two jumps: the ground jump and one double jump.
            Assert.Equal(2, Character.CurrentJumpCount);

            EngineLoop.SetAxis("Move", 1f);
            Assert.True(RunTo(3f, 2f));
            Assert.Equal(CharacterStatus.Move, Character.CurrentStatus);
            // 8 is the top run speed, the same cap the velocity-rule test reaches.
            Assert.Equal(8f, Character.GetHorizontalVelocityFromRigidbody(), 0.001f);

            Press("Jump");
            EngineLoop.Run(0.25f);
            Assert.Equal(CharacterStatus.Jump, Character.CurrentStatus);
            var firstHeight = Character.transform.position.y;
            Assert.True(firstHeight > 1.5f);
            Press("Jump");
            EngineLoop.Run(0.25f);
            Assert.True(Character.transform.position.y > firstHeight + 1f, "the double jump did not lift the character again");

            // Waits for a fall faster than 1 so the third press is judged while descending; the
            // velocity is read straight after Press, so the press has already been handled by
            // then.
            EngineLoop.RunUntil(() => Character.GetVerticalVelocity() < -1f, 1f);
            Press("Jump");
            Assert.True(Character.GetVerticalVelocity() < -1f, "a third jump in the air went off");
            Assert.True(EngineLoop.RunUntil(() => Character.CollidableCharacter.IsOnGround, 3f));
            // Landing restores the jump count, so the same press now sends the character up faster
            // than 5.
            Press("Jump");
            Assert.True(Character.GetVerticalVelocity() > 5f, "landing did not give the jumps back");
        }

        [Fact]
        public void WallStickAndWallJump()
        {
            PlayClimbWallLevel();

            JumpOntoWall();
            // After sticking, the character starts sliding down the wall within two seconds; its x
            // is kept to measure the push-off.
            Assert.True(EngineLoop.RunUntil(() => Character.CurrentStatus == CharacterStatus.Slide, 2f));
            var x = Character.transform.position.x;

            Press("Jump");
            // The wall jump turns the character away from the wall it was facing on its right.
            Assert.Equal(HorizontalRotation.Left, Character.CurrentHorizontalRotation);
            Assert.True(Character.GetVerticalVelocity() > 6f, "the wall jump did not lift the character");
            EngineLoop.Run(0.3f);
            Assert.True(Character.transform.position.x < x - 1.5f, "the wall jump did not push the character off the wall");
            Assert.Equal(CharacterStatus.Jump, Character.CurrentStatus);
        }

        [Fact]
        public void SuperSpeedChargesStandingAndDashesTheFacingWay_ItsButtonShowsWhileItCanBePerformed()
        {
            Boot();
            PlayLevel(1);
            EngineLoop.Run(0.5f);
            Assert.True(SuperSpeedButtonShown);

            // The button is held for one step before any move input, so the charge starts while
            // standing; the second of left input that follows only turns the character and keeps
            // its speed at 0.
            EngineLoop.SetButton("SuperSpeed", true);
            EngineLoop.Step();
            Hold("Move", -1f, 1f);
            var fill = Character.GetComponentInChildren<SuperSpeedIndicator>().Fill;
            Assert.True(fill.color.a > 0.5f, "the indicator did not show while charging");
            Assert.Equal(CharacterStatus.Charge, Character.CurrentStatus);
            Assert.Equal(0f, Character.GetHorizontalVelocity());
            Assert.Equal(HorizontalRotation.Left, Character.CurrentHorizontalRotation);

            EngineLoop.SetButton("SuperSpeed", false);
            EngineLoop.SetAxis("Move", 0f);
            EngineLoop.Step();
            // Releasing fires the dash the way the character faces: left, at about 15 (between -16
            // and -14.5).
            Assert.InRange(Character.GetHorizontalVelocity(), -16f, -14.5f);
            EngineLoop.Run(0.3f);
            Assert.True(Character.transform.position.x < -2f);
            // The button hides while the character dashes and comes back once it stands again,
            // with the indicator faded to 0.
            Assert.False(SuperSpeedButtonShown);

            EngineLoop.Run(1f);
            Assert.Equal(CharacterStatus.Stand, Character.CurrentStatus);
            Assert.True(SuperSpeedButtonShown, "the super speed button did not come back once the character stood still");
            Assert.Equal(0f, fill.color.a, 2);

            // A press inside the 0.2 s cooldown after a dash starts neither a charge nor its sound.
            var chargeVoice = AudioController.Instance.EffectAudioSources[EffectAudioSourceTypes.GeneralLuca2];
            Press("SuperSpeed");
            Assert.False(chargeVoice.isPlaying);
            EngineLoop.SetButton("SuperSpeed", true);
            EngineLoop.Step();
            Assert.False(chargeVoice.isPlaying, "the charge sound played with no charge");
        }

        [Fact]
        public void LookAroundStopsTheRunAndShowsTheStickWithBothAxes()
        {
            Boot();
            // The button scheme shows the arrow buttons, so the switch to the analog stick while
            // looking can be seen.
            GameScenes.Click("ButtonScheme");
            PlayLevel(1);
            var joystick = Game.Joystick.GetComponent<TouchJoystick>();
            Assert.True(Game.ArrowButtonsParent.activeSelf);
            Assert.False(Game.AnalogControlsParent.activeSelf);

            Hold("Move", 1f, 0.5f);
            // Move is still 1 from the hold above, so pressing LookAround stops a running
            // character.
            EngineLoop.SetButton("LookAround", true);
            EngineLoop.Run(0.5f);
            Assert.Equal(CharacterStatus.Look, Character.CurrentStatus);
            Assert.Equal(0f, Character.GetHorizontalVelocity());
            Assert.True(Game.AnalogControlsParent.activeSelf);
            Assert.False(Game.ArrowButtonsParent.activeSelf);
            Assert.Equal(TouchJoystick.AxisDirection.Both, joystick.axesToUse);

            // The stick's two axes move the view away from the character, up to the look distance; letting go brings it back.
            var camera = Game.GameCamera.transform;
            // Move stays at 1 during this hold, so both axes are pushed fully: the view settles 3
            // to the right of and 3 above the character.
            Hold("MoveVertical", 1f, 2f);
            Assert.Equal(Character.transform.position.x + 3f, camera.position.x, 0.05f);
            Assert.Equal(Character.transform.position.y + 3f, camera.position.y, 0.05f);
            EngineLoop.SetAxis("MoveVertical", 0f);

            EngineLoop.SetButton("LookAround", false);
            // Released with Move still at 1, the character runs again and the arrow buttons
            // replace the stick.
            EngineLoop.Run(0.5f);
            Assert.Equal(CharacterStatus.Move, Character.CurrentStatus);
            Assert.True(Game.ArrowButtonsParent.activeSelf);
            Assert.False(Game.AnalogControlsParent.activeSelf);
            Assert.Equal(TouchJoystick.AxisDirection.Horizontal, joystick.axesToUse);
            EngineLoop.Run(1f);
            // Once looking ends, the camera comes back to rest 1 above the character.
            Assert.Equal(Character.transform.position.y + 1f, camera.position.y, 0.05f);
        }

        [Fact]
        public void BasicTutorialOnTheAnalogSchemeWaitsForThumbPushesAndJump_ThenIsSavedAndNotShownAgain()
        {
            // Starts a fresh engine each time but keeps the same prefs folder, so the saved
            // tutorial flag carries from one start to the next. The tutorial is looked up 1.6 s
            // into the level, inactive objects included.
            BasicTutorialController Start(string schemeButton)
            {
                EngineLoop.Reset();
                EngineLoop.PrefsFolder = PrefsFolder;
                GameScenes.Register();
                Boot(basicTutorialSeen: false);
                GameScenes.Click(schemeButton);
                PlayLevel(1);
                EngineLoop.Run(1.6f);
                return Luca.GetComponentInChildren<BasicTutorialController>(true);
            }

            // On the button scheme the tutorial never opens and the pause button stays shown.
            Assert.False(Start("ButtonScheme").gameObject.activeSelf);
            Assert.True(Game.ButtonPause.gameObject.activeSelf);

            var tutorial = Start("AnalogScheme");
            Assert.True(tutorial.TextTutorialLeft.gameObject.activeInHierarchy);
            Assert.Equal(ScriptLocalization.Game_Tutorial_LeftThumb, tutorial.TextTutorialLeft.text);
            Assert.False(Game.ButtonPause.gameObject.activeSelf);

            // Pushing the Move axis alone does not advance the tutorial; only touching the stick
            // itself changes the left hint.
            Hold("Move", 1f, 0.3f);
            EngineLoop.SetAxis("Move", 0f);
            Assert.Equal(ScriptLocalization.Game_Tutorial_LeftThumb, tutorial.TextTutorialLeft.text);
            EngineLoop.SetJoystickPointer(Game.Joystick.GetComponent<TouchJoystick>(), true);
            EngineLoop.Run(0.2f);
            Assert.Equal(ScriptLocalization.Game_Tutorial_LeftTumb_Slide, tutorial.TextTutorialLeft.text);
            // After one left and one right push the right-thumb hint is still hidden; a further
            // left push brings it, and nothing is saved yet.
            Hold("Move", -1f, 0.4f);
            Hold("Move", 1f, 0.4f);
            Assert.False(tutorial.TextTutorialRight.gameObject.activeSelf);
            Hold("Move", -1f, 0.5f);
            EngineLoop.SetAxis("Move", 0f);
            Assert.True(tutorial.TextTutorialRight.gameObject.activeInHierarchy);
            Assert.Equal(ScriptLocalization.Game_Tutorial_RightTumb_Slide, tutorial.TextTutorialRight.text);
            Assert.False(ObscuredPrefs.GetBool("BasicTutorial"));

            // The jump ends the tutorial, brings the pause button back and saves BasicTutorial as
            // true.
            Press("Jump");
            EngineLoop.Run(0.2f);
            Assert.False(tutorial.gameObject.activeSelf);
            Assert.True(Game.ButtonPause.gameObject.activeSelf);
            Assert.True(ObscuredPrefs.GetBool("BasicTutorial"));

            // With the flag saved, a new start on the analog scheme skips the tutorial.
            Assert.False(Start("AnalogScheme").gameObject.activeSelf);
            Assert.True(Game.ButtonPause.gameObject.activeSelf);
        }

        [Fact]
        public void UpgradeCoinShowsTheSkillTutorialAfterTwoSeconds_ClosingItBringsTheGameUIBack()
        {
            // Level 2's upgrade coin, for the wall jump, stands at x 23, past the checkpoint that frees the wall jump.
            Unlock(1);
            Boot();
            PlayLevel(2);
            var skill = Game.SkillTutorialController;

            EngineLoop.SetAxis("Move", 1f);
            // Running right reaches the coin within 5 s; the pickup hides the pause button and, as
            // checked next, the touch controls.
            Assert.True(EngineLoop.RunUntil(() => !Game.ButtonPause.gameObject.activeSelf, 5f), "picking the upgrade coin did not hide the game UI");
            EngineLoop.SetAxis("Move", 0f);
            Assert.False(Game.TransformMobileTouchControllers.gameObject.activeSelf);
            // The board is still hidden 1.8 s after the pickup and shown by 2.1 s, bracketing the
            // two-second wait.
            EngineLoop.Run(1.8f);
            Assert.False(skill.gameObject.activeSelf);
            EngineLoop.Run(0.3f);
            Assert.True(skill.gameObject.activeSelf);
            Assert.Equal(ScriptLocalization.Game_Tutorial_WallJump, skill.TextTutorialTitle.text);
            Assert.Equal(ScriptLocalization.Game_BouncyBoy, skill.TextTutorialSubtitle.text);
            Assert.Equal(ScriptLocalization.Game_Tutorial_WallJump_Desc, skill.TextTutorialDesc.text);

            // Closed the way a tap would close it: by invoking its close button's onClick.
            skill.GetComponent<BoardController>().CloseButton.GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(1f);
            Assert.False(skill.gameObject.activeSelf);
            Assert.True(Game.ButtonPause.gameObject.activeSelf);
            Assert.True(Game.TransformMobileTouchControllers.gameObject.activeSelf);
        }

        [Fact]
        public void GhostAreaReplaysItsChainAfterTheTriggerTime_UntilTheCharacterLeaves()
        {
            // Level 3's ghost area spans x -8 to -2; its chain runs left for a second, then jumps for 0.3 s.
            Unlock(2);
            Boot();
            PlayLevel(3);
            var area = GameObject.Find("GhostArea").GetComponent<GhostArea>();
            var log = new List<(int index, float time)>();
            var events = area.GetComponent<EventHolderChainer>().Events;
            for (int i = 0; i < events.Count; i++)
            {
                // A fresh copy for each pass: the lambda would otherwise capture the single loop
                // variable i and log events.Count for every event.
                var index = i;
                events[i].Event.AddListener(() => log.Add((index, Time.time)));
            }
            EngineLoop.Run(1.2f);
            var ghost = area.GetComponentInChildren<BaseCharacterBehaviour>(true).gameObject;
            Assert.False(ghost.activeSelf);

            EngineLoop.SetAxis("Move", -1f);
            Assert.True(EngineLoop.RunUntil(() => Character.transform.position.x < -3f, 3f));
            EngineLoop.SetAxis("Move", 0f);
            Assert.False(ghost.activeSelf);
            // Entering the area starts nothing at once: the log stays empty and the ghost hidden
            // until the trigger time passes.
            Assert.Empty(log);
            Assert.True(EngineLoop.RunUntil(() => ghost.activeSelf, 1.5f), "the ghost did not appear after the trigger time");
            Assert.Equal(0.6f, ghost.GetComponentInChildren<SpriteRenderer>().color.a, 0.001f);
            Assert.True(EngineLoop.RunUntil(() => log.Count == 3, 2f), "the chain was not queued again when it ran out");
            // Indices 0, 1, 0: the two-event chain ran out after its jump and was queued again
            // from its start.
            Assert.Equal(new[] { 0, 1, 0 }, log.Select(e => e.index));
            Assert.True(ghost.transform.position.x < -8f, "the ghost did not run its chain");
            // Gaps of 1 s, then 0.3 s, each within 0.03 s, match the lengths of the run and the
            // jump.
            Assert.Equal(1f, log[1].time - log[0].time, 0.03f);
            Assert.Equal(0.3f, log[2].time - log[1].time, 0.03f);

            // Leaves while the replayed "Run" lasts: its "Jump" must not follow.
            EngineLoop.SetAxis("Move", 1f);
            Assert.True(EngineLoop.RunUntil(() => !ghost.activeSelf, 0.9f), "leaving did not hide the ghost");
            EngineLoop.Run(1.5f);
            Assert.Equal(3, log.Count);
        }

        [Fact]
        public void LoopGroundTurnsTheCharacterToItsSurface_LeavingItTurnsItUpright()
        {
            // Level 7's loop rises 2 high left of the start, its face at x -4.5.
            Unlock(6);
            Boot();
            PlayLevel(7);
            EngineLoop.SetAxis("Move", -1f);
            EngineLoop.Run(2f);
            Assert.Equal(CharacterStatus.Move, Character.CurrentStatus);
            // Two seconds of running left carry the character onto the loop's face, where it is
            // turned about 90° from upright (85° to 95°).
            Assert.InRange(Quaternion.Angle(Character.transform.rotation, Quaternion.identity), 85f, 95f);

            // Jumping over its top ends the contact.
            EngineLoop.SetAxis("Move", 1f);
            Press("Jump");
            EngineLoop.Run(2f);
            Assert.InRange(Quaternion.Angle(Character.transform.rotation, Quaternion.identity), 0f, 2f);
        }

        [Fact]
        public void MoveAbilityVelocityRules()
        {
            Boot();
            PlayLevel(1);
            float Velocity() => Character.GetHorizontalVelocity();

            // Acceleration is 0.25 per step up to a cap of 8: 1 step gives 0.25 and 10 give 2.5;
            // 40 would give 10, but the speed stops at 8 after 32.
            EngineLoop.SetAxis("Move", 1f);
            Steps(1);
            Assert.Equal(0.25f, Velocity());
            Steps(9);
            Assert.Equal(2.5f, Velocity());
            Steps(30);
            Assert.Equal(8f, Velocity());

            // With no input the speed falls 0.5 per step: 8 drops to 7.5, then 14 more steps bring
            // it to 0.5, and the next two end at 0 rather than -0.5.
            EngineLoop.SetAxis("Move", 0f);
            Steps(1);
            Assert.Equal(7.5f, Velocity());
            Steps(14);
            Assert.Equal(0.5f, Velocity());
            Steps(2);
            Assert.Equal(0f, Velocity());

            Hold("Move", 1f, 1f);
            // Reversing from 8 first brakes at 0.5 per step (7.5 after one step, 0 after 16), and
            // only the step after reaching 0 accelerates the other way, to -0.25.
            EngineLoop.SetAxis("Move", -1f);
            Steps(1);
            Assert.Equal(7.5f, Velocity());
            Steps(15);
            Assert.Equal(0f, Velocity());
            Steps(1);
            Assert.Equal(-0.25f, Velocity());

            Hold("Move", 0f, 0.5f);
            // A half push settles the speed near half the top speed, between 4.6 and 5.2.
            Hold("Move", 0.5f, 1.5f);
            Assert.InRange(Velocity(), 4.6f, 5.2f);
            Hold("Move", 1f, 0.5f);
            // Dropping from a full to a half push at speed 8 brakes by one 0.5 step, to 7.5,
            // rather than cutting the speed at once.
            EngineLoop.SetAxis("Move", 0.5f);
            Steps(1);
            Assert.Equal(7.5f, Velocity());
        }

        [Fact]
        public void StickToWallSlideSpeedAndDropRules()
        {
            PlayClimbWallLevel();
            float Fall() => Character.GetVerticalVelocity();

            JumpOntoWall();
            Assert.True(EngineLoop.RunUntil(() => Character.IsSliding, 2f));
            // The slide starts at a fall of 2 and grows to 2.15 on the next step.
            Steps(1);
            Assert.Equal(-2f, Fall());
            Steps(1);
            Assert.Equal(-2.15f, Fall(), 0.001f);
            Assert.True(EngineLoop.RunUntil(() => Fall() <= -4f, 1f));
            // Three more steps still at -4 show that 4 is the most the slide reaches.
            Steps(3);
            Assert.Equal(-4f, Fall());
            Assert.True(EngineLoop.RunUntil(() => Character.CollidableCharacter.IsOnGround, 2f));

            Press("Jump");
            Assert.True(EngineLoop.RunUntil(() => Character.IsSliding, 2f));
            EngineLoop.SetAxis("Move", 0f);
            Steps(1);
            // A 0.05 s push away from the wall, then letting go, leaves the character sliding; the
            // drop needs the push to be held.
            Hold("Move", -1f, 0.05f);
            EngineLoop.SetAxis("Move", 0f);
            Steps(2);
            Assert.Equal(CharacterStatus.Slide, Character.CurrentStatus);
            EngineLoop.SetAxis("Move", -1f);
            // Held away, the character drops off at full run speed, 8 to the left, rising at 1.4
            // to 2 and facing left.
            Assert.True(EngineLoop.RunUntil(() => Character.GetHorizontalVelocity() < 0f, 0.3f), "pushing away from the wall did not drop the character");
            Assert.Equal(-8f, Character.GetHorizontalVelocity());
            Assert.InRange(Fall(), 1.4f, 2f);
            Assert.Equal(HorizontalRotation.Left, Character.CurrentHorizontalRotation);
        }

        [Fact]
        public void StatusFollowsItsPriority()
        {
            // Level 7: a crate right of the start, its face at x 2.5, and a loop left of it, its face at x -4.5.
            Unlock(6);
            Boot();
            PlayLevel(7);
            var character = Character;

            // Left idle, the character is still standing after 19.5 s and is bored one second
            // later.
            EngineLoop.Run(19.5f);
            Assert.Equal(CharacterStatus.Stand, character.CurrentStatus);
            EngineLoop.Run(1f);
            Assert.Equal(CharacterStatus.Bored, character.CurrentStatus);

            // Each flag is set on top of the ones already set, so each new status shows that it
            // outranks those before it: Charge, Climb, Slide, Stick, then Look.
            character.IsCharging = true;
            Steps(1);
            Assert.Equal(CharacterStatus.Charge, character.CurrentStatus);
            character.IsClimbing = true;
            Steps(1);
            Assert.Equal(CharacterStatus.Climb, character.CurrentStatus);
            character.IsSliding = true;
            Steps(1);
            Assert.Equal(CharacterStatus.Slide, character.CurrentStatus);
            character.IsSticking = true;
            Steps(1);
            Assert.Equal(CharacterStatus.Stick, character.CurrentStatus);
            EngineLoop.SetButton("LookAround", true);
            // Look needs two steps to show after its button is held.
            Steps(2);
            Assert.Equal(CharacterStatus.Look, character.CurrentStatus);
            EngineLoop.SetButton("LookAround", false);
            character.IsCharging = character.IsClimbing = character.IsSliding = character.IsSticking = false;
            Steps(2);
            Assert.Equal(CharacterStatus.Stand, character.CurrentStatus);

            Hold("Move", 1f, 0.2f);
            Assert.Equal(CharacterStatus.Move, character.CurrentStatus);
            EngineLoop.Run(1f);
            // Running into the crate at x 2.5 turns the status to Pushing; letting go beside it
            // gives Leaning.
            Assert.Equal(CharacterStatus.Pushing, character.CurrentStatus);
            Hold("Move", 0f, 0.5f);
            Assert.Equal(CharacterStatus.Leaning, character.CurrentStatus);
            Press("Jump");
            EngineLoop.Run(0.2f);
            Assert.Equal(CharacterStatus.Jump, character.CurrentStatus);

            EngineLoop.SetAxis("Move", -1f);
            Assert.True(EngineLoop.RunUntil(() => character.CollidableCharacter.IsOnLoopRollGround, 5f));
            // On the loop with no input the character is stopped, yet its status stays Move.
            Hold("Move", 0f, 1f);
            Assert.Equal(0f, character.GetHorizontalVelocity());
            Assert.Equal(CharacterStatus.Move, character.CurrentStatus);
        }

        [Fact]
        public void LevelTintColoursTheCharacter_HeatBuildsAtItsRateAndAddsItsTint_RecoveryWaitsItsDelay()
        {
            HotSurface hot = null;
            // Level 1 is rebuilt with a hot surface added, switched off during the build so heat
            // starts only when the test turns it on.
            EngineLoop.RegisterScene("Level1", () =>
            {
                hot = Hot(GameScenes.BuildLevel(1), -1f, 1f, 0.5f);
                hot.enabled = false;
            });
            Boot();
            PlayLevel(1);
            var sprite = Character.CharacterAnimatorController.GetComponent<SpriteRenderer>();
            var tint = Game.CurrentLevelController.Tints[0];
            // With no heat, the sprite shows the level's first tint unchanged.
            Assert.Equal(tint, sprite.color);

            hot.enabled = true;
            EngineLoop.Run(1f);
            // One second on the surface gives a hotness of 0.5, and the colour becomes the tint
            // times white lerped toward HotColor by that hotness.
            Assert.Equal(0.5f, Character.Hotness, 0.03f);
            Assert.Equal(tint * Color.Lerp(Color.white, Character.HotColor, Character.Hotness), sprite.color);
            hot.enabled = false;
            var heat = Character.Hotness;
            EngineLoop.Run(0.9f);
            // Off the surface, the hotness holds for 0.9 s and has fallen by 0.25 by 1.5 s.
            Assert.Equal(heat, Character.Hotness);
            EngineLoop.Run(0.6f);
            Assert.Equal(heat - 0.25f, Character.Hotness, 0.03f);
        }
    }
}
