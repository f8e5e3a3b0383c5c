/*
 * Static formulas that turn tuning values from GameData.Instance.difficultScaling into ship power,
 * upgrade costs, level difficulty, endless start waves and gold rewards. Ship power multiplies a
 * base value by level, evolve and rarity modifiers. Level rewards pass the result of
 * GetLevelDifficulty into GoldByLevel. Endless wave gold depends on the highest level reached and
 * a counter the caller holds. GameData.Instance must be set before any call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Formula : MonoBehaviour
{
	public static float GetShipPower(int shipLevel, int shipEvolve, float rarityMod)
	{
		float baseShipPower = GameData.Instance.difficultScaling.baseShipPower;



		return Mathf.Round(baseShipPower * GetShipUpgradeModifier(shipLevel) * GetShipEvolveModifier(shipEvolve) * rarityMod);
	}

	public static float GetShipEvolveModifier(int shipEvolve)
	{
		float evolvePower = GameData.Instance.difficultScaling.evolvePower;
		// Compounds per evolve step: with evolvePower 0.1 and shipEvolve 2 the result is 1.1^2 =
		// 1.21.
		return Mathf.Pow(1.0f + evolvePower, (float)shipEvolve);
	}

	public static float GetShipUpgradeModifier(int shipLevel)
	{
		// Linear in level and exactly 1 at level 1; with upgradeAmount 0.05, level 5 gives 1.2.
		return 1 + (shipLevel - 1) * GameData.Instance.difficultScaling.upgradeAmount;
	}

	public static int UpgradeShipCost(int shipLevel)
	{
		// Truncating the division and then multiplying rounds the cost down to a hundred; level 1
		// gives 800 plus about 213, which is 1013, so 1000.
		int cost = ((int)((800f + Mathf.Pow(shipLevel * 60, 1.31f)) / 100)) * 100;
		return cost;
	}

	private static int[] ShipUpgradeCostMultiplier(int level)
	{
		if (level == 1)
			return new int[2] { 0, 0 };

		if (level <= 9)
			return new int[2] { 2, 0 };

		if (level <= 19)
			return new int[2] { 2, 1 };

		if (level <= 39)
			return new int[2] { 3, -3 };

		else if (level <= 59)
			return new int[2] { 4, -6 };
		else
			return new int[2] { 5, -9 };
	}

	public static int GetLevelDifficulty(int levelNumber)
	{
		float dif = 0;

		if (levelNumber <= 0)
		{
			levelNumber = 8;
		}

		List<DifficultPair> dps = GameData.Instance.difficultScaling.difficults;
		// Scans consecutive pairs for the first range that holds the level; a level outside every
		// range leaves dif at 0.
		for (int i = 0; i < dps.Count - 1; i++)
		{
			if (levelNumber >= dps[i].level && levelNumber <= dps[i + 1].level)
			{
				dif = Static.DifficultStatCalculate(levelNumber, dps[i].level, dps[i + 1].level, dps[i].difficulty, dps[i + 1].difficulty);
				break;
			}
		}
		return (int)dif;
	}

	public static int GetEndlessStartWaveNumber(int shipLevel, int shipEvolve, float rarityMod)
	{
		// Mathf.Log with two arguments takes the logarithm in base endlessScaleFactor. The int
		// cast and the integer division by 5 snap the result to waves 1, 6, 11 and so on.
		int waveNumber = ((int)((Mathf.Log(GetShipPower(shipLevel, shipEvolve, rarityMod) / GameData.Instance.difficultScaling.endlessFirstWaveDif, GameData.Instance.difficultScaling.endlessScaleFactor) + 1 - GameData.Instance.difficultScaling.easierWaveAmount) / 5) * 5 + 1);
		return waveNumber > 0 ? waveNumber : 1;
	}

	//Reward
	public static float GoldByLevel(int level, float levelPower)
	{
		return 500 + 20 * level + 0.3f * levelPower;
	}

	public static int LevelReward(int level)
	{
		return (int)(GoldByLevel(level, GetLevelDifficulty(level)) * 0.6f);
	}

	public static float GetEndlessWaveGold(WaveType waveType, bool hasHoarder, ref int count)
	{
		float gold = 60f;
		float multiplier = 0.2f;
		// Integer division groups max levels in eights. Levels 1 to 8 give 0, so the factor 1 +
		// 0.2*(bossIndex-1) is 0.8; levels 17 to 24 give 2, so the factor is 1.2.
		int bossIndex = (GameData.Instance.dataKeeper.GetMaxLevel() - 1) / 8;

		switch (waveType)
		{
			case WaveType.Boss:
				int bgoldboss = ((int)(GameData.Instance.difficultScaling.bossWaveGold * (1 + 0.2f * (bossIndex - 1))));
				// Each earlier call adds 20% of the base: count 0 pays the base, and count 2 pays
				// 1.4 times it.
				gold = bgoldboss + count * bgoldboss * multiplier;
				break;

			case WaveType.MiniBoss:
				int bgoldminiboss = ((int)(GameData.Instance.difficultScaling.miniBossWaveGold * (1 + 0.2f * (bossIndex - 1))));
				gold = bgoldminiboss + count * bgoldminiboss * multiplier;
				break;

			case WaveType.Elite:
				int bgoldelite = ((int)(GameData.Instance.difficultScaling.eliteWaveGold * (1 + 0.2f * (bossIndex - 1))));
				gold = bgoldelite + count * bgoldelite * multiplier;
				break;
			default:
				int bgoldnormal = ((int)(GameData.Instance.difficultScaling.normalWaveGold * (1 + 0.2f * (bossIndex - 1))));
				gold = bgoldnormal + count * bgoldnormal * multiplier;
				break;
		}

		// count is incremented after it is used, so the caller's counter raises the payout of the
		// next wave.
		count++;
		if (GameData.Instance.formulaType.Equals(FormulaType.LowInflation))
		{
			gold *= 0.4f;
		}

		return gold;
	}
}
