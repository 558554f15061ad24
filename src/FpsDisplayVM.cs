using TaleWorlds.Engine.GauntletUI;
using TaleWorlds.Library;
using TaleWorlds.ScreenSystem;

namespace ExpandCombatUI
{
    /// <summary>
    /// Text layer for the FPS line. The constructor attaches its own Gauntlet layer to the screen
    /// that is on top at that moment.
    /// </summary>
    public class FpsDisplayVM : ViewModel
    {
        public FpsDisplayVM()
        {
            var layer = new GauntletLayer(1, "GauntletLayer", true);
            layer.LoadMovie("FpsDisplay", this);
            ScreenManager.TopScreen.AddLayer(layer);
            ScreenManager.TrySetFocus(layer);
        }

        /// <summary>
        /// An empty string shows nothing. The setter raises a change only when the text differs.
        /// </summary>
        private string fpsText = "";
        [DataSourceProperty]
        public string FpsText
        {
            get => fpsText;
            set
            {
                if (fpsText != value)
                {
                    fpsText = value;
                    OnPropertyChangedWithValue(value);
                }
            }
        }
    }
}
