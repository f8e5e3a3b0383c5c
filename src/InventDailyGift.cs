/*
 * Asset holding the daily gift rows that DailyGiftConfig indexes by day.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventDailyGift : ScriptableObject {
    public List<DailyGiftCFG> listDailyGiftCfg = new List<DailyGiftCFG>();
}
