/*
 * Copies the ship and pilot-training entries from the upgrade asset into two dictionaries keyed by
 * array index, which also becomes each entry's id. Callers look entries up by id, by enum name or
 * by the item used as an upgrade piece. Sprite getters turn an evolve or upgrade count into a
 * sprite, and the asset is kept for its evolve backgrounds and skill count.
 * GetPercentDamageSkillAfterUpgrade computes a rounded skill damage bonus from the training
 * config.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeConfig
{
    Dictionary<int, UpgradeShip> _listUpgrade;
    Dictionary<int, UpgradeTraining> _listTraining;
    InventoryUpgradeConfig inventUpgrade;
    public UpgradeConfig (InventoryUpgradeConfig dataConfig)
    {
        inventUpgrade = dataConfig;
        _listUpgrade = new Dictionary<int, UpgradeShip>();
        _listTraining = new Dictionary<int, UpgradeTraining>();
        LoadConfigFromScripAble(dataConfig);
    }

    void LoadConfigFromScripAble(InventoryUpgradeConfig listConfig)
    {
        for (int i = 0; i < listConfig.listUpgradeConfig.Length; i++)
        {
            UpgradeShip temp = listConfig.listUpgradeConfig[i];
            // Each entry is copied field by field into a new object, so setting its id below does
            // not change the asset's own entry.
            UpgradeShip ship = new UpgradeShip();
            ship.nameShip = temp.nameShip;
            ship.base_power = temp.base_power;
            ship.max_level = temp.max_level;
            ship.max_evolve = temp.max_evolve;
            ship.num_peice_to_unlock = temp.num_peice_to_unlock;
            ship.num_peice_to_evole = temp.num_peice_to_evole;
            ship.listSpriteEvolve = temp.listSpriteEvolve;
            ship.spriteDefault = temp.spriteDefault;
            ship.spritePreShow = temp.spritePreShow;
            ship.spriteSelected = temp.spriteSelected;
            ship.itemNamePieceForUpgrade = temp.itemNamePieceForUpgrade;

            // The array index becomes both id and key, so ids run from 0 to Length-1 in the
            // asset's order.
            ship.id = i;
            _listUpgrade.Add(i, ship);
        }

        for (int i = 0; i < listConfig.listTraining.Length; i++)
        {
            UpgradeTraining temp = listConfig.listTraining[i];
            UpgradeTraining traning = new UpgradeTraining();
            traning.nameSkill = temp.nameSkill;
            traning.num_upgrade = temp.num_upgrade;
            traning.max_upgrade = temp.max_upgrade;
            traning.num_card_to_upgrade = temp.num_card_to_upgrade;
            traning.level = temp.level;
            traning.max_level = temp.max_level;
            traning.base_power = temp.base_power;
            traning.spriteDefault = temp.spriteDefault;
            traning.listSpriteUpGrade = temp.listSpriteUpGrade;
            traning.num_card_to_unlock = temp.num_card_to_unlock;
            traning.base_percent_damage_inc_after_upgrade = temp.base_percent_damage_inc_after_upgrade;
            traning.description = temp.description;
            traning.itemNameForUpgrade = temp.itemNameForUpgrade;
            traning.base_gold_to_up_level = temp.base_gold_to_up_level;
            traning.id = i;
            _listTraining.Add(i, traning);
        }
    }

    public int GetSumShip()
    {
        return _listUpgrade.Count;
    }

    public float GetInforGoldToUpLevelSkill(int level, int idSkill)
    {
        return _listTraining[idSkill].base_gold_to_up_level;
    }

    public int GetIdShipFromName(SHIP_NAME shipName)
    {
        // Linear scan that returns the id of the first match found, or -1 when no ship has that
        // name.
        foreach (KeyValuePair<int, UpgradeShip> item in _listUpgrade)
        {
            if (item.Value.nameShip == shipName)
            {
                return item.Value.id;
            }
        }
        return -1;
    }

    public int GetIdSkillFromName(PILOT_SKILL skillName)
    {

        // Linear scan that returns the id of the first match found, or -1 when no skill has that
        // name.
        foreach (KeyValuePair<int, UpgradeTraining> item in _listTraining)
        {
            if (item.Value.nameSkill == skillName)
            {
                return item.Value.id;
            }
        }
        return -1;
    }

    public int GetSumCardToUpGradeSkill(int idSkill, int numUpgrade)
    {
        return _listTraining[idSkill].num_card_to_upgrade;
    }
   
    /// <summary>
    /// Returns null for an unknown id. The sprite getters below index the dictionary directly and
    /// throw KeyNotFoundException instead.
    /// </summary>
    public UpgradeShip GetShipConfig(int idShip)
    {
        if (_listUpgrade.ContainsKey(idShip))
        {
            return _listUpgrade[idShip];
        }
        return null;
    }

    /// <summary>
    /// Finds the ship whose upgrade piece is this item, or null if there is none.
    /// </summary>
    public UpgradeShip GetShipConfigFromPieceName(ITEM_NAME pieceShip)
    {
        foreach(KeyValuePair<int, UpgradeShip> item in _listUpgrade)
        {
            if (item.Value.itemNamePieceForUpgrade == pieceShip)
            {
                return item.Value;
            }
        }
        return null;
    }

    public UpgradeTraining GetSkillConfig(int idSkill)
    {
        if (_listTraining.ContainsKey(idSkill))
        {
            return _listTraining[idSkill];
        }
        return null;
    }

    /// <summary>
    /// Finds the skill upgraded with this item, or null if there is none.
    /// </summary>
    public UpgradeTraining GetSKillConfigFromPieceName(ITEM_NAME pieceSkill)
    {
        foreach (KeyValuePair<int, UpgradeTraining> item in _listTraining)
        {
            if (item.Value.itemNameForUpgrade == pieceSkill)
            {
                return item.Value;
            }
        }
        return null;
    }

    public UpgradeTraining GetTrainingUpgrade(int idTraining)
    {
        if (_listTraining.ContainsKey(idTraining))
        {
            return _listTraining[idTraining];
        }
        return null;
    }

    /// <summary>
    /// Clamps the index into the background list: with four backgrounds, 7 becomes 3 and -2 becomes
    /// 0.
    /// </summary>
    public Sprite GetSpriteBackForEvole(int numEvole)
    {
        if (numEvole < 0)
        {
            numEvole = 0;
        }
        if (numEvole > inventUpgrade.listBackGroundNumerEvole.Count - 1)
        {
            numEvole = inventUpgrade.listBackGroundNumerEvole.Count - 1;
        }

        return inventUpgrade.listBackGroundNumerEvole[numEvole];
    }

    /// <summary>
    /// An evolve count of 0 gives spriteDefault; a count of n gives listSpriteEvolve[n-1], so a
    /// count of 2 reads index 1.
    /// </summary>
    public Sprite GetSpriteEvoleShip(int idShip, int numerEvole)
    {
        if (numerEvole == 0)
        {
            return _listUpgrade[idShip].spriteDefault;
        }
        numerEvole--;
        return _listUpgrade[idShip].listSpriteEvolve[numerEvole];
    }

    /// <summary>
    /// Same mapping for skills: 0 gives spriteDefault and n gives listSpriteUpGrade[n-1].
    /// </summary>
    public Sprite GetSpriteUpgradeSkill(int idSkill, int numerEvole)
    {
        if (numerEvole == 0)
        {
            return _listTraining[idSkill].spriteDefault;
        }
        numerEvole--;
        return _listTraining[idSkill].listSpriteUpGrade[numerEvole];
    }

    public Sprite GetSpriteDefaultShip(int idShip)
    {
        return _listUpgrade[idShip].spriteDefault;
    }

    public Sprite GetSpritePreShow(int idShip)
    {
        return _listUpgrade[idShip].spritePreShow;
    }

    public Sprite GetSpriteShipSelected(int idShip)
    {
        return _listUpgrade[idShip].spriteSelected;
    }

    public Sprite GetSpriteDefaultSkill(int idSkill)
    {
        return _listTraining[idSkill].spriteDefault;
    }

    /// <summary>
    /// Counts the source array, which matches the dictionary size because every element is added
    /// once.
    /// </summary>
    public int GetSumSkill()
    {
        return inventUpgrade.listTraining.Length;
    }

    /// <summary>
    /// Exposes the live dictionary, so changes made by callers affect every later lookup.
    /// </summary>
    public Dictionary<int, UpgradeShip> dicShipConfig
    {
        get { return _listUpgrade; }
    }

    public float GetPercentDamageAfterUpLevel()
    {
        return 0;
    }

    public float GetPercentDamageAfterEvolve()
    {
        return 0;
    }

    /// <summary>
    /// The result is the base percent times num_upgrade times level, with a level of 0 or below
    /// treated as 1, then rounded by Mathf.Round. For example, base 1.5, num_upgrade 3 and level 0
    /// give 4.5, which rounds to the even value 4.
    /// </summary>
    public float GetPercentDamageSkillAfterUpgrade(int idSkill, int num_upgrade, int level)
    {
        if (level <= 0)
            level = 1;

        float num = _listTraining[idSkill].base_percent_damage_inc_after_upgrade;
        num = num*num_upgrade;

        float percentDamageIncreaseAfterUpgrade = num * level;
        return Mathf.Round(percentDamageIncreaseAfterUpgrade);
    }

    /// <summary>
    /// Exposes the live training dictionary, with the same sharing as dicShipConfig.
    /// </summary>
    public Dictionary<int, UpgradeTraining> dicTrainConfig
    {
        get { return _listTraining; }
    }
}
