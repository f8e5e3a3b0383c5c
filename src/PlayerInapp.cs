/*
 * Purchase history: totals, per-product records and active daily-gift packs.
 */
using System.Collections.Generic;

public class PlayerInapp {
    public float totalPayment;
    public float totalValues;
    public List<InappData> inappDatas = new List<InappData>();
    public List<DailyGiftPack> dailyGiftPacks = new List<DailyGiftPack>();
}
