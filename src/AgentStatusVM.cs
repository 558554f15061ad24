using MCM.Abstractions.Base.Global;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;

namespace ExpandCombatUI
{
    /// <summary>
    /// One health bar of the UnitStatus movie: the agent's health of its maximum, its name when the
    /// name settings allow it, and whether it is the player's ally, so the bar can be coloured.
    /// UnitStatusVM places it and drops it once _isRemoved is set.
    /// </summary>
    public class AgentStatusVM : ViewModel
    {
        public Agent _agent;
        public bool _isRemoved = false;

        public AgentStatusVM(in Agent agent)
        {
            _agent = agent;
            hasMount = agent.HasMount;
            IsAlly = agent.Team.IsPlayerAlly;
            UpdateStatus();
        }

        public void OnAgentHit()
        {
            UpdateStatus();
        }

        public void OnAgentRemoved()
        {
            _isRemoved = true;
        }

        public void tick(float dt)
        {
            UpdateStatus();
        }

        public override void OnFinalize()
        {
            _agent = null;
            base.OnFinalize();
        }

        /// <summary>
        /// Health is truncated to whole numbers. The name settings are read here, so a change
        /// applies without a restart.
        /// </summary>
        private void UpdateStatus()
        {
            Health = (int)_agent.Health;
            HealthMax = (int)_agent.HealthLimit;
            bool showName = _agent.IsHero ? GlobalSettings<MCMSettings>.Instance.IsHeroShowName : GlobalSettings<MCMSettings>.Instance.IsUnitShowName;
            Name = showName ? _agent.Name : "";
        }

        private bool isEnabled = true;
        private bool isHidden = true;
        private bool hasMount;
        private float distance;
        private float screenXPosition;
        private float screenYPosition;
        private string name = "";
        private int health;
        private int healthMax;

        [DataSourceProperty]
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        /// <summary>
        /// Starts hidden, so a new bar shows only once UnitStatusVM has placed it.
        /// </summary>
        [DataSourceProperty]
        public bool IsHidden
        {
            get => isHidden;
            set
            {
                if (isHidden != value)
                {
                    isHidden = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public bool HasMount
        {
            get => hasMount;
            set
            {
                if (hasMount != value)
                {
                    hasMount = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        /// <summary>
        /// The agent's side does not change, so this is set once.
        /// </summary>
        [DataSourceProperty]
        public bool IsAlly { get; }

        [DataSourceProperty]
        public float Distance
        {
            get => distance;
            set
            {
                if (distance != value)
                {
                    distance = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public float ScreenXPosition
        {
            get => screenXPosition;
            set
            {
                if (screenXPosition != value)
                {
                    screenXPosition = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public float ScreenYPosition
        {
            get => screenYPosition;
            set
            {
                if (screenYPosition != value)
                {
                    screenYPosition = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public int Health
        {
            get => health;
            set
            {
                if (health != value)
                {
                    health = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public int HealthMax
        {
            get => healthMax;
            set
            {
                if (healthMax != value)
                {
                    healthMax = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }
    }
}
