/*
 * Static helpers that post quest notifications through EventDispatcher, one method per EventID, so
 * gameplay and shop code can report what happened without touching quest objects. Most pass a null
 * payload; the spend and gold methods pass the float amount, NotiKillEnemyByShip passes the ship
 * id and NotiPassWaveXEndless the wave number, both as boxed ints.
 */
using UnityEngine;

public class EventQuest
{
    public static void NotiEnemyKilled()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_ENEMY_KILLED, null);
    }

    public static void NotiHoaderKiller()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_HOADER_KILLER, null);
    }

    /// <summary>
    /// The float is boxed as the payload, so a handler that unboxes it must cast to float, not to
    /// int or double.
    /// </summary>
    public static void NotiSpendGold(float sum)
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_SPEND_GOLD, sum);
    }

    public static void NotiSpendCrystal(float sum)
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_SPEND_CRYSTAL, sum);
    }

    public static void NotiUpgrade()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_UPGRADE, null);
    }

    public static void NotiEvolve()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_EVOLVE, null);
    }

    public static void NotiGetGoodRating()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_GET_GOODRATING, null);
    }

    public static void NotiPassLevelNotRevive()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_LEVEL_NOTREVIVE, null);
    }

    public static void NotiGoldCollected(float sum)
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_GOLD_COLLECTED, sum);
    }

    public static void NotiPowerUpCollected()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_POWER_UP_COLLECTED, null);
    }

    public static void NotiPassXWaveWithShield()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_XWAVE_WITH_SHIELD, null);
    }

    public static void NotiKilledXEnemyWithOverload()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_KILLED_XENEMY_WITH_OVERLOAD, null);
    }

    /// <summary>
    /// The id is boxed as an int, so a handler comparing it must unbox it as int.
    /// </summary>
    public static void NotiKillEnemyByShip(int idShip)
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_KILL_ENEMY_BY_SHIP, idShip);
    }

    public static void NotiPassNewCampaign()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_NEWCAMPAIGN, null);
    }

    /// <summary>
    /// The wave number travels as a boxed int payload.
    /// </summary>
    public static void NotiPassWaveXEndless(int wave)
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_WAVEX_ENDLESS, wave);
    }

    public static void NotiFinishXGameQuickMode()
    {
        EventDispatcher.Instance.PostEvent(EventID.NOTI_FINISH_XGAME_QUICKMODE, null);
    }
}
