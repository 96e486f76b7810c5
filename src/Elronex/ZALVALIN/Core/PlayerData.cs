/*
 * Keeps a player's brush counts, premium flag, first-play and tools-opened flags, and a nested set
 * of game settings, writing each change to storage as soon as it is made. Brush counts and the
 * premium flag go straight to PlayerPrefs under fixed keys. The two flags and the settings go
 * through DataManager, whose source the constructor sets to PrefsSource before anything is read.
 * GameSettings loads its saved copy if one exists and otherwise writes defaults, and
 * SetGameConfiguration overwrites it from a remote configuration and saves it again.
 */
using Elronex.Core.DataManagement;
using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
    public class PlayerData
    {
        private const string FirstTimeEntry = "FirstTimePlaying";
        private const string ToolsEntry = "HasOpenedTools";

        private bool isFirstTimePlaying;
        private bool hasOpenedTools;

        public PlayerData(int defaultValues = 3)
        {
            // The source must be set first because the GameSettings constructor and the two flag
            // reads below all go through DataManager.
            DataManager.SetSource<PrefsSource>();

            Settings = new GameSettings();
            
            // A missing key falls back to the default. With defaultValues at 3, a fresh install
            // starts with 3 splash, 3 filler and 5 finder brushes.
            SplashAmount = !PlayerPrefs.HasKey("SplashAmount") ? defaultValues : PlayerPrefs.GetInt("SplashAmount");
            FillerAmount = !PlayerPrefs.HasKey("FillerAmount") ? defaultValues : PlayerPrefs.GetInt("FillerAmount");
            FinderAmount = !PlayerPrefs.HasKey("FinderAmount") ? defaultValues + 2 : PlayerPrefs.GetInt("FinderAmount");

            // GetInt returns 0 for a missing key, so the account counts as premium only once
            // SetPremium has stored 1.
            IsPremiumAccount = PlayerPrefs.GetInt("PremiumAccount") == 1;
            // A missing entry counts as first play. Once the flag is set to false and saved, later
            // runs read false.
            IsFirstTimePlaying = !DataManager.HasEntry(FirstTimeEntry) || DataManager.GetBool(FirstTimeEntry);
            // Uses the opposite default from the line above: tools count as unopened until true
            // has been stored.
            HasOpenedTools = DataManager.HasEntry(ToolsEntry) && DataManager.GetBool(ToolsEntry);
        }

        public int SplashAmount { get; private set; }
        public int FillerAmount { get; private set; }
        public int FinderAmount { get; private set; }
        public bool IsPremiumAccount { get; private set; }

        /// <summary>
        /// Reading returns the field cached in the constructor. Setting writes through to
        /// DataManager at once, so the stored value always matches the field.
        /// </summary>
        public bool IsFirstTimePlaying
        {
            get => isFirstTimePlaying;
            set
            {
                isFirstTimePlaying = value;
                DataManager.SetBool(FirstTimeEntry, isFirstTimePlaying);
            }
        }

        public bool HasOpenedTools
        {
            get => hasOpenedTools;
            set
            {
                hasOpenedTools = value;
                DataManager.SetBool(ToolsEntry, hasOpenedTools);
            }
        }

        public GameSettings Settings { get; private set; }

        public void SetGameConfiguration(GameRemoteConfiguration config)
        {
            Settings.UpdateSettings(config);
        }

        /// <summary>
        /// Maps a brush type to its counter. A type not listed in the switch yields 0.
        /// </summary>
        public int GetBrushAmount(Playfield.BrushType type)
        {
            var amount = 0;
            switch (type)
            {
                case Playfield.BrushType.Filler:
                    amount = FillerAmount;
                    break;
                case Playfield.BrushType.Splasher:
                    amount = SplashAmount;
                    break;
                case Playfield.BrushType.Finder:
                    amount = FinderAmount;
                    break;
            }
            return amount;
        }

        /// <summary>
        /// Adds the same value to all three counts and saves each one. A negative value lowers all
        /// three.
        /// </summary>
        public void AddBrushes(int value)
        {
            SplashAmount += value;
            FillerAmount += value;
            FinderAmount += value;
            PlayerPrefs.SetInt("FillerAmount", FillerAmount);
            PlayerPrefs.SetInt("SplashAmount", SplashAmount);
            PlayerPrefs.SetInt("FinderAmount", FinderAmount);
        }

        /// <summary>
        /// Only the matching counter changes and is saved. A type not listed in the switch changes
        /// and saves nothing.
        /// </summary>
        public void AddBrush(Playfield.BrushType type)
        {
            switch (type)
            {
                case Playfield.BrushType.Filler:
                    FillerAmount += 1;
                    PlayerPrefs.SetInt("FillerAmount", FillerAmount);
                    break;
                case Playfield.BrushType.Splasher:
                    SplashAmount += 1;
                    PlayerPrefs.SetInt("SplashAmount", SplashAmount);
                    break;
                case Playfield.BrushType.Finder:
                    FinderAmount += 1;
                    PlayerPrefs.SetInt("FinderAmount", FinderAmount);
                    break;
            }
        }

        /// <summary>
        /// Works like the single-step overload but adds amount. For example, Finder with amount 2
        /// turns 5 into 7 and stores 7.
        /// </summary>
        public void AddBrush(Playfield.BrushType type, int amount)
        {
            switch (type)
            {
                case Playfield.BrushType.Filler:
                    FillerAmount += amount;
                    PlayerPrefs.SetInt("FillerAmount", FillerAmount);
                    break;
                case Playfield.BrushType.Splasher:
                    SplashAmount += amount;
                    PlayerPrefs.SetInt("SplashAmount", SplashAmount);
                    break;
                case Playfield.BrushType.Finder:
                    FinderAmount += amount;
                    PlayerPrefs.SetInt("FinderAmount", FinderAmount);
                    break;
            }
        }

        /// <summary>
        /// Does not check the count before lowering it, so calling it at 0 stores -1.
        /// </summary>
        public void RemoveBrush(Playfield.BrushType type)
        {
            switch (type)
            {
                case Playfield.BrushType.Filler:
                    FillerAmount -= 1;
                    PlayerPrefs.SetInt("FillerAmount", FillerAmount);
                    break;
                case Playfield.BrushType.Splasher:
                    SplashAmount -= 1;
                    PlayerPrefs.SetInt("SplashAmount", SplashAmount);
                    break;
                case Playfield.BrushType.Finder:
                    FinderAmount -= 1;
                    PlayerPrefs.SetInt("FinderAmount", FinderAmount);
                    break;
            }
        }

        /// <summary>
        /// Stores 1 or 0 so that the constructor's comparison with 1 reads the flag back correctly.
        /// </summary>
        public void SetPremium(bool value)
        {
            IsPremiumAccount = value;
            PlayerPrefs.SetInt("PremiumAccount", IsPremiumAccount ? 1 : 0);
        }

        /// <summary>
        /// Its private fields are marked for serialization, and the whole instance is saved and
        /// loaded as one object under SettingsEntry.
        /// </summary>
        [System.Serializable]
        public class GameSettings
        {
            private const string SettingsEntry = "ZALVALIN.GameSettings";

            [SerializeField]
            private float holdPaintDelay;
            [SerializeField]
            private float maxZoom;
            [SerializeField]
            private float zoomPanOffset;
            [SerializeField]
            private bool adsEnabled;
            [SerializeField]
            private bool bannerEnabled;
            [SerializeField]
            private int interstitialInterval;
            [SerializeField]
            private int notFinishedDelay;

            /// <summary>
            /// On first run SetDefaultValues also saves the values, so every later construction
            /// takes the load path.
            /// </summary>
            public GameSettings()
            {
                if (!DataManager.HasEntry(SettingsEntry))
                {
                    SetDefaultValues();
                }
                else
                {
                    LoadSettings();
                }
            }
            
            /// <summary>
            /// Saves at once, replacing any stored settings with the values passed in.
            /// </summary>
            public GameSettings(float holdPaintDelay, float maxZoom, float zoomPanOffset, bool adsEnabled, bool bannerEnabled, int interstitialInterval, int notFinishedDelay)
            {
                this.holdPaintDelay = holdPaintDelay;
                this.maxZoom = maxZoom;
                this.zoomPanOffset = zoomPanOffset;
                this.adsEnabled = adsEnabled;
                this.bannerEnabled = bannerEnabled;
                this.interstitialInterval = interstitialInterval;
                this.notFinishedDelay = notFinishedDelay;
                SaveSettings();
            }

            /// <summary>
            /// UpdateSettings already saves, so the settings are written twice during this
            /// constructor.
            /// </summary>
            public GameSettings(GameRemoteConfiguration remoteConfig)
            {
                UpdateSettings(remoteConfig);
                SaveSettings();
            }

            public float HoldPaintDelay => holdPaintDelay;
            public float MaxZoom => maxZoom;
            public float ZoomPanOffset => zoomPanOffset;
            public bool AdsEnabled => adsEnabled;
            public bool BannerEnabled => bannerEnabled;
            public int InterstitialInterval => interstitialInterval;
            public int NotFinishedDelay => notFinishedDelay;

            /// <summary>
            /// Copies the coloring, ads and notification values from the remote config, then saves
            /// them. A null config or a null section throws before any value is saved.
            /// </summary>
            public void UpdateSettings(GameRemoteConfiguration remoteConfig)
            {
                holdPaintDelay = remoteConfig.coloring.longtap_delay_sec;
                maxZoom = remoteConfig.coloring.zoom_max;
                zoomPanOffset = remoteConfig.coloring.zoom_pan_offset;
                adsEnabled = remoteConfig.ads.enabled;
                bannerEnabled = remoteConfig.ads.banner;
                interstitialInterval = remoteConfig.ads.interstitial_interval;
                notFinishedDelay = remoteConfig.notifications.not_finished_delay;
                SaveSettings();
            }

            /// <summary>
            /// These values apply until a remote configuration arrives. They are saved so that the
            /// next launch loads them instead of rebuilding them.
            /// </summary>
            public void SetDefaultValues()
            {
                holdPaintDelay = 0.15f;
                maxZoom = 0.8f;
                zoomPanOffset = 0.15f;
                adsEnabled = true;
                bannerEnabled = false;
                interstitialInterval = 40;
                notFinishedDelay = 40;
                SaveSettings();
            }

            private void SaveSettings()
            {
                DataManager.SaveObject(SettingsEntry, this);
            }

            /// <summary>
            /// The loaded object is a separate instance, so its values are copied field by field
            /// into this one. A newly added field must also be copied here to be restored on load.
            /// </summary>
            private void LoadSettings()
            {
                GameSettings settings = DataManager.LoadObject<GameSettings>(SettingsEntry);
                this.holdPaintDelay = settings.HoldPaintDelay;
                this.maxZoom = settings.MaxZoom;
                this.zoomPanOffset = settings.ZoomPanOffset;
                this.adsEnabled = settings.AdsEnabled;
                this.bannerEnabled = settings.BannerEnabled;
                this.interstitialInterval = settings.InterstitialInterval;
                this.notFinishedDelay = settings.NotFinishedDelay;
            }
        }
    }
}
