// Stand-in for namespaces of the game that the module imports but takes no type from: one empty
// placeholder each, so that the imports resolve.
namespace Helpers { internal static class Placeholder { } }
namespace TaleWorlds.Core.ImageIdentifiers { internal static class Placeholder { } }
namespace TaleWorlds.Core.ViewModelCollection { internal static class Placeholder { } }
namespace TaleWorlds.Engine.Screens { internal static class Placeholder { } }
namespace TaleWorlds.GauntletUI.BaseTypes { internal static class Placeholder { } }
namespace TaleWorlds.GauntletUI.Data { internal static class Placeholder { } }
namespace TaleWorlds.LinQuick { internal static class Placeholder { } }
namespace TaleWorlds.ObjectSystem { internal static class Placeholder { } }
namespace TaleWorlds.MountAndBlade.GauntletUI.Widgets.Mission.NameMarker { internal static class Placeholder { } }
namespace TaleWorlds.MountAndBlade.GauntletUI.Widgets.Mission.Singleplayer { internal static class Placeholder { } }
namespace TaleWorlds.MountAndBlade.View.MissionViews.Order { internal static class Placeholder { } }
namespace TaleWorlds.MountAndBlade.ViewModelCollection.KillFeed { internal static class Placeholder { } }
