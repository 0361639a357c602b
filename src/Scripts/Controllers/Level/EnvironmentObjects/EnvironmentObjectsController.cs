/*
 * Keeps, for each box obstacle and coin in the level, the state it should go back to when the
 * level resets. Items register once with the one-argument overloads. The overloads that take a
 * position and an active flag then overwrite that saved state, but only for items already
 * registered. SetCheckPoint asks for RegisterAllItems on each new checkpoint, and LevelController
 * calls ResetAllItems after a death.
 */
using System.Collections.Generic;
using Assets.Scripts.Helpers.Common;
using Assets.Scripts.Models.Game.Collidable.Obstacle.Box;
using Assets.Scripts.Models.Level.Coin;
using UnityEngine;

namespace Assets.Scripts.Controllers.Level.EnvironmentObjects
{
    public class EnvironmentObjectsController : MonoBehaviour
    {
        #region Public Variables
        
        public Dictionary<BaseBoxObstacleItem, RegisterEnvObjArgs> _boxObjectsDict =
            new Dictionary<BaseBoxObstacleItem, RegisterEnvObjArgs>();
        
        public Dictionary<CoinItem, RegisterEnvObjActivenessArgs> _coinObjectsDict = 
            new Dictionary<CoinItem, RegisterEnvObjActivenessArgs>();
        #endregion
        
        #region Custom Functions
        
        public void RegisterBoxItem(BaseBoxObstacleItem baseBoxObstacleItem)
        {
            // Duplicates are ignored, so the first saved state object for an item is kept.
            if (_boxObjectsDict.ContainsKey(baseBoxObstacleItem)) {
                return;
            }
            _boxObjectsDict.Add(baseBoxObstacleItem, new RegisterEnvObjArgs());
        }
        
        public void RegisterBoxItem(BaseBoxObstacleItem baseBoxObstacleItem, Vector2 currentPos, bool isActive)
        {
            // An unregistered item is ignored, so the one-argument overload must be called first.
            if (!_boxObjectsDict.ContainsKey(baseBoxObstacleItem)) {
                return;
            }
            _boxObjectsDict[baseBoxObstacleItem].SetResetEnvObjArgs(currentPos, isActive);
        }

        public Dictionary<BaseBoxObstacleItem, RegisterEnvObjArgs> GetBoxItems()
        {
            // Returns the live dictionary, so changes made by the caller change this controller's
            // state.
            return _boxObjectsDict;
        }
        
        public void RegisterCoinItem(CoinItem coinItem)
        {
            if (_coinObjectsDict.ContainsKey(coinItem)) {
                return;
            }
            _coinObjectsDict.Add(coinItem, new RegisterEnvObjArgs());
        }
        
        public void RegisterCoinItem(CoinItem coinItem, Vector2 currentPos, bool isActive)
        {
            if (!_coinObjectsDict.ContainsKey(coinItem)) {
                return;
            }
            _coinObjectsDict[coinItem].SetResetEnvObjArgs(currentPos, isActive);
        }

        public Dictionary<CoinItem, RegisterEnvObjActivenessArgs> GetCoinItems()
        {
            return _coinObjectsDict;
        }

        public void RegisterAllItems()
        {
            // Calls RegisterToEnvironmentObjects on every component on this GameObject and its
            // children, which lets each item save its current state here.
            BroadcastMessage("RegisterToEnvironmentObjects");
        }
        
        public void ResetAllItems()
        {
            // Each item gets back the state it last saved; an item that never saved one still has
            // its default state object.
            foreach(KeyValuePair<BaseBoxObstacleItem, RegisterEnvObjArgs> entry in _boxObjectsDict) { 
                entry.Key.ResetBoxItem(entry.Value); 
            }
            
            foreach(KeyValuePair<CoinItem, RegisterEnvObjActivenessArgs> entry in _coinObjectsDict) { 
                entry.Key.ResetCoinItem(entry.Value); 
            }
        }
        #endregion
    }
}
