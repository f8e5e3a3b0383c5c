/*
 * Serializable records stored in player data: owned ships, timed buffs, item counts, per-level
 * stats, daily gifts, purchases, quest and progression counters, boosters and endless rewards.
 * BuffInfo and ItemInfo keep obscured values with plain mirrors that Set and Get copy between.
 */
using UnityEngine;

[System.Serializable]
public class ShipInfo {
    public int shipId;
    public SHIP_NAME shipName;
    public int power;
    public int evolve;
    public int level;

    public ShipInfo() { }

    /// <summary>
    /// Power is computed for level 1, evolve 0 and the rarityMod of the entry keyed "Ship" plus
    /// shipId + 1 padded to two digits, so id 0 gives "Ship01" and id 9 gives "Ship10". GameData's
    /// ships must already be loaded, or the dictionary lookup throws.
    /// </summary>
    public ShipInfo(int shipId, SHIP_NAME shipName) {
        this.shipId = shipId;
        this.evolve = 0;
        this.level = 1;
        this.power = (int)Formula.GetShipPower(this.level, this.evolve, GameData.Instance.ships["Ship" + (shipId + 1).ToString("00")].rarityMod);
        this.shipName = shipName;
    }
    
    /// <summary>
    /// Takes the power as given, so no GameData lookup is needed.
    /// </summary>
    public ShipInfo(int shipId, SHIP_NAME shipName, int power) {
        this.shipId = shipId;
        this.power = power;
        this.evolve = 0;
        this.level = 1;
        this.shipName = shipName;
    }
}

[System.Serializable]
public class BuffInfo {
    public string buffName;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt realExpireTime;
    public int expireTime;
    public int startTime;
    public int totalBuffTime;

    /// <summary>
    /// Set copies the obscured expiry into the plain field, and Get copies it back.
    /// </summary>
    public void Set() {
        this.expireTime = this.realExpireTime;
    }
    public void Get() {
        this.realExpireTime = this.expireTime;
    }
}

[System.Serializable]
public class ItemInfo {
    public string itemName;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt realQuantity;
    public int quantity;

    public void Set() {
        this.quantity = this.realQuantity;
    }
    public void Get() {
        realQuantity = this.quantity;
    }
}

[System.Serializable]
public class LevelProgress {
    public int level;
    public int totalPlayedTimes;
    public int winTimes;
    public int star;

    public int oneStarCount;
    public int twoStarCount;
    public int threeStarCount;
    public int totalRevive;
}

[System.Serializable]
public class DailyGiftProgress {
    public int curDay;
    public int receiveGiftTime;
}

[System.Serializable]
public class InappData {
    public string productId;
    public float productValue;
    public float productCost;
    public int purchaseTimes;
    public int expireTime;
}

[System.Serializable]
public class DailyGiftPack {
    public string productId;
    public int remainDays;
    public int recieveCrystalTime;
}

[System.Serializable]
public class QuestCount {
    public string questMode;
    public string quest;
    public int count;
}

[System.Serializable]
public class ProgressionCount {
    public string progressionName;
    public int state;
}

[System.Serializable]
public class BoosterData {
    public int shieldBoosterCount;
    public int overloadBoosterCount;
    public int gunBoosterCount;
}

[System.Serializable]
public class EndlessRewardTracking {
    public int[] rewards;
    public int receivedRewardTime;
}
