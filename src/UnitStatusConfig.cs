/*
 * Lazily created singleton that holds one HealthBarConfig, a serializable class with no members.
 */
namespace ExpandCombatUI
{
    public class UnitStatusConfig
    {
        [System.Serializable]
        public class HealthBarConfig
        {
        }

        private HealthBarConfig _config;

        public HealthBarConfig Config
        {
            get => _config;
            set
            {
                if (_config != value)
                {
                    _config = value;
                }
            }
        }

        public UnitStatusConfig()
        {
            Config = new HealthBarConfig();
        }

        private static UnitStatusConfig _instance;

        /// <summary>
        /// Built on the first read; every later read returns that same object, whose Config starts
        /// as a new, empty HealthBarConfig.
        /// </summary>
        public static UnitStatusConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UnitStatusConfig();
                }
                return _instance;
            }
        }
    }
}
