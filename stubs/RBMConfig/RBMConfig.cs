// Stand-in for Realistic Battle Mod's RBMConfig assembly: only the two posture switches that the
// module reads by reflection.
namespace RBMConfig
{
    public static class RBMConfig
    {
        public static bool postureEnabled;

        public static bool postureGUIEnabled;
    }
}
