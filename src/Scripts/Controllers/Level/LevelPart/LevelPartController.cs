/*
 * Switches the contents of level parts on and off so that only the area around one part is live.
 * Parts register by LevelPartId; the first part with a given id is kept.
 * SetAppropriateLevelPartItemsContentsStatus works out the window of parts id-1, id and id+1,
 * turns their contents on, and turns all other parts off. Awake creates the active-part list and
 * turns every registered part off. ResetLevelPartItem rebuilds the environment objects of a single
 * part.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.Level.LevelPart;
using UnityEngine;

namespace Assets.Scripts.Controllers.Level.LevelPart
{
    public class LevelPartController : MonoBehaviour
    {
        #region Private Variables
        
        /// <summary>
        /// Keyed by LevelPartId; neighbours are found by id plus or minus one, so ids should run in
        /// order without gaps.
        /// </summary>
        private Dictionary<int, LevelPartItem> _levelPartItems;
        private List<LevelPartItem> _activeLevelPartItems;
        #endregion
        
        #region Unity Functions
        
        private void Awake()
        {
            // Awake must run before FindActiveLevelPartItems, because it creates the active list.
            ResetAllLevelPartItemsContents();
        }
        #endregion
        
        #region Custom Functions
        
        public void RegisterLevelPartItem(LevelPartItem levelPartItem)
        {
            if (_levelPartItems == null)
            {
                _levelPartItems = new Dictionary<int, LevelPartItem>();
            }
            
            if (_levelPartItems.ContainsKey(levelPartItem.LevelPartId)) {
                return;
            }
            
            _levelPartItems.Add(levelPartItem.LevelPartId, levelPartItem);
        }
        
        private LevelPartItem GetPreviousLevelPartItem(int levelPartId)
        {
            var previousLevelPartId = levelPartId - 1;
            return _levelPartItems.ContainsKey(previousLevelPartId) ? _levelPartItems[previousLevelPartId] : null;
        }
        
        private LevelPartItem GetCurrentLevelPartItem(int levelPartId)
        {
            return _levelPartItems.ContainsKey(levelPartId) ? _levelPartItems[levelPartId] : null;
        }
        
        private LevelPartItem GetNextLevelPartItem(int levelPartId)
        {
            var nextLevelPartId = levelPartId + 1;
            return _levelPartItems.ContainsKey(nextLevelPartId) ? _levelPartItems[nextLevelPartId] : null;
        }
        
        public void ResetLevelPartItem(int levelPartId)
        {
            LevelPartItem levelPartItem = GetCurrentLevelPartItem(levelPartId);

            // An unknown id does nothing.
            if (levelPartItem == null)
            {
                return;
            }
            
            // Destroying before creating leaves the part with one fresh set of environment
            // objects.
            levelPartItem.DestroyEnvironmentObjects();

            levelPartItem.CreateEnvironmentObjects();
        }
        
        private void ResetAllLevelPartItemsContents()
        {
            _activeLevelPartItems = new List<LevelPartItem>();

            foreach (KeyValuePair<int, LevelPartItem> levelPartItem in _levelPartItems) {
                levelPartItem.Value.SetLevelPartItemContentsStatus(false);			
            }
        }
        
        public void SetAppropriateLevelPartItemsContentsStatus(int levelPartId)
        {
            FindActiveLevelPartItems(levelPartId);
			
            // Example: with parts 1 to 5 and id 3, parts 2, 3 and 4 are turned on and parts 1 and
            // 5 are turned off; with id 1, only parts 1 and 2 are on.
            foreach (KeyValuePair<int, LevelPartItem> levelPartItem in _levelPartItems) {
                // The found item is tested through its implicit bool conversion, so a miss counts
                // as false.
                if (_activeLevelPartItems.Find(lpi => lpi.LevelPartId == levelPartItem.Value.LevelPartId)) {
                    levelPartItem.Value.SetLevelPartItemContentsStatus(true);
                }
                else {
                    levelPartItem.Value.SetLevelPartItemContentsStatus(false);
                }
            }
        }
        
        public void FindActiveLevelPartItems(int levelPartId)
        {
            // The window is rebuilt from scratch each call; ids with no registered part are
            // skipped, so the list holds one to three parts, or none.
            _activeLevelPartItems.Clear();

            LevelPartItem levelPartItem = null;
			
            levelPartItem = GetPreviousLevelPartItem(levelPartId);
            if (levelPartItem != null) { 
                _activeLevelPartItems.Add(levelPartItem);
            }

            levelPartItem = GetCurrentLevelPartItem(levelPartId);
            if (levelPartItem != null) {
                _activeLevelPartItems.Add(levelPartItem);
            }

            levelPartItem = GetNextLevelPartItem(levelPartId);
            if (levelPartItem != null) {
                _activeLevelPartItems.Add(levelPartItem);
            }
        }
        #endregion
    }
}
