using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.Library;
using TaleWorlds.ScreenSystem;

namespace ExpandCombatUI.widgets
{
    /// <summary>
    /// Data source for the BattleInfoDisplay movie: one line with each side's troop counts. The
    /// constructor adds its own layer to the current top screen and focuses it.
    /// </summary>
    public class BattleInfoDisplayVM : ViewModel
    {
        public BattleInfoDisplayVM()
        {
            var layer = new GauntletLayer(1, "GauntletLayer", true);
            layer.LoadMovie("BattleInfoDisplay", this);
            ScreenManager.TopScreen.AddLayer(layer);
            ScreenManager.TrySetFocus(layer);
        }

        private string showValue = "";

        [DataSourceProperty]
        public string ShowValue
        {
            get => showValue;
            set
            {
                if (showValue != value)
                {
                    showValue = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }
    }
}
