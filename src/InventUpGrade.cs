/*
 * Holds per-ship and per-pilot-skill upgrade settings: the item spent to upgrade, unlock and
 * evolve thresholds, level caps, base power and sprites.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UpgradeShip
{
    /// <summary>
    /// Hidden in the Inspector, so it cannot be edited in the asset even though the public field is
    /// still serialized.
    /// </summary>
    [HideInInspector]
    public int id;
    public SHIP_NAME nameShip;
    public ITEM_NAME itemNamePieceForUpgrade;
    
    public Sprite spriteDefault;
    public Sprite spritePreShow;
    public Sprite spriteSelected;
    
    public List<Sprite> listSpriteEvolve;

    public int base_power = 1000;
    public int max_level = 10;
    public int num_peice_to_unlock = 10;
    public int num_peice_to_evole = 10;
    public int max_evolve = 3;
}

[System.Serializable]
public class UpgradeTraining
{
    [HideInInspector]
    public int id;
    public PILOT_SKILL nameSkill;
    public ITEM_NAME itemNameForUpgrade;
    public int num_upgrade;
    public int max_upgrade;
    public int num_card_to_unlock;
    public int num_card_to_upgrade;
    public int level;
    public int max_level;
    public float base_power;
    public string description = string.Empty;
    /// <summary>
    /// Fields with initializers give new Inspector entries a starting value; the others start at
    /// zero.
    /// </summary>
    public float base_gold_to_up_level = 10000;
    public float base_percent_damage_inc_after_upgrade = 5f;
    public Sprite spriteDefault;
    public List<Sprite> listSpriteUpGrade;
}
