using System;
using Assets.Scripts.Helpers.Constants;
using CodeStage.AntiCheat.ObscuredTypes;
using LucaDll.Helpers.Enums;

namespace Assets.Scripts.Models.User
{
    /// <summary>
    /// The player's progress and control choice, kept in obscured prefs and read back when an
    /// instance is created.
    /// </summary>
    public class UserData
    {
        #region Private Variables

        private const int LevelCountPerEpisode = 4;
        private const string ControlSchemeKey = "ControlScheme";
        private const string LastPlayedLevelIdKey = "LastPlayedLevelId";
        private const string MaxAchievedLevelIdKey = "MaxAchievedLevelId";
        private const string IsCoinCheckDisableKey = "IsCoinCheckDisable";

        private ControlScheme _currentControlScheme;
        private int _lastPlayedLevelId;
        private int _maxAchievedLevelId;

        private static Action<ControlScheme> _controlsChanged;

        #endregion

        #region Public Variables

        /// <summary>
        /// Kept across instances: a progress reset replaces the instance, and its listeners stay.
        /// </summary>
        public event Action<ControlScheme> ControlsChanged
        {
            add => _controlsChanged += value;
            remove => _controlsChanged -= value;
        }

        /// <summary>
        /// Every change is saved and raises ControlsChanged.
        /// </summary>
        public ControlScheme CurrentControlScheme
        {
            get => _currentControlScheme;
            set
            {
                _currentControlScheme = value;
                ObscuredPrefs.SetInt(ControlSchemeKey, (int)_currentControlScheme);
                FireControlsChanged(_currentControlScheme);
            }
        }

        public CharacterTypes CurrentCharacterType => CharacterTypes.Luca1;

        public int LastPlayedLevelId
        {
            get => _lastPlayedLevelId;
            set
            {
                _lastPlayedLevelId = value;
                ObscuredPrefs.SetInt(LastPlayedLevelIdKey, _lastPlayedLevelId);
            }
        }

        /// <summary>
        /// Keeps the highest level finished, so finishing an earlier level again locks nothing.
        /// </summary>
        public int MaxAchievedLevelId
        {
            get => _maxAchievedLevelId;
            set
            {
                if (value <= _maxAchievedLevelId) return;
                _maxAchievedLevelId = value;
                ObscuredPrefs.SetInt(MaxAchievedLevelIdKey, _maxAchievedLevelId);
            }
        }

        /// <summary>
        /// Unlocks every level pin when set in prefs.
        /// </summary>
        public bool IsCoinCheckDisable { get; private set; }

        #endregion

        public UserData()
        {
            _currentControlScheme = (ControlScheme)ObscuredPrefs.GetInt(ControlSchemeKey, (int)ControlScheme.Analog);
            _lastPlayedLevelId = ObscuredPrefs.GetInt(LastPlayedLevelIdKey, 0);
            _maxAchievedLevelId = ObscuredPrefs.GetInt(MaxAchievedLevelIdKey, 0);
            IsCoinCheckDisable = ObscuredPrefs.GetBool(IsCoinCheckDisableKey, false);
        }

        #region Custom Functions

        public void SetLevelCoinAmount(int levelId, int coinAmount)
        {
            ObscuredPrefs.SetInt(GetLevelCoinAmountKey(levelId), coinAmount);
        }

        public int GetLevelCoinAmount(int levelId)
        {
            return ObscuredPrefs.GetInt(GetLevelCoinAmountKey(levelId), 0);
        }

        /// <summary>
        /// Sums the saved coins of the episode's four levels: episode e holds levels 4e+1 to 4e+4.
        /// </summary>
        public int GetEpisodeCoinAmount(EpisodeTypes episodeType)
        {
            var firstLevelId = (int)episodeType * LevelCountPerEpisode + 1;
            var coinAmount = 0;
            for (var levelId = firstLevelId; levelId < firstLevelId + LevelCountPerEpisode; levelId++)
            {
                coinAmount += GetLevelCoinAmount(levelId);
            }

            return coinAmount;
        }

        public bool IsCollectedCoinAmountEnoughToPassNextLevel(EpisodeTypes episodeType)
        {
            return GetEpisodeCoinAmount(episodeType) >= LucaConstants.TotalCoinAmountToPassEpisodeDict[episodeType];
        }

        /// <summary>
        /// Removes the saved progress, for the levels of all episodes; the control scheme is a
        /// setting and stays. The instance itself keeps its values; create a new one to read the
        /// cleared data.
        /// </summary>
        public void DeleteUserData()
        {
            ObscuredPrefs.DeleteKey(LastPlayedLevelIdKey);
            ObscuredPrefs.DeleteKey(MaxAchievedLevelIdKey);

            var levelCount = Enum.GetValues(typeof(EpisodeTypes)).Length * LevelCountPerEpisode;
            for (var levelId = 1; levelId <= levelCount; levelId++)
            {
                ObscuredPrefs.DeleteKey(GetLevelCoinAmountKey(levelId));
            }
        }

        private static string GetLevelCoinAmountKey(int levelId)
        {
            return $"LevelCoinAmount_{levelId}";
        }

        #endregion

        #region Events

        private void FireControlsChanged(ControlScheme controlScheme)
        {
            _controlsChanged?.Invoke(controlScheme);
        }

        #endregion
    }
}
