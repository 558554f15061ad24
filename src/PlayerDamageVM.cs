/*
 * View model for one text element that shows the main agent's last health gain. PlayerStatuLogic
 * sets PlayerDamageText, and the PlayerDamageDisplay movie bound to this object displays it.
 */
using TaleWorlds.MountAndBlade;
using TaleWorlds.Library;
using TaleWorlds.Core;
using TaleWorlds.ScreenSystem;
using TaleWorlds.Engine.GauntletUI;

namespace ExpandCombatUI
{
    public class PlayerDamageVM : ViewModel
    {
        
        private GauntletLayer layer;
        public ScreenBase sbase;
        /// <summary>
        /// Builds and shows its layer on whichever screen is on top at construction, so it has to
        /// be created while the mission screen is that screen.
        /// </summary>
        public PlayerDamageVM()
        {
            layer = new GauntletLayer(1, "GauntletLayer", true);
            layer.LoadMovie("PlayerDamageDisplay", this);
            sbase = ScreenManager.TopScreen;
            sbase.AddLayer(layer);
            ScreenManager.TrySetFocus(layer);
        }

        private string playerDamage = "";
        [DataSourceProperty]
        public string PlayerDamageText
        {
            get => playerDamage;
            set
            {
                if (playerDamage != value)
                {
                    playerDamage = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }
        
    }
}
