/*
 * Holds the data a Gauntlet view binds to for a status panel about one targeted enemy: name,
 * health, mount, shield, armor and posture values, plus flags that choose which bars to show. This
 * class computes none of these values. Other code assigns the public properties, and each setter
 * stores the value and raises OnPropertyChanged so the bound view redraws. Most setters skip the
 * notification when the value is unchanged; TargetArmorText and TargetShieldHealth notify on every
 * assignment. TargetHealthText and ShowTargetArmorBar are worked out on each read rather than
 * stored.
 */
using MCM.Abstractions.Base.Global;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;

namespace ExpandCombatUI
{
    public class TargetEnemyStatusVM : ViewModel
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string targetName = "";

        [DataSourceProperty]
        public string TargetName
        {
            get => targetName;
            set
            {
                if (targetName != value)
                {
                    targetName = value;
                    OnPropertyChanged(nameof(TargetName));
                }
            }
        }

        /// <summary>
        /// Built from the stored health fields on each read, with a leading space and parentheses,
        /// so health 45 and max 100 give " (45/100)". It has no setter, so the TargetHealth and
        /// TargetHealthMax setters raise its change notification themselves. Any new value that
        /// feeds this text must do the same.
        /// </summary>
        public string TargetHealthText => ($" ({targetHealth}/{targetHealthMax})");

        private bool showTargetStatusBar = false;
        [DataSourceProperty]
        public bool ShowTargetStatusBar
        {
            get => showTargetStatusBar;
            set
            {
                if (showTargetStatusBar != value)
                {
                    showTargetStatusBar = value;
                    OnPropertyChanged(nameof(ShowTargetStatusBar));
                }
            }
        }

        private string targetArmorText = "";
        [DataSourceProperty]
        public string TargetArmorText
        {
            get => targetArmorText;
            // Unlike most setters here, this one has no equality check, so every assignment raises
            // a change notification, even with the same text.
            set
            {
                targetArmorText = value;
                OnPropertyChanged(nameof(TargetArmorText));
            }
        }

        private int targetHealth = 100;
        [DataSourceProperty]
        public int TargetHealth
        {
            get => targetHealth;
            set
            {
                if (targetHealth != value)
                {
                    targetHealth = value;
                    OnPropertyChanged(nameof(TargetHealth));
                    // The combined health text depends on this field, so it is announced too.
                    // Without this line the displayed "(x/y)" would keep the old health.
                    OnPropertyChanged(nameof(TargetHealthText));
                }
            }
        }

        private int targetHealthMax = 100;
        [DataSourceProperty]
        public int TargetHealthMax
        {
            get => targetHealthMax;
            set
            {
                if (targetHealthMax != value)
                {
                    targetHealthMax = value;
                    OnPropertyChanged(nameof(TargetHealthMax));
                    OnPropertyChanged(nameof(TargetHealthText));
                }
            }
        }

        /// <summary>
        /// The mount value starts at 50 against a maximum of 100 until real values are assigned.
        /// </summary>
        private int targetMountHealth = 50;
        [DataSourceProperty]
        public int TargetMountHealth
        {
            get => targetMountHealth;
            set
            {
                if (targetMountHealth != value)
                {
                    targetMountHealth = value;
                    OnPropertyChanged(nameof(TargetMountHealth));
                }
            }
        }

        private int targetMountHealthMax = 100;
        [DataSourceProperty]
        public int TargetMountHealthMax
        {
            get => targetMountHealthMax;
            set
            {
                if (targetMountHealthMax != value)
                {
                    targetMountHealthMax = value;
                    OnPropertyChanged(nameof(TargetMountHealthMax));
                }
            }
        }

        private int targetShieldHealth = 50;
        [DataSourceProperty]
        public int TargetShieldHealth
        {
            get => targetShieldHealth;
            set
            {
                // This one is assigned without an equality check, so repeated equal values still
                // notify.
                targetShieldHealth = value;
                OnPropertyChanged(nameof(TargetShieldHealth));
            }
        }

        private int targetShieldHealthMax = 100;
        [DataSourceProperty]
        public int TargetShieldHealthMax
        {
            get => targetShieldHealthMax;
            set
            {
                if (targetShieldHealthMax != value)
                {
                    targetShieldHealthMax = value;
                    OnPropertyChanged(nameof(TargetShieldHealthMax));
                }
            }
        }

        private bool showTargetShieldBar = false;
        [DataSourceProperty]
        public bool ShowTargetShieldBar
        {
            get => showTargetShieldBar;
            set
            {
                if (showTargetShieldBar != value)
                {
                    showTargetShieldBar = value;
                    OnPropertyChanged(nameof(ShowTargetShieldBar));
                }
            }
        }

        private bool showTargetMonutBar = false;
        /// <summary>
        /// The view binds to this property by name, so a rename must be matched in the bound view.
        /// </summary>
        [DataSourceProperty]
        public bool ShowTargetMonutBar
        {
            get => showTargetMonutBar;
            set
            {
                if (showTargetMonutBar != value)
                {
                    showTargetMonutBar = value;
                    OnPropertyChanged(nameof(ShowTargetMonutBar));
                }
            }
        }

        /// <summary>
        /// Read live from the MCM global settings on every get and never announced through
        /// OnPropertyChanged in this class. A settings change reaches the view only when the view
        /// reads the property again.
        /// </summary>
        [DataSourceProperty]
        public bool ShowTargetArmorBar => GlobalSettings<MCMSettings>.Instance.IsTargetEnemyArmorStatusBars;

        private int targetPosture = 0;
        [DataSourceProperty]
        public int TargetPosture
        {
            get => targetPosture;
            set
            {
                if (targetPosture != value)
                {
                    targetPosture = value;
                    OnPropertyChanged(nameof(TargetPosture));
                }
            }
        }

        private int targetPostureMax = 100;
        [DataSourceProperty]
        public int TargetPostureMax
        {
            get => targetPostureMax;
            set
            {
                if (targetPostureMax != value)
                {
                    targetPostureMax = value;
                    OnPropertyChanged(nameof(TargetPostureMax));
                }
            }
        }

        private bool showTargetPosture = false;
        [DataSourceProperty]
        public bool ShowTargetPosture
        {
            get => showTargetPosture;
            set
            {
                if (showTargetPosture != value)
                {
                    showTargetPosture = value;
                    OnPropertyChanged(nameof(ShowTargetPosture));
                }
            }
        }
        /// <summary>
        /// Sets nothing, so every value comes from the field initializers above until other code
        /// assigns the properties.
        /// </summary>
        public TargetEnemyStatusVM()
        {
        }
    }
}
