/*
 * Plays the sounds for the Luca character through the shared AudioController. Awake subscribes to
 * static character, move, level, volume and voice-trigger events; the class also has public Play
 * and Stop methods. On level load, listening moves from the general listener to the character
 * listener, and back ambiance, front ambiance and deep effects are chosen by level id. Level
 * unload reverses this unless the game is restarting. Short voice-like clips share three general
 * sources, taking the first idle one, while looping body sounds each own a fixed source and are
 * stopped on status changes. A few flags and a counter stop one-shot sounds from repeating until
 * they are reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Models.Game.Collidable;
using UnityEngine;

namespace Assets.Scripts.Controllers.Audio
{
	public class LucaAudioController : MonoBehaviour
	{
		/// <summary>
		/// Static handle to the instance assigned in Awake; a later Awake replaces it.
		/// </summary>
		public static LucaAudioController Instance;

		public AudioController AudioController;
		public AudioListener GeneralAudioListener;
		/// <summary>
		/// Enabled while a level is loaded and disabled on unload, swapped each time with
		/// GeneralAudioListener.
		/// </summary>
		[HideInInspector]
		public AudioListener CharacterAudioListener;
		/// <summary>
		/// Source that ElectricEffectCoroutine plays the electric cable clips on, one after
		/// another.
		/// </summary>
		[HideInInspector]
		public AudioSource ElectricAudioSource;
		private Luca _luca;
		/// <summary>
		/// Position in the double-jump clip cycle, from 1 to 5; see PlayDoubleJumpAudio.
		/// </summary>
		private int _jumpEffectCount = 1;
		/// <summary>
		/// Pool of the three general sources, scanned in this order by
		/// FindAvailableGeneralAudioSource and StopGeneralAudioSource.
		/// </summary>
		private List<EffectAudioSourceTypes> effectaudioSourceList;
		/// <summary>
		/// Start time that DoubleJumpTimeCoroutine reads to measure how long the double jump has
		/// lasted.
		/// </summary>
		private DateTime _doubleJumpStartTime;
		/// <summary>
		/// Set when the push voice plays, so it plays once per push; cleared on Stand, Jump and
		/// Leaning.
		/// </summary>
		private bool _lucaPushEffectIsPlayed;
		/// <summary>
		/// Set when the hot-roof clip starts; only StopHotRoofEffect clears it.
		/// </summary>
		private bool _isHotRoofEffectsPlayed;
		/// <summary>
		/// Stops the barrel roll loop from restarting; cleared on level unload.
		/// </summary>
		private bool _barrelRollingPlaying;

		private void Awake()
		{
			Instance = this;

			// Read once here, so Luca.Instance must already be set when this Awake runs; the
			// restart check and the fall-speed lookups go through this reference.
			_luca = Luca.Instance;
			
			BaseCharacterBehaviour.CharacterStatusChangedEvent += CharacterStatusChangedEvent;
			BaseCharacterBehaviour.MoveStatusChanged += BaseCharacterBehaviourOnMoveStatusChanged;
			GameController.LevelLoaded += GameControllerOnLevelLoaded;
			GameController.LevelUnloaded += GameControllerOnLevelUnloaded;
			Controllers.Audio.AudioController.VolumeChanged += AudioControllerOnVolumeChanged;
			VoiceTriggerController.VoiceTriggerEvent += VoiceTriggerEvent;

			effectaudioSourceList = new List<EffectAudioSourceTypes>()
			{
				EffectAudioSourceTypes.GeneralLuca,
				EffectAudioSourceTypes.GeneralLuca2,
				EffectAudioSourceTypes.GeneralLuca3,
			};

			// Statuses follow the stored volumes at start: above 0.1 turns a channel on, so 0.5
			// gives On and 0.05 gives Off.
			AudioController.SetEffectStatus(AudioController.GetVoiceVolume(VoiceTypes.Effect) > 0.1f
				? EffectStatus.On
				: EffectStatus.Off);
			AudioController.SetMusicStatus(AudioController.GetVoiceVolume(VoiceTypes.Music) > 0.1f
				? MusicStatus.On
				: MusicStatus.Off);
		}

		/// <summary>
		/// The ambiances are asked for only when music is on and loud enough; the listener switch
		/// and the deep effects for level 8 and above do not depend on music.
		/// </summary>
		public void GameControllerOnLevelLoaded(int levelId)
		{
			// Swap listeners so in-game sound is heard through the character's listener.
			GeneralAudioListener.enabled = false;
			CharacterAudioListener.enabled = true;

			if (AudioController.GetMusicStatus() == MusicStatus.On &&
			    AudioController.GetVoiceVolume(VoiceTypes.Music) > 0.1f)
			{
				// The back ambiance loops and fades in over 2 seconds.
				PlayInGameBackAmbianceMusic(levelId, isLoop: true, isFade: true, fadeTime: 2f, volume: 1f, delay: 0);
				PlayInGameFrontAmbianceMusic(levelId, isLoop: false, isFade: true, fadeTime: 2f, volume: 1f, delay: 0);
			}

			// Levels 8, 9 and 11 pass this check, but PlayFranceDeepEffects acts only on 10 and
			// 12.
			if (levelId >= 8)
			{
				PlayFranceDeepEffects(levelId);
			}
		}

		private void GameControllerOnLevelUnloaded(int levelId)
		{
			// On a restart it returns early, so the listeners, the ambiances and the barrel flag
			// keep their level state.
			if(_luca.GameController.IsGameRestarted) return;
			
			GeneralAudioListener.enabled = true;
			CharacterAudioListener.enabled = false;

			// Lets PlayBarrelRollingEffect start its loop again in the next level.
			_barrelRollingPlaying = false;

			StopInGameBackAmbianceMusic();
			StopInGameFrontAmbianceMusic();
			// This source also carries the barrel roll loop, so that loop stops here too.
			AudioController.StopEffect(EffectAudioSourceTypes.FranceDeepEffects, false, 0.05f);
		}

		private void VoiceTriggerEvent(VoiceTriggerType voiceTriggerType)
		{
			// Only TrainStation plays a sound; TreasureTrigger and other types play none.
			switch (voiceTriggerType)
			{
				case VoiceTriggerType.TrainStation:
					Debug.LogError("VoiceTriggerEvent TrainStation");
					AudioController.PlayEffect(EffectAudioSourceTypes.GeneralInGame, EffectAudioClipTypes.TrainStation, 1f, false, 0, false, 0.05f);
					break;
				case VoiceTriggerType.TreasureTrigger:
					Debug.LogError("VoiceTriggerEvent TreasureTrigger");
					break;
			}
		}

		private void BaseCharacterBehaviourOnMoveStatusChanged(MoveStatus moveStatus)
		{
			// Immovable swaps the rolling loop for a drift clip, Roll swaps drift for the rolling
			// loop, and any other status silences both.
			if (moveStatus == MoveStatus.Immovable)
			{
				StopBallRollingEffect();
				PlayBallDriftEffect();
			}
			else if (moveStatus == MoveStatus.Roll)
			{
				StopBallDriftEffect();
				PlayBallRollingEffect();
			}
			else
			{
				StopBallDriftEffect();
				StopBallRollingEffect();
			}
		}

		private void CharacterStatusChangedEvent(CharacterStatus previousStatus, CharacterStatus currentStatus)
		{
			// Fetched on every change, so CurrentCharacterBehaviour must be non-null whenever the
			// status changes.
			CollidableCharacter lucaCollidableCharacter = _luca.GameController.CurrentCharacterBehaviour.CollidableCharacter;
			
			// Leaving Jump while grounded counts as a landing: the flight-timing coroutine is
			// stopped and a landing clip is picked by fall speed.
			if (previousStatus == CharacterStatus.Jump && lucaCollidableCharacter.IsOnGround)
			{
				StopCoroutine("DoubleJumpTimeCoroutine");
				
				// Abs makes the sign of LastFallSpeed irrelevant; for example -12 gives 12, which
				// PlayBallFallEffect maps to BallLeapMed3.
				float fallSpeed = Math.Abs(_luca.GameController.CurrentCharacterBehaviour.LastFallSpeed);
				PlayBallFallEffect(fallSpeed);
			}


			switch (currentStatus)
			{
				case CharacterStatus.Stand:
					// Stand, Jump and Leaning end pushing, so the push voice is re-armed and every
					// looping body sound stops.
					_lucaPushEffectIsPlayed = false;
					StopBoxPushingEffect();
					StopBallDriftEffect();
					StopBallRollingEffect();
					StopLucaSlidingEffect();
					break;
				case CharacterStatus.Bored:
					PlayLucaBoredEffect();
					break;
				case CharacterStatus.Happy:
					break;
				case CharacterStatus.Move:
					StopLucaSlidingEffect();
					break;
				case CharacterStatus.Charge:
					break;
				case CharacterStatus.Jump:
					_lucaPushEffectIsPlayed = false;
					StopBoxPushingEffect();
					StopBallDriftEffect();
					StopBallRollingEffect();
					StopLucaSlidingEffect();
					break;
				case CharacterStatus.Stick:
					break;
				case CharacterStatus.Slide:
					PlayLucaSlidingEffect();
					break;
				case CharacterStatus.Climb:
					break;
				case CharacterStatus.Dead:
					break;
				case CharacterStatus.Look:
					break;
				// Pushing keeps the box loop and the push voice and stops only the ball sounds.
				case CharacterStatus.Pushing:
					StopBallDriftEffect();
					StopBallRollingEffect();
					break;
				case CharacterStatus.Leaning:
					_lucaPushEffectIsPlayed = false;
					StopBoxPushingEffect();
					StopBallDriftEffect();
					StopBallRollingEffect();
					StopLucaSlidingEffect();
					break;
			}
		}

		/// <summary>
		/// Stops the four looping body sounds, each on its own fixed source; runs before a death
		/// clip and when the pause menu opens.
		/// </summary>
		private void StopLucaEffects()
		{
			StopBoxPushingEffect();
			StopBallDriftEffect();
			StopBallRollingEffect();
			StopLucaSlidingEffect();
		}

		public void PlayCharacterDeathEffect(CharacterDeath deathType)
		{
			// The loops stop first so they don't keep running under the death clip.
			StopLucaEffects();

			switch (deathType)
			{
				case CharacterDeath.Heat:
					AudioController.PlayEffect(EffectAudioSourceTypes.Death, EffectAudioClipTypes.HeatBurst, 1f, false, 0, false, 0.05f);
					break;
				case CharacterDeath.Burst:
					AudioController.PlayEffect(EffectAudioSourceTypes.Death, EffectAudioClipTypes.BurstDeath, 1f, false, 0, false, 0.05f);
					break;
				case CharacterDeath.Electrocution:
					AudioController.PlayEffect(EffectAudioSourceTypes.Death, EffectAudioClipTypes.ElectricDeath, 1f, false, 0, false, 0.05f);
					break;
				case CharacterDeath.Scare:
					AudioController.PlayEffect(EffectAudioSourceTypes.Death, EffectAudioClipTypes.LaserDeath, 1f, false, 0, false, 0.05f);
					break;
				// Barrel deaths play no clip here.
				case CharacterDeath.Barrel:
					break;
			}
		}

		public void PlayMainMenuMusic()
		{
			// The menu music loops while both in-game ambiances fade out over 2 seconds.
			AudioController.PlayMusic(MusicAudioSourceTypes.MainMenu, MusicAudioClipTypes.MainMenu, 1f, true, 0, false, 0.05f);

			StopInGameFrontAmbianceMusic(isFade: true, fadeTime: 2f);
			StopInGameBackAmbianceMusic(isFade: true, fadeTime: 2f);
		}

		public void StopMainMenuMusic()
		{
			AudioController.StopMusic(MusicAudioSourceTypes.MainMenu, isFade: true, fadeTime: 2f);
		}

		public void PlayInGameFrontAmbianceMusic(int levelId, bool isLoop = false, bool isFade = false, float fadeTime = 1f, float volume = 1f, ulong delay = 0)
		{
			// Every int matches one branch below, so this empty list is always replaced, or the
			// method returns early.
			List<MusicAudioClipTypes> _inGameFrontAmbianceMusicClips = new List<MusicAudioClipTypes>();
			
			// Clip lists by level range: up to 4, 5 to 8, and above 8 except 10; level 6 picks the
			// three Mexico clips, and ids of 0 or below fall into the first range.
			if (levelId <= 4)
			{
				_inGameFrontAmbianceMusicClips = new List<MusicAudioClipTypes>()
				{
					MusicAudioClipTypes.Berimbau,
					MusicAudioClipTypes.Domestic,
					MusicAudioClipTypes.LaLaLuca,
					MusicAudioClipTypes.MelanLuca,
				};
			}
			else if (levelId > 4 && levelId <= 8)
			{
				_inGameFrontAmbianceMusicClips = new List<MusicAudioClipTypes>()
				{
					MusicAudioClipTypes.MexicoAmbiance1,
					MusicAudioClipTypes.MexicoAmbiance2,
					MusicAudioClipTypes.MexicoAmbiance3,
				};
			}
			else if (levelId > 8 && levelId != 10)
			{
				_inGameFrontAmbianceMusicClips = new List<MusicAudioClipTypes>()
				{
					MusicAudioClipTypes.FranceAmbiance1,
					MusicAudioClipTypes.FranceAmbiance2,
					MusicAudioClipTypes.FranceAmbiance3,
				};
			}
			else if (levelId == 10)
			{
				// Level 10 plays the sewage clip as a looping effect on the front ambiance music
				// source and returns before the timed list.
				AudioController.PlayEffect(AudioController.MusicAudioSources[MusicAudioSourceTypes.InGameFrontAmbiance],
					EffectAudioClipTypes.FranceSewage, 1f, true, 0, false, 0.05f);
				return;
			}

			// The chosen list goes to AudioController with a 30-second value; the spacing of the
			// clips is decided there.
			AudioController.PlayMusicAfterGivenSeconds(MusicAudioSourceTypes.InGameFrontAmbiance, _inGameFrontAmbianceMusicClips, 30f);
		}

		public void StopInGameFrontAmbianceMusic(bool isFade = false, float fadeTime = 1f, Action callback = null)
		{
			// Once the stop completes, the callback clears the source clip and then runs the
			// caller's callback if one was given.
			AudioController.StopMusic(MusicAudioSourceTypes.InGameFrontAmbiance, isFade, fadeTime, callback: () =>
			{
				AudioController.MusicAudioSources[MusicAudioSourceTypes.InGameFrontAmbiance].clip = null;
				if (callback != null)
				{
					callback();
				}
			});

			// A fade stops the source when it ends; otherwise it stops at once.
			if (!isFade) AudioController.MusicAudioSources[MusicAudioSourceTypes.InGameFrontAmbiance].Stop();
		}

		public void PlayInGameBackAmbianceMusic(int levelId, bool isLoop = false, bool isFade = false, float fadeTime = 1f, float volume = 1f, ulong delay = 0)
		{
			// Maps each level to one back clip; levels 10 and 12, and any id outside 1 to 12,
			// start nothing here.
			switch (levelId)
			{
				case 1:
				case 2:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.BrazilAmbiance, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 3:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.BeachAmbiance, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 4:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.NightAmbiance, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 5:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.MexicoFest, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 6:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.MexicoFest, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 7:
				case 8:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.MexicoHot, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 9:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.NightAmbiance, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 10:
					break;
				case 11:
					AudioController.PlayMusic(MusicAudioSourceTypes.InGameBackAmbiance, MusicAudioClipTypes.FranceRain, volume, isLoop, delay, isFade, fadeTime);
					break;
				case 12:
					break;
			}
		}

		public void StopInGameBackAmbianceMusic(bool isFade = false, float fadeTime = 1f, Action callback = null)
		{
			AudioController.StopMusic(MusicAudioSourceTypes.InGameBackAmbiance, isFade, fadeTime, callback: () =>
			{
				// As with the front ambiance, the clip is cleared once the stop completes.
				AudioController.MusicAudioSources[MusicAudioSourceTypes.InGameBackAmbiance].clip = null;
				if (callback != null)
				{
					callback();
				}
			});

			if (!isFade) AudioController.MusicAudioSources[MusicAudioSourceTypes.InGameBackAmbiance].Stop();
		}

		public void PlayFirstJumpAudio()
		{
			// Range's upper bound is exclusive for ints, so rand is 1 or 2, an even pick between
			// the two clips.
			int rand = UnityEngine.Random.Range(1, 3);
			AudioController.PlayEffect(EffectAudioSourceTypes.FirstJump,
				rand == 1 ? EffectAudioClipTypes.JumpOutBrazil : EffectAudioClipTypes.JumpOutMexico, 1f, false, 0,
				false, 0.05f);
		}

		public void PlayWallJumpAudio()
		{
			// Same clip pick and same source as PlayFirstJumpAudio.
			int rand = UnityEngine.Random.Range(1, 3);
			AudioController.PlayEffect(EffectAudioSourceTypes.FirstJump,
				rand == 1 ? EffectAudioClipTypes.JumpOutBrazil : EffectAudioClipTypes.JumpOutMexico, 1f, false, 0,
				false, 0.05f);
		}

		public void PlayDoubleJumpAudio()
		{
			// Count 1 to 3 gives a random DoubleJump1..5 clip, later counts the plain clip; at 6
			// the count goes back to 1, so every cycle has three varied jumps.
			if (_jumpEffectCount <= 3)
			{
				// Range(1, 6) gives 1 to 5, which matches DoubleJump1 to DoubleJump5; Enum.Parse
				// ignores case and throws if the built name is not an EffectAudioClipTypes member.
				var rand = UnityEngine.Random.Range(1, 6);
				var enumString = string.Format("DoubleJump{0}", rand);
				EffectAudioClipTypes effectType = (EffectAudioClipTypes)Enum.Parse(typeof(EffectAudioClipTypes), enumString, true);

				AudioController.PlayEffect(EffectAudioSourceTypes.DoubleJump, effectType, 1f, false, 0,
					false, 0.05f);
				_jumpEffectCount += 1;
			}
			else
			{
				// Counts 4 and 5 land here; after 5 the count reaches 6 and wraps to 1, so each
				// cycle is three random clips and then two plain ones.
				AudioController.PlayEffect(EffectAudioSourceTypes.DoubleJump, EffectAudioClipTypes.DoubleJump, 1f, false, 0,
					false, 0.05f);
				_jumpEffectCount += 1;
				if (_jumpEffectCount >= 6)
				{
					_jumpEffectCount = 1;
				}
			}
		}

		/// <summary>
		/// Polls every 0.3 seconds and plays the flying cheer once, the first time the elapsed
		/// double-jump time passes the threshold; CharacterStatusChangedEvent stops it by name on
		/// landing.
		/// </summary>
		private IEnumerator DoubleJumpTimeCoroutine()
		{
			bool isEffectStarted = false;
			while (true)
			{
				TimeSpan timediff = (DateTime.Now - _doubleJumpStartTime);
				
				if (timediff.Seconds >= 1.05 && !isEffectStarted)
				{
					isEffectStarted = true;
					PlayLucaFlyingEffect();
				}
				
				yield return new WaitForSeconds(0.3f);
			}
		}

		public void PlayBoxCrashEffect()
		{
			PlayLucaAuchAffect();
			
			// If the dedicated crash source is busy, the clip goes to a general source instead of
			// that busy one.
			bool isAudioSourceUsing = AudioController.EffectAudioSources[EffectAudioSourceTypes.BoxCrash].isPlaying;
			
			AudioController.PlayEffect(
				isAudioSourceUsing ? FindAvailableGeneralAudioSource() : EffectAudioSourceTypes.BoxCrash,
				EffectAudioClipTypes.BoxCrash, 1f, false, 0, false, 0.05f);
		}
		
		public void PlayBoxPushingEffect(bool isBigBox)
		{
			// The push voice plays only on the first call after the flag is cleared.
			if (!_lucaPushEffectIsPlayed)
			{
				_lucaPushEffectIsPlayed = true;
				PlayLucaPushEffect();
			}
			
			// The push loop plays at volume 0.1 until StopBoxPushingEffect runs on a status
			// change.
			AudioController.PlayEffect(EffectAudioSourceTypes.BoxPushing,
				isBigBox ? EffectAudioClipTypes.BigBoxPushing : EffectAudioClipTypes.BoxPushing, 0.1f, true, 0, false,
				0.05f);
		}

		public void StopBoxPushingEffect()
		{
			AudioController.StopEffect(EffectAudioSourceTypes.BoxPushing, false, 0.05f);
		}

		public void PlayBoxImpactEffect(bool isBigBox)
		{
			AudioController.PlayEffect(EffectAudioSourceTypes.BoxImpact,
				isBigBox ? EffectAudioClipTypes.BigBoxImpact : EffectAudioClipTypes.BoxImpact, 1f, false, 0, false,
				0.05f);
		}

		public void PlayCoinCollectAudio()
		{
			AudioController.PlayEffect(FindAvailableAudioSource(), EffectAudioClipTypes.CoinCollect, 1f, false, 0,
				false, 0.05f);
		}

		/// <summary>
		/// Returns the first idle source in EmptyEffectAudioSources, or null when all are playing;
		/// PlayCoinCollectAudio passes that result straight on.
		/// </summary>
		private AudioSource FindAvailableAudioSource()
		{
			for (int i = 0; i < AudioController.EmptyEffectAudioSources.Count; i++)
			{
				if (AudioController.EmptyEffectAudioSources[i].isPlaying == false)
				{
					return AudioController.EmptyEffectAudioSources[i];
				}
			}

			return null;
		}

		public void PlayBallRollingEffect()
		{
			// Picks RollSoft or BallSlowRoll2 with equal odds and loops it at volume 0.8.
			int rand = UnityEngine.Random.Range(1, 3);
			AudioController.PlayEffect(EffectAudioSourceTypes.BallRolling,
				rand == 1 ? EffectAudioClipTypes.RollSoft : EffectAudioClipTypes.BallSlowRoll2, 0.8f, true, 0, false,
				0.05f);
		}

		public void StopBallRollingEffect()
		{
			AudioController.StopEffect(EffectAudioSourceTypes.BallRolling, false, 0.05f);
		}

		public void PlayBallDriftEffect()
		{
			AudioController.PlayEffect(EffectAudioSourceTypes.BallDrift, EffectAudioClipTypes.BallDriftShort1, 0.2f,
				false, 0, false, 0.05f);
		}

		public void StopBallDriftEffect()
		{
			AudioController.StopEffect(EffectAudioSourceTypes.BallDrift, false, 0.05f);
		}

		public void PlayBallFallEffect(float fallSpeed)
		{
			// Clip by fall speed: above 0 up to 10 is medium, above 10 up to 13 is a harder
			// medium, above 13 is the max clip, and a speed of 0 plays nothing.
			if (fallSpeed > 0 && fallSpeed <= 10)
			{
				AudioController.PlayEffect(EffectAudioSourceTypes.BallFall, EffectAudioClipTypes.BallLeapMed1, 1f, false,
					0, false, 0.05f);
			}
			else if (fallSpeed > 10 && fallSpeed <= 13)
			{
				AudioController.PlayEffect(EffectAudioSourceTypes.BallFall, EffectAudioClipTypes.BallLeapMed3, 1f, false,
					0, false, 0.05f);
			}
			else if (fallSpeed > 13)
			{
				AudioController.PlayEffect(EffectAudioSourceTypes.BallFall, EffectAudioClipTypes.BallLeapMax2, 1f, false,
					0, false, 0.05f);
			}
		}

		public void PlayLucaSuperSpeedChargeEffect()
		{
			AudioController.PlayEffect(EffectAudioSourceTypes.GeneralLuca2, EffectAudioClipTypes.SuperSpeedCharge, 1f,
				false, 0, false, 0.05f);
		}

		public void StopLucaSuperSpeedChargeEffect()
		{
			AudioController.StopEffect(EffectAudioSourceTypes.GeneralLuca2, false, 0.05f);
		}

		public void PlayLucaSuperSpeedEffect()
		{
			AudioController.PlayEffect(EffectAudioSourceTypes.GeneralLuca, EffectAudioClipTypes.SuperSpeedy, 1f, false,
				0, false, 0.05f);
		}

		public void StopLucaSuperSpeedEffect()
		{
			AudioController.StopEffect(EffectAudioSourceTypes.GeneralLuca, false, 0.05f);
		}

		public void PlayLucaAouuEffect()
		{
			// Skips the clip rather than interrupt whatever GeneralLuca is playing.
			if (AudioController.EffectAudioSources[EffectAudioSourceTypes.GeneralLuca].isPlaying) return;
			
			AudioController.PlayEffect(EffectAudioSourceTypes.GeneralLuca, EffectAudioClipTypes.LucaAouu, 1f, false, 0,
				false, 0.05f);
		}

		public void PlayLucaAuchAffect()
		{
			AudioController.PlayEffect(FindAvailableGeneralAudioSource(), EffectAudioClipTypes.LucaAuch, 0.1f, false, 0,
				false, 0.05f);
		}

		public void PlayLucaPushEffect()
		{
			var rand = UnityEngine.Random.Range(1, 3);
			AudioController.PlayEffect(FindAvailableGeneralAudioSource(),
				rand == 1 ? EffectAudioClipTypes.LucaPush : EffectAudioClipTypes.LucaPushGrunt, 1f, false, 0, false,
				0.05f);
		}

		public void PlayLucaBoredEffect()
		{
			var rand = UnityEngine.Random.Range(1, 3);
			AudioController.PlayEffect(FindAvailableGeneralAudioSource(),
				rand == 1 ? EffectAudioClipTypes.LucaBored1 : EffectAudioClipTypes.LucaBored2, 1f, false, 0, false,
				0.05f);
		}

		public void PlayHotRoofEffect()
		{
			// While GeneralLuca2 is idle, the pain voice plays again on each call until the
			// hot-roof clip has started.
			if (!AudioController.EffectAudioSources[EffectAudioSourceTypes.GeneralLuca2].isPlaying && !_isHotRoofEffectsPlayed)
			{
				var rand = UnityEngine.Random.Range(1, 3);
				AudioController.PlayEffect(EffectAudioSourceTypes.GeneralLuca2,
					rand == 1 ? EffectAudioClipTypes.LucaPainHeat : EffectAudioClipTypes.LucaPainHeat2, 1f, false, 0,
					false, 0.05f);
			}

			// Only this branch sets the flag, so the hot-roof clip starts once and stays blocked
			// until StopHotRoofEffect clears the flag.
			if (!AudioController.EffectAudioSources[EffectAudioSourceTypes.GeneralLuca].isPlaying && !_isHotRoofEffectsPlayed)
			{
				_isHotRoofEffectsPlayed = true;
				AudioController.PlayEffect(FindAvailableGeneralAudioSource(), EffectAudioClipTypes.HotRoof, 1f, false, 0,
					false, 0.05f);
			}
		}

		public void StopHotRoofEffect()
		{
			_isHotRoofEffectsPlayed = false;
			// Searches all three general sources, since FindAvailableGeneralAudioSource may have
			// put the clip on any of them.
			StopGeneralAudioSource(EffectAudioClipTypes.HotRoof);
		}

		public void PlayLucaFlyingEffect()
		{
			var rand = UnityEngine.Random.Range(1, 3);
			AudioController.PlayEffect(FindAvailableGeneralAudioSource(),
				rand == 1 ? EffectAudioClipTypes.LucaFlyingAwesome : EffectAudioClipTypes.LucaFlyingCheer, 1f, false, 0,
				false, 0.05f);
		}

		public void PlayLucaSlidingEffect()
		{
			AudioController.PlayEffect(EffectAudioSourceTypes.LucaSlide, EffectAudioClipTypes.BallDriftShort1, 0.15f,
				true, 0, false, 0.05f);
		}

		public void StopLucaSlidingEffect()
		{
			AudioController.StopEffect(EffectAudioSourceTypes.LucaSlide, false, 0.05f);
		}

		///
		/// LEVEL FINISH CELEBRETE
		/// 
		public void PlayLevelFinishCelebrateEffect()
		{
			AudioController.PlayEffect(FindAvailableGeneralAudioSource(), EffectAudioClipTypes.LevelFinishCelebrate,
				0.75f, false, 0, false, 0.05f);
		}

		/// <summary>
		/// Scans GeneralLuca, GeneralLuca2 and GeneralLuca3 in order and returns the first idle
		/// one; when all three are busy it falls back to GeneralLuca.
		/// </summary>
		private EffectAudioSourceTypes FindAvailableGeneralAudioSource()
		{
			for (int i = 0; i < effectaudioSourceList.Count; i++)
			{
				if (AudioController.EffectAudioSources[effectaudioSourceList[i]].isPlaying == false)
				{
					return effectaudioSourceList[i];
				}
			}

			return EffectAudioSourceTypes.GeneralLuca;
		}

		/// <summary>
		/// Compares each general source's clip with the clip registered for the type and stops
		/// every match, so copies on several sources all stop.
		/// </summary>
		private void StopGeneralAudioSource(EffectAudioClipTypes effectAudioClipType)
		{
			for (int i = 0; i < effectaudioSourceList.Count; i++)
			{
				if (AudioController.EffectAudioSources[effectaudioSourceList[i]].clip ==
				    AudioController.EffectAudioClips[effectAudioClipType])
				{
					AudioController.EffectAudioSources[effectaudioSourceList[i]].Stop();
				}
			}
		}

		public void PlayTrampolineEffect()
		{
			// Range(1, 5) gives 1 to 4, which matches Trampoline1 to Trampoline4.
			var rand = UnityEngine.Random.Range(1, 5);
			var enumString = string.Format("Trampoline{0}", rand);
			EffectAudioClipTypes effectType = (EffectAudioClipTypes)Enum.Parse(typeof(EffectAudioClipTypes), enumString, true);

			AudioController.PlayEffect(EffectAudioSourceTypes.Trampoline, effectType, 1f, false, 0, false, 0.05f);
		}

		public void PlayCheckpointPassEffect()
		{
			int rand = UnityEngine.Random.Range(1, 2);

			AudioController.PlayEffect(EffectAudioSourceTypes.GeneralLuca,
				rand == 1 ? EffectAudioClipTypes.Crysails : EffectAudioClipTypes.Celebrate, 0.1f, false, 0, false, 0.05f);
		}

		public void PlayCrabEffect(AudioSource audioSource)
		{
			// Plays on an AudioSource the caller owns, through the static AudioController.Instance
			// instead of the field.
			AudioController.Instance.PlayEffect(audioSource, EffectAudioClipTypes.CrabMove, 0.6f, false, 0, false, 0.05f);
		}

		public void PlayMouseEffect(AudioSource audioSource)
		{
			AudioController.Instance.PlayEffect(audioSource, EffectAudioClipTypes.MouseMove, 0.6f, false, 0, false, 0.05f);
		}

		public void PlayLaserEffect(AudioSource audioSource)
		{
			AudioController.Instance.PlayEffect(audioSource, EffectAudioClipTypes.LaserMove, 0.6f, false, 0, false, 0.05f);
		}
		
		public void PlayPauseMenuOpenEffect()
		{
			// Looping body sounds are stopped before the pause sound plays.
			StopLucaEffects();

			AudioController.Instance.PlayEffect(FindAvailableGeneralAudioSource(), EffectAudioClipTypes.PauseMenuOpen, 1f,
				false, 0, false, 0.05f);
		}
		
		public void PlayPauseMenuMuteButtonEffect()
		{
			AudioController.Instance.PlayEffect(FindAvailableGeneralAudioSource(), EffectAudioClipTypes.PauseMenuMute,
				1f, false, 0, false, 0.05f);
		}

		private void AudioControllerOnVolumeChanged(VoiceTypes voiceTypes, float volume)
		{
			// Any volume channel set below 0.05, such as 0.02, plays the mute sound; exactly 0.05
			// does not.
			if (volume < 0.05f)
			{
				PlayPauseMenuMuteButtonEffect();
			}
		}

		public void PlayGeneralButtonClickEffect()
		{
			AudioController.Instance.PlayEffect(EffectAudioSourceTypes.ButtonClick, EffectAudioClipTypes.ButtonClick, 1f,
				false, 0, false, 0.05f);
		}

		public void PlayTransitionEffect()
		{
			AudioController.Instance.PlayEffect(FindAvailableGeneralAudioSource(), EffectAudioClipTypes.BoughsTransition, 1f,
				false, 0, false, 0.05f);
		}

		public void PlayElectricEffect()
		{
			// Nothing starts while effects are off or at 0.1 volume or lower; 0.1 stays silent and
			// 0.11 plays.
			if (AudioController.GetEffectStatus() == EffectStatus.Off ||
			    AudioController.GetVoiceVolume(VoiceTypes.Effect) <= 0.1f) return;

			// Started by name so that StopElectricEffect can stop it by the same name.
			StartCoroutine("ElectricEffectCoroutine");
		}

		public void StopElectricEffect()
		{
			StopCoroutine("ElectricEffectCoroutine");
		}

		private IEnumerator ElectricEffectCoroutine()
		{
			while (true)
			{
				// Range(1, 4) gives 1 to 3, which matches ElectricCable1 to ElectricCable3.
				var randomNum = UnityEngine.Random.Range(1, 4);
				var enumString = string.Format("ElectricCable{0}", randomNum);
				EffectAudioClipTypes electricEffectType = (EffectAudioClipTypes)Enum.Parse(typeof(EffectAudioClipTypes), enumString, true);

				AudioController.PlayEffect(ElectricAudioSource, electricEffectType, 1f, false, 0, false, 0.05f);

				// Waits for the clip's own length, so the next random cable clip starts as the
				// previous one ends; the loop ends only when the coroutine is stopped.
				yield return new WaitForSeconds(AudioController.EffectAudioClips[electricEffectType].length);
			}
		}

		public void PlayFranceDeepEffects(int levelId)
		{
			if (AudioController.GetEffectStatus() == EffectStatus.Off ||
			    AudioController.GetVoiceVolume(VoiceTypes.Effect) <= 0.1f) return;
			
			var deepEffectClips = new List<EffectAudioClipTypes>();

			// Only levels 10 and 12 have deep effects; each list pairs a level clip with the
			// subway clip and goes to PlayEffectAfterGivenSeconds with 20 seconds.
			if (levelId == 10)
			{
				deepEffectClips = new List<EffectAudioClipTypes>()
				{
					EffectAudioClipTypes.FranceSiphon,
					EffectAudioClipTypes.FranceSubway,
				};
				
				AudioController.PlayEffectAfterGivenSeconds(EffectAudioSourceTypes.FranceDeepEffects, deepEffectClips, 20f);
			}
			else if (levelId == 12)
			{
				deepEffectClips = new List<EffectAudioClipTypes>()
				{
					EffectAudioClipTypes.FranceMuseum,
					EffectAudioClipTypes.FranceSubway,
				};
				
				AudioController.PlayEffectAfterGivenSeconds(EffectAudioSourceTypes.FranceDeepEffects, deepEffectClips, 20f);
			}
		}

		public void PlayBarrelRollingEffect()
		{
			// The loop starts only once per level, until unload clears the flag.
			if (_barrelRollingPlaying) return;
			
			_barrelRollingPlaying = true;

			// Loops on the FranceDeepEffects source, which level unload stops.
			AudioController.PlayEffect(EffectAudioSourceTypes.FranceDeepEffects, EffectAudioClipTypes.BarrelRolling, 0.6f,
				true, 0, false,
				0.05f);
		}

		public void PlayBarrelImpactEffect(AudioSource audioSource)
		{
			AudioController.PlayEffect(audioSource, EffectAudioClipTypes.BarrelImpact, 0.7f,
				false, 0, false, 0.05f);
		}
	}
}
