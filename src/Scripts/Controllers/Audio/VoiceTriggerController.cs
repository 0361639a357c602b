/*
 * Raises the static VoiceTriggerEvent with this trigger's configured type when a collider enters
 * whose ICollidable reports a Character, during GameCycle only; LucaAudioController subscribes to
 * it.
 */
using System;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Models.Game.Collidable;
using UnityEngine;

namespace Assets.Scripts.Controllers.Audio
{
	public class VoiceTriggerController : MonoBehaviour
	{
		public VoiceTriggerType VoiceTriggerType;
		public static Action<VoiceTriggerType> VoiceTriggerEvent;

		public void OnTriggerEnter2D(Collider2D otherCollider2D)
		{
			if (GameController.CurrentGameState != GameStates.GameCycle) return;

			ICollidable collidable = otherCollider2D.transform.GetComponent<ICollidable>();
			if (collidable == null) return;
				
			ObjectTypes objectType = collidable.ObjectType;
      
			switch (objectType)
			{
				case ObjectTypes.Character:
					FireVoiceTriggeredEvent(VoiceTriggerType);
					break;
				default:
					return;
			}
		}

		public void FireVoiceTriggeredEvent(VoiceTriggerType voiceTriggerType)
		{
			// With no subscribers the event is null, so the call is skipped.
			if (VoiceTriggerEvent != null)
			{
				VoiceTriggerEvent(voiceTriggerType);
			}
		}
	}
}
