/*
 * View model behind the PlayerStatusDisplay movie. It holds ready-made "current/max" strings for
 * the player's health, mount, shield and posture, plus a ShowBar flag, and PlayerStatuLogic writes
 * all of them on each refresh. Each setter raises a change notification only when the value
 * differs, so repeated identical writes cause no UI update.
 */
using TaleWorlds.Core.ViewModelCollection;
using TaleWorlds.Engine;
using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.GauntletUI.BaseTypes;
using TaleWorlds.GauntletUI.Data;
using TaleWorlds.Library;
using TaleWorlds.LinQuick;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.ViewModelCollection;
using TaleWorlds.ScreenSystem;

namespace ExpandCombatUI
{
    public class PlayerStatusVM : ViewModel
    {
        /// <summary>
        /// Starts as true, so the bar shows from creation until PlayerStatuLogic first finds no
        /// main agent.
        /// </summary>
        private bool showBar = true;

        /// <summary>
        /// Creates its own layer on the current top screen and loads the movie with this object as
        /// its data source, so the bindings are live as soon as construction ends.
        /// </summary>
        public PlayerStatusVM()
        {
            var layer = new GauntletLayer(1, "GauntletLayer", true);
            layer.LoadMovie("PlayerStatusDisplay", this);
            ScreenManager.TopScreen.AddLayer(layer);
            ScreenManager.TrySetFocus(layer);
        }

        [DataSourceProperty]
        public bool ShowBar
        {
            get => showBar;
            set
            {
                if (showBar != value)
                {
                    showBar = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        /// <summary>
        /// An empty string means there is nothing to show; PlayerStatuLogic writes "" when there is
        /// no mount or no shield.
        /// </summary>
        private string playerHealth = "";
        private string playerMountHealth = "";
        private string playershieldHealth = "";

        [DataSourceProperty]
        public string PlayerHealthText
        {
            get => playerHealth;
            set
            {
                if (playerHealth != value)
                {
                    playerHealth = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        [DataSourceProperty]
        public string PlayerMountHealth
        {
            get => playerMountHealth;
            set
            {
                if (playerMountHealth != value)
                {
                    playerMountHealth = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }


        [DataSourceProperty]
        public string PlayerShieldHealth
        {
            get => playershieldHealth;
            set
            {
                if (playershieldHealth != value)
                {
                    playershieldHealth = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }

        private string _playerPostureText = "";

        [DataSourceProperty]
        public string PlayerPostureText
        {
            get => _playerPostureText;
            set
            {
                if (_playerPostureText != value)
                {
                    _playerPostureText = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }
    }
}
