/// <summary>
/// Plain data for one owned skill plus its key templates; UIPlayerData replaces @?@ with the skill
/// name to save and load each field.
/// </summary>
public class OwnedSkill
{
    public PILOT_SKILL nameSkill;
    public int idSkill;
    public float power;
    public int level;
    public int num_upgrade;

    public static string KEY_STORE_SKILL = "skill_@?@";
    public static string KEY_STORE_NAME_SKILL = "skill_@?@_name";
    public static string KEY_STORE_POWER_SKILL = "skill_@?@_power";
    public static string KEY_STORE_LEVEL_SKILL = "skill_@?@_level";
    public static string KEY_STORE_NUM_UPGRADE = "skill_@?@_num_upgrade";
}
