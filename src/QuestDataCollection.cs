/// <summary>
/// Collects gameplay facts for quest progress. Some calls post a QuestEventDispatcher event at
/// once; others only set per-run flags and a shield wave count that later calls read. The single
/// instance is created lazily on first access and does not belong to a scene. ResetDataPlay clears
/// all run state, while NotiUserPassLevel clears only the revive flag and the wave-time flag.
/// </summary>
public class QuestDataCollection
{
    private static QuestDataCollection instance;

    private bool isOverloadActived;

    private bool isShieldActived;

    private bool isNotPassAllWaveInTime;

    private bool isUseRevive;

    private float wavePassedWithShield;

    public static QuestDataCollection Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestDataCollection();
            }
            return instance;
        }
    }

    public void KilledEnemy(ENEMY_NAME enemyName = ENEMY_NAME.DIVER)
    {
        // Posts the current ship's id with every kill. While EnableOverload is in effect, the
        // overload kill event is posted as well.
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_ENEMY_KILLED, UIPlayerInfor.Instance.CurrentChosenShip.shipId);
        if (isOverloadActived)
        {
            QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_KILLED_XENEMY_WITH_OVERLOAD);
        }
    }

    public void KilledHoader()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_HOADER_KILLER);
    }

    private void PassWave()
    {
        if (isShieldActived)
        {
            // Counts waves passed while the shield is on. The count keeps adding up across shield
            // activations until ResetDataPlay clears it.
            wavePassedWithShield++;
        }
    }

    public void PassWaveEndlessMode()
    {
        PassWave();
        GameData.Instance.dataKeeper.SaveWavePassEndless();
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_WAVEX_ENDLESS);
    }

    public void PassWaveCampaignMode(float time)
    {
        PassWave();
        // Any one wave with a time of 26 or more blocks NOTI_PASS_WAVE_WITH_TIME for the level.
        // For wave times 20 and 30, the flag is set on the second wave.
        if (time >= 26f)
        {
            isNotPassAllWaveInTime = true;
        }
    }

    public void NotiUserPassLevel(int level)
    {
        // The revive-free and timed events are posted only if their flag was not raised since the
        // last call. Both flags are then cleared for the next level.
        if (!isUseRevive)
        {
            QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_LEVEL_NOTREVIVE, level);
        }
        if (!isNotPassAllWaveInTime)
        {
            QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_WAVE_WITH_TIME, level);
        }
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_NEWCAMPAIGN, level);
        isNotPassAllWaveInTime = false;
        isUseRevive = false;
    }

    public void EnableShield()
    {
        isShieldActived = true;
    }

    public void DisableShield()
    {
        isShieldActived = false;
        // Posts the running total, not just the waves from this activation, and leaves the total
        // as it is.
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_PASS_XWAVE_WITH_SHIELD, wavePassedWithShield);
    }

    public void EnableOverload()
    {
        isOverloadActived = true;
    }

    public void DisableOverLoad()
    {
        isOverloadActived = false;
    }

    public void CollectPowerUp()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_POWER_UP_COLLECTED);
    }

    public void PickGold()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_GOLD_COLLECTED);
    }

    public void EvolveShip()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_EVOLVE);
    }

    public void SpendCrystal(float val)
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_SPEND_CRYSTAL, val);
    }

    public void SpendGold(float val)
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_SPEND_GOLD, val);
    }

    public void UpgradeShip()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_UPGRADE);
    }

    public void KillMiniBoss()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_MINI_BOSS_KILLED);
    }

    public void KillBoss()
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_BOSS_KILLED);
    }

    public void SetGetGoodRating(int level)
    {
        QuestEventDispatcher.Instance.PostEvent(EventID.NOTI_GET_GOODRATING, level);
    }

    public void UseRevive()
    {
        isUseRevive = true;
    }

    public void ResetDataPlay()
    {
        isOverloadActived = false;
        isShieldActived = false;
        isNotPassAllWaveInTime = false;
        isUseRevive = false;
        wavePassedWithShield = 0f;
    }
}
