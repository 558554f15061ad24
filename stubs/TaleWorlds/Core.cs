// Stand-in for the game's TaleWorlds.Core, TaleWorlds.CampaignSystem and SandBox: only the members
// the module calls. Characters carry what the host gives them.
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;

namespace TaleWorlds.Core
{
    public enum AgentState { None, Active, Routed, Unconscious, Killed, Deleted }

    public class Banner { }

    public struct KillingBlow { }

    public abstract class GameType { }

    public class Game
    {
        public Game(GameType gameType)
        {
            GameType = gameType;
        }

        public GameType GameType { get; }
    }

    public class BasicCharacterObject
    {
        public string StringId { get; set; }

        public string Name { get; set; }

        public int Level { get; set; }

        public bool IsHero { get; set; }

        /// <summary>The troop's tier, as the host sets it.</summary>
        public int Tier { get; set; }

        public int GetBattleTier() => Tier;
    }
}

namespace TaleWorlds.CampaignSystem
{
    public class Campaign : GameType { }

    /// <summary>Armour is one figure per body part, as the host equips the troop.</summary>
    public class CharacterObject : BasicCharacterObject
    {
        public float HeadArmor, BodyArmor, ArmArmor, LegArmor, HorseArmor;

        public float GetHeadArmorSum(bool civilianEquipment = false) => HeadArmor;

        public float GetBodyArmorSum(bool civilianEquipment = false) => BodyArmor;

        public float GetArmArmorSum(bool civilianEquipment = false) => ArmArmor;

        public float GetLegArmorSum(bool civilianEquipment = false) => LegArmor;

        public float GetHorseArmorSum(bool civilianEquipment = false) => HorseArmor;

        public float GetTotalArmorSum(bool civilianEquipment = false) => HeadArmor + BodyArmor + ArmArmor + LegArmor;
    }
}

namespace SandBox.Tournaments.MissionLogics
{
    public class TournamentBehavior : MissionLogic { }
}
