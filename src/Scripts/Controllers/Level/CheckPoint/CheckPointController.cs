/*
 * Tracks the level's checkpoints and which one the player reached last. CheckPointItem objects
 * register themselves through RegisterLevelPinItem. SetCheckPoint only moves forward; each time it
 * does, it saves the id to ObscuredPrefs, asks the environment controller to register all items,
 * and then either finishes the level or applies the checkpoint's ability locks.
 * GetAprropriateCheckpointItem gives LevelController the respawn checkpoint.
 */
using System.Collections.Generic;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Models.Level.CheckPoint;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Controllers.Level.CheckPoint
{
    public class CheckPointController: MonoBehaviour
    {
        #region Private Variables
        
        private GameController _gameController;

        private CheckPointItem _latestCheckpointItem;
        
        private List<CheckPointItem> _checkPointItems;
        #endregion
        
        #region Unity Functions
        
        private void Awake()
        {
            _gameController = Luca.Instance.GameController;
        }
        #endregion
        
        #region Custom Functions
        
        public void RegisterLevelPinItem(CheckPointItem checkPointItem)
        {
            // The list is created on first use because items can register before this component
            // has done anything else.
            if (_checkPointItems == null)
            {
                _checkPointItems = new List<CheckPointItem>();
            }

            if (_checkPointItems.Contains(checkPointItem))
            {
                return;
            }
                
            _checkPointItems.Add(checkPointItem);
        }
        
        public void ResetCheckPointItems()
        {
            // This needs at least one registered item; the list is null until RegisterLevelPinItem
            // has run.
            foreach (var checkPointItem in _checkPointItems)
            {
                checkPointItem.SetStatus(true);
            }
            
            // SetCheckPoint ignores ids that are not above the current one, so this selects
            // checkpoint 1 only while no checkpoint has been set yet.
            SetCheckPoint(1);
        }

        public void DeleteCheckPointData()
        {
            if (ObscuredPrefs.HasKey("LatestCheckpoint"))
            {
                ObscuredPrefs.DeleteKey("LatestCheckpoint");
            }
        }

        public CheckPointItem GetAprropriateCheckpointItem()
        {
            return _latestCheckpointItem;
        }

        public CheckPointItem NextCheckpoint()
        {
            // Ids start at 1, so the next id, CheckpointId + 1, sits at list index CheckpointId.
            // This assumes items register in id order.
            var i = _latestCheckpointItem.CheckpointId;

            return i < _checkPointItems.Count ? _checkPointItems[i] : null;
        }

        public void SetCheckPoint(int checkpointId)
        {
            // Only moves forward: with latest id 3, calls with 1, 2 or 3 return here, and 4 goes
            // on.
            if(_latestCheckpointItem && checkpointId <= _latestCheckpointItem.CheckpointId)
                return;
            
            // Checkpoint 1 is the starting point, so it plays no pass sound.
            if (checkpointId > 1)
            {
                LucaAudioController.Instance.PlayCheckpointPassEffect();
            }

            // The item is looked up by id, not by list position.
            _latestCheckpointItem = _checkPointItems.Find(cp => cp.CheckpointId == checkpointId);

            // Only the id is saved, not the item.
            ObscuredPrefs.SetInt("LatestCheckpoint", checkpointId);
            
            // Runs after the new checkpoint is set, so environment objects record their state at
            // this checkpoint; ResetAllItems restores it after a death.
            _gameController.CurrentLevelController.EnvironmentObjectsController.RegisterAllItems();
            
            if (_latestCheckpointItem.IsFinalCheckpoint)
            {
                var onLevelCompleteUnityEvent = Luca.Instance.GameController.CurrentLevelController.OnLevelComplete;

                // GetPersistentEventCount counts only listeners assigned in the Inspector, so
                // listeners added at runtime alone won't stop FinishGame from running.
                int eventCount = onLevelCompleteUnityEvent.GetPersistentEventCount();

                if (eventCount > 0)
                {
                    onLevelCompleteUnityEvent.Invoke();
                }
                else
                {
                    _gameController.FinishGame();
                }
            }
            else
            {
                ApplyCheckPointLocksToCharacter(_gameController.CurrentCharacterBehaviour);
            }
        }

        /// <summary>
        /// Uses the same forward-only rule as SetCheckPoint, but also rejects id 1: with latest id
        /// 3, ids 3 and 1 give false and id 4 gives true.
        /// </summary>
        public bool IsCheckPointValid(int checkpointId)
        {
            if (_latestCheckpointItem && checkpointId <= _latestCheckpointItem.CheckpointId)
                return false;
            
            return checkpointId > 1;
        }

        public void ApplyCheckPointLocksToCharacter(BaseCharacterBehaviour characterBehaviour)
        {
            if (characterBehaviour == null)
                return;

            foreach (var t in characterBehaviour.AbilityStates)
            {
                // A set bit at position Key locks that ability. Example: flags 5 (binary 101) give
                // key 0 false, key 1 true and key 2 false.
                t.Value.State = (_latestCheckpointItem.AbilityLockFlags & 1 << (byte) t.Key) == 0;
            }
        }
        #endregion
    }
}
