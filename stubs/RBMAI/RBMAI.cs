// Stand-in for Realistic Battle Mod's RBMAI assembly: only what the module reads by reflection and
// patches. The host fills the postures.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TaleWorlds.MountAndBlade;

namespace RBMAI
{
    public class Posture
    {
        public float posture;

        public float maxPosture;
    }

    public static class AgentPostures
    {
        public static Dictionary<Agent, Posture> values = new Dictionary<Agent, Posture>();
    }

    /// <summary>RBM's own view of the struck enemy. The getters are not inlined, so that a Harmony prefix reaches every caller.</summary>
    public class PostureVisualVM
    {
        public bool ShowEnemyStatus { [MethodImpl(MethodImplOptions.NoInlining)] get; set; } = true;

        public string EnemyName { [MethodImpl(MethodImplOptions.NoInlining)] get; set; } = "";
    }
}
