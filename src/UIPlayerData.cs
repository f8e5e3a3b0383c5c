/*
 * Player data holder with a list of owned skills and two quest-history arrays. The constructor
 * sizes each array to its action count with every entry set to 1, then loads skills from GameData.
 * SaveSkill writes the skills back under keys built from each skill's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPlayerData 
{
    public List<OwnedSkill> listSkill;

    public int[] arrHisQuestInGame, arrHisQuestOutGame;

    public UIPlayerData()
    {
        listSkill = new List<OwnedSkill>();

        arrHisQuestInGame = new int[GQuestInGame.SUM_ACTION];
        for (int i = 0; i < arrHisQuestInGame.Length; i++)
        {
            arrHisQuestInGame[i] = 1;
        }
        arrHisQuestOutGame = new int[GQuestOutGame.SUM_ACTION];
        for (int i = 0; i < arrHisQuestOutGame.Length; i++)
        {
            arrHisQuestOutGame[i] = 1;
        }
        // Loading reads the UIConfig upgrade config through GetSkill.
        LoadUserData();
    }
    public void UpdateData()
    {
        SaveSkill();
    }

    void LoadUserData()
    {
        GetSkill();
    }

    public void SaveSkill()
    {
        for (int i = 0; i < listSkill.Count; i++)
        {
            OwnedSkill oS = listSkill.ToArray()[i];
            // Keys are templates with @?@ replaced by the skill name, for example skill_X_level
            // for a skill named X; GetSkill builds the same four keys.
            string key_skill = OwnedSkill.KEY_STORE_SKILL.Replace("@?@", oS.nameSkill.ToString());
            string key_level = OwnedSkill.KEY_STORE_LEVEL_SKILL.Replace("@?@", oS.nameSkill.ToString());
            string key_power = OwnedSkill.KEY_STORE_POWER_SKILL.Replace("@?@", oS.nameSkill.ToString());
            string key_num_upgrade = OwnedSkill.KEY_STORE_NUM_UPGRADE.Replace("@?@", oS.nameSkill.ToString());

            // The skill key stores the id, and its presence alone marks the skill as owned when
            // loading.
            GameData.Instance.AddValue(key_skill, oS.idSkill);
            GameData.Instance.AddValue(key_level, oS.level);
            GameData.Instance.AddValue(key_num_upgrade, oS.num_upgrade);
            GameData.Instance.AddValue(key_power, oS.power);
        }
    }

    void GetSkill()
    {
        // Only skills listed in the training config can load, at most one per config entry.
        foreach (KeyValuePair<int, UpgradeTraining> cfg in UIConfig.Instance.GetUpgradeConfig().dicTrainConfig)
        {
            string key_skill = OwnedSkill.KEY_STORE_SKILL.Replace("@?@", cfg.Value.nameSkill.ToString());
            string key_level = OwnedSkill.KEY_STORE_LEVEL_SKILL.Replace("@?@", cfg.Value.nameSkill.ToString());
            string key_power = OwnedSkill.KEY_STORE_POWER_SKILL.Replace("@?@", cfg.Value.nameSkill.ToString());
            string key_num_upgrade = OwnedSkill.KEY_STORE_NUM_UPGRADE.Replace("@?@", cfg.Value.nameSkill.ToString());

            if (GameData.Instance.NodeHasKey(key_skill))
            {
                OwnedSkill oS = new OwnedSkill();
                // A missing level, upgrade count or power defaults to 0.
                oS.level = GameData.Instance.GetNodeIntValue(key_level, 0);
                oS.nameSkill = cfg.Value.nameSkill;
                oS.num_upgrade = GameData.Instance.GetNodeIntValue(key_num_upgrade, 0);
                oS.power = GameData.Instance.GetNodeFloatValue(key_power, 0);
                // The id comes from the config by name, not from the value stored under the skill
                // key.
                oS.idSkill = UIConfig.Instance.GetUpgradeConfig().GetIdSkillFromName(oS.nameSkill);
                listSkill.Add(oS);
            }
        }
    }
}
