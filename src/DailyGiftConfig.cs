/*
 * Wraps the daily gift asset so callers read gift rows by zero-based day. Each DailyGiftCFG row
 * holds a localized day-label key, the reward item and its amount.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyGiftCFG {
    public string strDay;
    public ITEM_NAME nameReward;
    public float sumReward;
}

public class DailyGiftConfig {
    InventDailyGift _inventGift;
    public DailyGiftConfig(InventDailyGift giftConfig) {
        _inventGift = giftConfig;
    }

    public List<DailyGiftCFG> GetListDailyGift() {
        return _inventGift.listDailyGiftCfg;
    }

    /// <summary>
    /// day is zero-based and must not be negative, because only the upper bound is checked.
    /// Example: with 7 entries, day 6 returns the last gift and day 7 returns null.
    /// </summary>
    public DailyGiftCFG GetGiftConfig(int day) {
        if (day < _inventGift.listDailyGiftCfg.Count) {
            return _inventGift.listDailyGiftCfg[day];
        }
        return null;
    }
}
