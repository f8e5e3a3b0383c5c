/*
 * Holds tuning numbers and has no logic of its own. It keeps the difficulty rows and the
 * per-behaviour tables, then groups base values for enemy bullets, dives and stalking, ship power,
 * endless waves and the gold each wave kind gives.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The difficulty tables and base values, loaded from Resources/Data/DifficultScaling.
/// </summary>
public class DifficultScaling : ScriptableObject
{
    public List<DifficultPair> difficults = new List<DifficultPair>();
    public List<MobBehaviorDifficult> mobBehaviorDifficults = new List<MobBehaviorDifficult>();
    public float baseMod;
    public float maxMod;
    public float modChange;
    /// <summary>
    /// The lower and upper bounds of boss difficulty.
    /// </summary>
    public float minBossDifficult;
    public float maxBossDifficult;

    /// <summary>
    /// Base values for enemy shooting, diving and stalking.
    /// </summary>
    public float bulletSpeed;
    public float bulletCoolDown;
    public float maxBulletNumber;
    public float diveCoolDown;
    public float maxDiveNumber;
    public float initialSpeed;
    public float turnRate;
    public float diveAcceleration;
    public float stalkCoolDown;
    public float stalkAccel;

    /// <summary>
    /// Ship power, plus what an upgrade and an evolve add.
    /// </summary>
    public float baseShipPower;
    public float upgradeAmount;
    public float evolvePower;

    /// <summary>
    /// Difficulty of the first endless wave, how it grows, and how much easier the easier waves
    /// are.
    /// </summary>
    public float endlessFirstWaveDif;
    public float endlessScaleFactor;
    public float easierWaveAmount;

    /// <summary>
    /// Gold per wave, by wave kind from normal to boss.
    /// </summary>
    public float normalWaveGold;
    public float eliteWaveGold;
    public float miniBossWaveGold;
    public float bossWaveGold;
}
