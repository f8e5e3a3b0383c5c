/*
 * Holds a player's save state in six sections: player data, ships, progress, in-app purchases,
 * tracking and pilot training. Each section goes through the same cycle: New* builds defaults, and
 * Load* reads its numbered file, decrypts it and deserializes it. Load* falls back to New* when
 * the text is empty or any exception occurs. Get*Json and Set*FromJson move the same encrypted
 * JSON in and out as strings, and Save*1 serializes, encrypts and writes it back. Mutators call
 * the unsuffixed Save* methods, which write nothing, so disk writes happen in the Save*1 methods
 * that SaveAllData and NewForTest call.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;
using System;
using SimpleJSON;

/// <summary>
/// File names per section are "00" player data, "01" ships, "02" progress, "03" in-app purchases,
/// "04" tracking and "05" pilot training. All of them live in Static.strPathSavedRData unless a
/// loader is given a url.
/// </summary>
public class DataKeeper
{
	/// <summary>
	/// Sections stay null until the constructor loads them. A DataKeeper built with justNew true
	/// must be filled through ClearData or the Set*FromJson methods before other members are used,
	/// since those members dereference these fields directly.
	/// </summary>
	private PlayerData playerData;
	private PlayerShip playerShip;
	private PlayerProgress playerProgress;
	private PlayerInapp playerInapp;
	private TrackingData trackingData;
	private PilotTraining pilotTraining;

	/// <summary>
	/// With justNew false, the "isfirsttimeinit" GameData node picks the path. When it is 1, the
	/// PlayerPrefs key "cloned" is set to 1 and the cheat flag chooses between NewForTest and
	/// LoadData; any other value just loads. With justNew true nothing is loaded.
	/// </summary>
	public DataKeeper (bool justNew = false)
	{
		if (!justNew) {
			if (GameData.Instance.GetNodeIntValue ("isfirsttimeinit", 0) == 1) {
				PlayerPrefs.SetInt ("cloned", 1);

				if (Static.useCheatData) {
					NewForTest ();
				} else {
					LoadData ();
				}
			} else {
				LoadData ();
			}
		}
	}

	/// <summary>
	/// Rebuilds all six sections from defaults in memory; ClearData is its public entry. The
	/// previous files on disk are replaced only when SaveAllData runs.
	/// </summary>
	private void NewData ()
	{
		NewPlayerData ();
		NewPlayerShip ();
		NewPlayerProgress ();
		NewPlayerInapp ();
		NewTrackingData ();
		NewPilotTraining ();
	}

	/// <summary>
	/// Each loader falls back to its own defaults independently, so one unreadable file resets only
	/// that section while the others keep their saved values.
	/// </summary>
	private void LoadData ()
	{
		LoadPlayerData ();
		LoadPlayerShip ();
		LoadPlayerProgress ();
		LoadPlayerInapp ();
		LoadTrackingData ();
		LoadPilotTraining ();
	}

	/// <summary>
	/// Writes the six sections to files "00" through "05" under Static.strPathSavedRData. Player
	/// data and pilot training run Set before being serialized.
	/// </summary>
	public void SaveAllData ()
	{
		SavePlayerData1 ();
		SavePlayerShip1 ();
		SavePlayerProgress1 ();
		SavePlayerInapp1 ();
		SaveTrackingData1 ();
		SavePilotTraining1 ();
	}

	public void ClearData ()
	{
		NewData ();
	}

	/// <summary>
	/// Player data comes from the regular save path, while the other five sections are read from
	/// "01" to "05" under "/SaveData/". These five deserializations have no try/catch, so a decrypt
	/// or parse failure propagates to the caller. Every section is then written back to the regular
	/// save path.
	/// </summary>
	public void NewForTest ()
	{
		LoadPlayerData ();
		playerShip = JsonConvert.DeserializeObject<PlayerShip> (LoadForTest ("01"));
		playerProgress = JsonConvert.DeserializeObject<PlayerProgress> (LoadForTest ("02"));
		playerInapp = JsonConvert.DeserializeObject<PlayerInapp> (LoadForTest ("03"));
		trackingData = JsonConvert.DeserializeObject<TrackingData> (LoadForTest ("04"));
		pilotTraining = JsonConvert.DeserializeObject<PilotTraining> (LoadForTest ("05"));

		// In cheat mode the loaded pilot training gets 1000 training cards before the write-back.
		if (Static.useCheatData) {
			pilotTraining.realTrainingCard = 1000;
			pilotTraining.Set ();
		}

		SavePlayerData1 ();
		SavePlayerShip1 ();
		SavePlayerProgress1 ();
		SavePlayerInapp1 ();
		SaveTrackingData1 ();
		SavePilotTraining1 ();
	}

	/// <summary>
	/// Reads fileName plus ".txt" from the "/SaveData/" folder through SaveLoad.LoadJSON and
	/// returns the decrypted text. For example, "03" reads the in-app purchase test file.
	/// </summary>
	private string LoadForTest (string fileName)
	{
		return Static.Decrypt (SaveLoad.LoadJSON ("/SaveData/", fileName + ".txt"));
	}

	#region PlayerData

	/// <summary>
	/// A new player starts with 8 crystals and 100 gold (9999 and 999999 in cheat mode), no free
	/// revives and one free supply box. The buff and item lists must exist before the AddItem calls
	/// below, because AddItem searches and appends to itemInfos.
	/// </summary>
	private void NewPlayerData ()
	{
		playerData = new PlayerData ();
		// Vang va kim cuong
		if (Static.useCheatData) {
			playerData.realCrystal = 9999;
			playerData.realGold = 999999;
		} else {
			playerData.realCrystal = 8;
			playerData.realGold = 100;
		}
		playerData.totalStar = 0;

        // Power up
        playerData.buffInfos = new List<BuffInfo> ();

		// Vat pham
		playerData.itemInfos = new List<ItemInfo> ();

		// Booster
		playerData.booster = new BoosterData ();
        playerData.numberFreeRevive = 0;
        playerData.numberFreeSupplyBox = 1;

		// Starter ship pieces: cheat mode grants 10 Valiant pieces and 100 of each other listed
		// ship. Otherwise the player gets 9 Valiant, 2 Spitfire, 1 Redtail and 1 Fizard.
		if (Static.useCheatData) {
		AddItem (ITEM_NAME.VALIANT_PIECES.ToString(), 10);
		AddItem (ITEM_NAME.SPITFIRE_PIECES.ToString(), 100);
		AddItem (ITEM_NAME.TEMPEST_PIECES.ToString(), 100);
		AddItem (ITEM_NAME.PROXIMO_PIECES.ToString(), 100);
		AddItem (ITEM_NAME.FIZARD_PIECES.ToString(), 100);
		AddItem (ITEM_NAME.REDTAIL_PIECES.ToString(), 100);
		AddItem (ITEM_NAME.CORVUS_PIECES.ToString(), 100);
		AddItem (ITEM_NAME.CRYO_PIECES.ToString(), 100);
		} else {
		// tao vat pham pices
		AddItem (ITEM_NAME.VALIANT_PIECES.ToString(), 9);
		AddItem (ITEM_NAME.SPITFIRE_PIECES.ToString(), 2);
		AddItem (ITEM_NAME.REDTAIL_PIECES.ToString(), 1);
		AddItem (ITEM_NAME.FIZARD_PIECES.ToString(), 1);
		}

		SavePlayerData ();
	}

	/// <summary>
	/// Set runs before serialization, matching SavePlayerData1, so the returned string has the same
	/// form as file "00" and can be passed to SetPlayerDataFromJson.
	/// </summary>
	public string GetPlayerDataJson ()
	{
		playerData.Set ();
		return Static.Encrypt (JsonConvert.SerializeObject (playerData));
	}

	/// <summary>
	/// Accepts the encrypted string produced by GetPlayerDataJson. Empty input, or any failure
	/// during decrypt, parse or Get, replaces the data with new defaults instead of throwing. After
	/// deserializing, Get is called on the data and on each buff and item entry, the same sequence
	/// LoadPlayerData uses.
	/// </summary>
	public void SetPlayerDataFromJson (string json)
	{
		if (json == string.Empty) {
			NewPlayerData ();
		} else {
			try {
				json = Static.Decrypt (json);
				playerData = JsonConvert.DeserializeObject<PlayerData> (json);
				playerData.Get ();
				for (int i = 0; i < playerData.buffInfos.Count; i++) {
					playerData.buffInfos [i].Get ();
				}
				for (int i = 0; i < playerData.itemInfos.Count; i++) {
					playerData.itemInfos [i].Get ();
				}
			} catch (Exception e) {
				NewPlayerData ();
				Debug.Log (e.Message);
			}
		}

		SavePlayerData ();
	}

	public void SavePlayerData ()
	{
	}

	/// <summary>
	/// Writes file "00": Set, serialize, encrypt, then SaveLoad.SaveText into
	/// Static.strPathSavedRData.
	/// </summary>
	public void SavePlayerData1 ()
	{
		playerData.Set ();
		string json = JsonConvert.SerializeObject (playerData);
		json = Static.Encrypt (json);
		SaveLoad.SaveText (Static.strPathSavedRData, "00", json);
	}

	/// <summary>
	/// url overrides the folder, and an empty url uses Static.strPathSavedRData. Empty file text is
	/// treated as no save yet and yields the defaults from NewPlayerData.
	/// </summary>
	public void LoadPlayerData (string url = "")
	{
		string saveData = SaveLoad.LoadText (url == string.Empty ? Static.strPathSavedRData : url, "00");
		if (saveData == string.Empty) {
			NewPlayerData ();
		} else {
			try {
				saveData = Static.Decrypt (saveData);
				playerData = JsonConvert.DeserializeObject<PlayerData> (saveData);
				playerData.Get ();
				for (int i = 0; i < playerData.buffInfos.Count; i++) {
					playerData.buffInfos [i].Get ();
				}
				for (int i = 0; i < playerData.itemInfos.Count; i++) {
					playerData.itemInfos [i].Get ();
				}
			} catch (Exception e) {
				NewPlayerData ();
				Debug.Log (e.Message);
			}
		}
	}

	/// <summary>
	/// Mirrors the current crystal and gold balances into GameData under the keys "crystal" and
	/// "gold"; AddGold and AddCrystal call it after each successful change.
	/// </summary>
	private void FakePlayerDataInfo ()
	{
		GameData.Instance.AddValue ("crystal", Crystal);
		GameData.Instance.AddValue ("gold", Gold);
	}

	// * New supply shop

	public int GetNumberItemRemainSupplyShop (ITEM_NAME item_name)
	{
		// Supply shop stock lookup. Currencies, the three boosters, free revives, supply boxes and
		// training cards read their own counters. Any other item falls back to its ItemInfo
		// quantity, which is 0 for items never added. The currency cases read playerData.crystal
		// and playerData.gold, not the real* fields that the Gold and Crystal properties return.
		int sum = 0;
		switch (item_name) {
            case ITEM_NAME.CRYSTAL_SMALL_AMOUNT:
		    sum = playerData.crystal;
		    break;
        case ITEM_NAME.GOLD_SMALL_AMOUNT:
		    sum = playerData.gold;
		    break;
        case ITEM_NAME.OVERLOAD_BOOST:
		    sum = playerData.booster.overloadBoosterCount;
		    break;
        case ITEM_NAME.DAMAGE_BOOST:
		    sum = playerData.booster.gunBoosterCount;
		    break;
        case ITEM_NAME.SHIELD_BOOST:
		    sum = playerData.booster.shieldBoosterCount;
		    break;
        case ITEM_NAME.FREE_REVIVE:			
			sum = playerData.numberFreeRevive;
			break;
		case ITEM_NAME.SUPPLY_BOX:			
			sum = playerData.numberFreeSupplyBox;
			break;

		case ITEM_NAME.TRAINING_CARD:
		    // Training cards live in pilot training and are read here through
		    // GameData.Instance.dataKeeper rather than this instance's own pilotTraining field.
		    sum = GameData.Instance.dataKeeper.TrainingCardAmount;
		    break;

		default:
			sum = GetItemQuantity (item_name.ToString());
			break;
		}

		return sum;
	}

	// Vang
	public int Gold {
		get {
			return playerData.realGold;
		}
	}

	/// <summary>
	/// Positive values always succeed; a negative value succeeds only when the balance covers it.
	/// Example: with realGold 50, AddGold(-80) logs, returns false and leaves 50, while
	/// AddGold(-50) leaves 0. A success also refreshes the GameData mirror.
	/// </summary>
	public bool AddGold (int value)
	{
		if (value < 0 && playerData.realGold < Mathf.Abs (value)) {
			Debug.Log ("Not Enough Gold");
			return false;
		}
		playerData.realGold += value;
		SavePlayerData ();
		FakePlayerDataInfo ();
		return true;
	}

	public int Crystal {
		get {
			return playerData.realCrystal;
		}
	}

	/// <summary>
	/// Same rule as AddGold applied to realCrystal: a spend larger than the balance returns false
	/// and changes nothing.
	/// </summary>
	public bool AddCrystal (int value)
	{
		if (value < 0 && playerData.realCrystal < Mathf.Abs (value)) {
			Debug.Log ("Not Enough Crystal");
			return false;
		}
		playerData.realCrystal += value;
		SavePlayerData ();
		FakePlayerDataInfo ();
		return true;
    }

	public bool IsFirstReviveFree {
		get {
			return playerData.realFirstReviveFree;
		}
	}

	// Power up
	public BuffInfo GetBuffInfo (string buffName)
	{
		// Returns the first buff entry whose name matches exactly, or null when none exists. The
		// buff methods below create entries on demand when this returns null.
		return playerData.buffInfos.Where (bi => bi.buffName.Equals (buffName)).FirstOrDefault ();
	}

	/// <summary>
	/// Creates the entry when it is absent, then zeroes its start, expiry and accumulated time, so
	/// GetBuffRemainTime reports 0 afterwards.
	/// </summary>
	public void ResetBuff (string buffName)
	{
		BuffInfo buffInfo = GetBuffInfo (buffName);
		if (buffInfo == null) {
			buffInfo = new BuffInfo ();
			buffInfo.buffName = buffName;
			playerData.buffInfos.Add (buffInfo);
		}
		buffInfo.startTime = 0;
		buffInfo.realExpireTime = 0;
		buffInfo.totalBuffTime = 0;
		buffInfo.Set ();
		SavePlayerData ();
	}

	/// <summary>
	/// Hours convert to whole seconds, so 1.5 becomes 5400. An expired buff restarts from now
	/// (startTime = now, expiry = now + 5400). An active buff has its expiry pushed 5400 seconds
	/// later and keeps its startTime. totalBuffTime accumulates every addition either way.
	/// </summary>
	public void AddBuffTime (string buffName, float hour)
	{
		BuffInfo buffInfo = GetBuffInfo (buffName);
		if (buffInfo == null) {
			buffInfo = new BuffInfo ();
			buffInfo.buffName = buffName;
			buffInfo.totalBuffTime = 0;
			buffInfo.realExpireTime = 0;
			playerData.buffInfos.Add (buffInfo);
		}

		int addTimes = (int)(hour * 60 * 60);
		if (buffInfo.realExpireTime < Static.CurrentTimeInSecond) {
			buffInfo.startTime = Static.CurrentTimeInSecond;
			buffInfo.realExpireTime = Static.CurrentTimeInSecond + addTimes;
		} else {
			buffInfo.realExpireTime += addTimes;
		}
		buffInfo.totalBuffTime += addTimes;
		buffInfo.Set ();
		SavePlayerData ();
	}

	/// <summary>
	/// Seconds left until realExpireTime, clamped to 0 once that time has passed; unknown buffs
	/// report 0.
	/// </summary>
	public int GetBuffRemainTime (string buffName)
	{
		BuffInfo buffInfo = GetBuffInfo (buffName);
		if (buffInfo != null) {
			int remainTime = buffInfo.realExpireTime - Static.CurrentTimeInSecond;
			return remainTime >= 0 ? remainTime : 0;
		}
		return 0;
	}

	/// <summary>
	/// Converts the remaining seconds to hours: 5400 seconds gives 1.5.
	/// </summary>
	public float GetBuffRemainHour (string buffName)
	{
		int remainTime = GetBuffRemainTime (buffName);
		return ((remainTime / 60f) / 60f);
	}

	/// <summary>
	/// Fraction of the current window still left, measured against expiry minus startTime. Example:
	/// start 1000, expiry 6400 and now 3700 give 2700 / 5400 = 0.5. Extending an active buff widens
	/// the denominator, because startTime is kept.
	/// </summary>
	public float GetBuffRemainPercentage (string buffName)
	{
		BuffInfo buffInfo = GetBuffInfo (buffName);
		if (buffInfo != null) {
			int remainTime = GetBuffRemainTime (buffName);
			int total = buffInfo.realExpireTime - buffInfo.startTime;
			return remainTime / (float)total;
		}
		return 0;
	}

	// Item
	public ItemInfo GetItemInfo (string itemName)
	{
		return playerData.itemInfos.Where (ii => ii.itemName.Equals (itemName)).FirstOrDefault ();
	}

	/// <summary>
	/// Creates the entry with quantity 0 when absent, then adds quantity. A negative quantity
	/// subtracts and is not clamped. Set runs after every change.
	/// </summary>
	public void AddItem (string itemName, int quantity)
	{
		ItemInfo itemInfo = GetItemInfo (itemName);
		if (itemInfo == null) {
			itemInfo = new ItemInfo ();
			itemInfo.itemName = itemName;
			itemInfo.realQuantity = 0;
			playerData.itemInfos.Add (itemInfo);
		}
		itemInfo.realQuantity += quantity;
		itemInfo.Set ();
		SavePlayerData ();
	}

	/// <summary>
	/// Returns 0 for items never added, so callers cannot tell an unknown item from one used up.
	/// </summary>
	public int GetItemQuantity (string itemName)
	{
		ItemInfo itemInfo = GetItemInfo (itemName);
		if (itemInfo != null) {
			return itemInfo.realQuantity;
		}
		return 0;
	}

	// Booster shield
	public void AddBoosterShield (int value = 1)
	{
		playerData.booster.shieldBoosterCount += value;
		SavePlayerData ();
	}

	/// <summary>
	/// Consumption clamps at zero: with 1 shield booster, ConsumeShieldBooster(3) leaves 0 rather
	/// than -2. The overload and gun booster methods below follow the same rule, and the Add
	/// methods have no upper bound.
	/// </summary>
	public void ConsumeShieldBooster (int value = 1)
	{
		playerData.booster.shieldBoosterCount -= value;
		if (playerData.booster.shieldBoosterCount < 0) {
			playerData.booster.shieldBoosterCount = 0;
		}
		SavePlayerData ();
	}

	public int BoosterShieldCount {
		get {
			return playerData.booster.shieldBoosterCount;
		}
    }

    // Booster overload
    public void AddBoosterOverload(int value = 1) {
        playerData.booster.overloadBoosterCount += value;
        SavePlayerData();
    }

    public void ConsumeOverloadBooster(int value = 1) {
        playerData.booster.overloadBoosterCount -= value;
        if (playerData.booster.overloadBoosterCount < 0) {
            playerData.booster.overloadBoosterCount = 0;
        }
        SavePlayerData();
    }

    public int BoosterOverloadCount {
        get {
            return playerData.booster.overloadBoosterCount;
        }
    }

    // Booster gun
    public void AddBoosterGun(int value = 1) {
        playerData.booster.gunBoosterCount += value;
        SavePlayerData();
    }

    public void ConsumeGunBooster(int value = 1) {
        playerData.booster.gunBoosterCount -= value;
        if (playerData.booster.gunBoosterCount < 0) {
            playerData.booster.gunBoosterCount = 0;
        }
        SavePlayerData();
    }

    public int BoosterGunCount {
        get {
            return playerData.booster.gunBoosterCount;
        }
    }

    public void AddFreeRevive(int value) {
        playerData.numberFreeRevive += value;
        SavePlayerData();
    }

    public int GetNumberFreeRevive() {
        return playerData.numberFreeRevive;
    }

    /// <summary>
    /// A new player starts with one free supply box; this adds value to that count.
    /// </summary>
    public void AddFreeSupplyBox(int value) {
        playerData.numberFreeSupplyBox += value;
        SavePlayerData();
    }

    public int GetNumberSupplyBox() {
        return playerData.numberFreeSupplyBox;
    }

    #endregion

    #region PlayerShip

    /// <summary>
    /// A new save owns one ship, VALIANT with shipId 0, whose power is
    /// difficultScaling.baseShipPower truncated to int.
    /// </summary>
    private void NewPlayerShip ()
	{
		playerShip = new PlayerShip ();

		// Create ship VALIANT
		ShipInfo shipInfo = new ShipInfo (0, SHIP_NAME.VALIANT, (int)GameData.Instance.difficultScaling.baseShipPower);
		playerShip.ships.Add (shipInfo);
		SavePlayerShip ();
	}

	/// <summary>
	/// Unlike player data and pilot training, ship data has no Set or Get step, so the object is
	/// serialized as it is.
	/// </summary>
	public string GetPlayerShipJson ()
	{
		return Static.Encrypt (JsonConvert.SerializeObject (playerShip));
	}

	/// <summary>
	/// Empty or unreadable input falls back to a fresh ship list containing only the starter ship.
	/// </summary>
	public void SetPlayerShipFromJson (string json)
	{
		if (json == string.Empty) {
			NewPlayerShip ();
		} else {
			try {
				json = Static.Decrypt (json);
				playerShip = JsonConvert.DeserializeObject<PlayerShip> (json);
			} catch (Exception e) {
				Debug.Log (e.Message);
				NewPlayerShip ();
			}
		}
		SavePlayerShip ();
	}

	public void SavePlayerShip ()
	{
	}

	public void SavePlayerShip1 ()
	{
		string json = JsonConvert.SerializeObject (playerShip);
		json = Static.Encrypt (json);		
		SaveLoad.SaveText (Static.strPathSavedRData, "01", json);
	}

	/// <summary>
	/// Reads file "01" with the same folder and fallback rules as LoadPlayerData, but with no Get
	/// step.
	/// </summary>
	public void LoadPlayerShip (string url = "")
	{
		string saveData = SaveLoad.LoadText (url == string.Empty? Static.strPathSavedRData : url, "01");
		if (saveData == string.Empty) {
			NewPlayerShip ();
		} else {
			try {
				saveData = Static.Decrypt (saveData);
				playerShip = JsonConvert.DeserializeObject<PlayerShip> (saveData);
			} catch (Exception e) {
				Debug.Log (e.Message);
				NewPlayerShip ();
			}
		}
	}

	// Update info
	private void FakeShipInfo (ShipInfo shipInfo)
	{
		// Each template's "@?@" is replaced by the ship name. VALIANT gives "ship_VALIANT",
		// "ship_VALIANT_level", "ship_VALIANT_evolve" and "ship_VALIANT_power". ClonePlayerShip
		// reads the first three of these key formats back.
		string nameFormatKey = "ship_@?@";
		string levelFormatKey = "ship_@?@_level";
		string evoleFormatKey = "ship_@?@_evolve";
		string powerFormatKey = "ship_@?@_power";
		GameData.Instance.AddValue (nameFormatKey.Replace ("@?@", shipInfo.shipName.ToString ()), shipInfo.shipName.ToString ());
		GameData.Instance.AddValue (levelFormatKey.Replace ("@?@", shipInfo.shipName.ToString ()), shipInfo.level);
		GameData.Instance.AddValue (evoleFormatKey.Replace ("@?@", shipInfo.shipName.ToString ()), shipInfo.evolve);
		GameData.Instance.AddValue (powerFormatKey.Replace ("@?@", shipInfo.shipName.ToString ()), shipInfo.power);
	}

	/// <summary>
	/// Appends the ship without checking for an existing entry with the same id, so a repeated
	/// unlock adds a second entry and the id lookups return the first. The ship is built with the
	/// two-argument ShipInfo constructor, unlike the starter ship, which gets an explicit power.
	/// </summary>
	public ShipInfo UnlockShip (int shipId, SHIP_NAME shipName)
	{
		ShipInfo shipInfo = new ShipInfo (shipId, shipName);
		playerShip.ships.Add (shipInfo);
		SavePlayerShip ();
		// Update info
		FakeShipInfo (shipInfo);
		return shipInfo;
	}

	/// <summary>
	/// Finds the first ship with shipId, raises evolve by one and recomputes power from level,
	/// evolve and the ship config's rarityMod; it returns false when no ship matches. The config
	/// key is "Ship" plus shipId + 1 as two digits, so id 0 reads "Ship01" and id 11 reads
	/// "Ship12".
	/// </summary>
	public bool EvolveShip (int shipId)
	{
		bool result = false;
		for (int i = 0; i < playerShip.ships.Count; i++) {
			if (playerShip.ships [i].shipId.Equals (shipId)) {
				playerShip.ships [i].evolve++;
				playerShip.ships [i].power = (int)Formula.GetShipPower (playerShip.ships [i].level, playerShip.ships [i].evolve, GameData.Instance.ships ["Ship" + (playerShip.ships [i].shipId + 1).ToString ("00")].rarityMod);
				result = true;
				SavePlayerShip ();
				// Update info
				FakeShipInfo (playerShip.ships [i]);
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Same lookup and power recalculation as EvolveShip, but raises level instead of evolve.
	/// </summary>
	public bool UpgradeShip (int shipId)
	{
		bool result = false;
		for (int i = 0; i < playerShip.ships.Count; i++) {
			if (playerShip.ships [i].shipId.Equals (shipId)) {
				playerShip.ships [i].level++;
				playerShip.ships [i].power = (int)Formula.GetShipPower (playerShip.ships [i].level, playerShip.ships [i].evolve, GameData.Instance.ships ["Ship" + (playerShip.ships [i].shipId + 1).ToString ("00")].rarityMod);
				result = true;
				SavePlayerShip ();
				// Update info
				FakeShipInfo (playerShip.ships [i]);
				break;
			}
		}
		return result;
	}

	public ShipInfo GetShipInfo (int shipId)
	{
		return playerShip.ships.Where (ship => ship.shipId.Equals (shipId)).FirstOrDefault ();
	}

	public ShipInfo GetShipInfo (SHIP_NAME shipName)
	{
		return playerShip.ships.Where (ship => ship.shipName.Equals (shipName)).FirstOrDefault ();
	}

	/// <summary>
	/// Level here, and evolve in the next method, report 0 for ships the player does not own.
	/// </summary>
	public int GetShipLevel (int shipId)
	{
		ShipInfo shipInfo = GetShipInfo (shipId);
		if (shipInfo != null) {
			return shipInfo.level;
		}
		return 0;
	}

	public int GetShipEvolve (int shipId)
	{
		ShipInfo shipInfo = GetShipInfo (shipId);
		if (shipInfo != null) {
			return shipInfo.evolve;
		}
		return 0;
	}

	/// <summary>
	/// Returns the live list, so callers that add or remove entries change the ship data that
	/// SavePlayerShip1 writes.
	/// </summary>
	public List<ShipInfo> GetListShips ()
	{
		return playerShip.ships;
	}

	#endregion

	#region PlayerProgress

	/// <summary>
	/// Fresh progress has no level records and selects ship 0, the starter VALIANT created by
	/// NewPlayerShip.
	/// </summary>
	private void NewPlayerProgress ()
	{
		playerProgress = new PlayerProgress ();
		playerProgress.levelProgress = new List<LevelProgress> ();
		playerProgress.weeklyPassedEndlessWaves = 0;
		playerProgress.lastPlayedLevel = 0;
		playerProgress.maxEndlessPassedWave = 0;
		playerProgress.currentSelectedShipId = 0;
		SavePlayerProgress ();
	}

	public string GetPlayerProgressJson ()
	{
		return Static.Encrypt (JsonConvert.SerializeObject (playerProgress));
	}

	/// <summary>
	/// Empty or unreadable input resets progress to defaults rather than throwing.
	/// </summary>
	public void SetPlayerProgressFromJson (string json)
	{
		if (json == string.Empty) {
			NewPlayerProgress ();
		} else {
			try {
				json = Static.Decrypt (json);
				playerProgress = JsonConvert.DeserializeObject<PlayerProgress> (json);
			} catch (Exception e) {
				NewPlayerProgress ();
				Debug.Log (e.Message);
			}
		}

		SavePlayerProgress ();
	}

	public void SavePlayerProgress ()
	{
	}

	public void SavePlayerProgress1 ()
	{
		string json = JsonConvert.SerializeObject (playerProgress);
		json = Static.Encrypt (json);
		SaveLoad.SaveText (Static.strPathSavedRData, "02", json);
	}

	/// <summary>
	/// Reads file "02"; no Get step is applied after deserializing.
	/// </summary>
	public void LoadPlayerProgress (string url = "")
	{
		string saveData = SaveLoad.LoadText (url == string.Empty ? Static.strPathSavedRData : url, "02");
		if (saveData == string.Empty) {
			NewPlayerProgress ();
		} else {
			try {
				saveData = Static.Decrypt (saveData);
				playerProgress = JsonConvert.DeserializeObject<PlayerProgress> (saveData);
			} catch (Exception e) {
				NewPlayerProgress ();
				Debug.Log (e.Message);
			}
		}
	}

	/// <summary>
	/// Mirrors one level's play count, best star and win count into GameData keys such as
	/// "krc_campaign_star_lv_3". ClonePlayerProgress reads the same key formats.
	/// </summary>
	private void FakePlayerProgress (LevelProgress levelProgress)
	{
		string pathTimesPlayed = "krc_campaign_times_played_lv_@id@";
		string pathStar = "krc_campaign_star_lv_@id@";
		string pathTimesWin = "krc_campaign_times_win_lv_@id@";
		GameData.Instance.AddValue (pathTimesPlayed.Replace ("@id@", levelProgress.level.ToString ()), levelProgress.totalPlayedTimes);
		GameData.Instance.AddValue (pathStar.Replace ("@id@", levelProgress.level.ToString ()), levelProgress.star);
		GameData.Instance.AddValue (pathTimesWin.Replace ("@id@", levelProgress.level.ToString ()), levelProgress.winTimes);
	}

	/// <summary>
	/// Returns the first record for the level, or null. The methods below create a record on first
	/// contact.
	/// </summary>
	public LevelProgress GetLevelProgress (int level)
	{
		return playerProgress.levelProgress.Where (lp => lp.level.Equals (level)).FirstOrDefault ();
	}

	/// <summary>
	/// Counts an attempt. An existing record gets totalPlayedTimes + 1; an absent one is created
	/// with one play and zero wins and stars. The level is also stored as last played.
	/// UpdateLevelProgress does not add a play to an existing record, so this call is what counts
	/// later attempts.
	/// </summary>
	public void PlayLevel (int level)
	{
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			levelProgress.totalPlayedTimes++;
		} else {
			levelProgress = new LevelProgress ();
			levelProgress.level = level;
			levelProgress.totalPlayedTimes = 1;
			levelProgress.winTimes = 0;
			levelProgress.star = 0;
			levelProgress.oneStarCount = 0;
			levelProgress.twoStarCount = 0;
			levelProgress.threeStarCount = 0;
			playerProgress.levelProgress.Add (levelProgress);
		}
		playerProgress.lastPlayedLevel = level;
		SavePlayerProgress ();
	}

	/// <summary>
	/// Counts a revive on the level, creating a record with zero plays when none exists, and marks
	/// the level as last played.
	/// </summary>
	public void SetCountReviveLevel(int level) {
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			levelProgress.totalRevive++;
		} else {
			levelProgress = new LevelProgress ();
			levelProgress.level = level;
			levelProgress.totalPlayedTimes = 0;
			levelProgress.winTimes = 0;
			levelProgress.star = 0;
			levelProgress.oneStarCount = 0;
			levelProgress.twoStarCount = 0;
			levelProgress.threeStarCount = 0;
			levelProgress.totalRevive = 1;
			playerProgress.levelProgress.Add (levelProgress);
		}
		playerProgress.lastPlayedLevel = level;
		SavePlayerProgress ();
	}

	/// <summary>
	/// True until SetCountReviveLevel has run for the level, including for levels that have no
	/// record at all.
	/// </summary>
	public bool IsFirstReviveLevel(int level) {
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			return levelProgress.totalRevive == 0 ? true : false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Records a finished run. For an existing record, a win adds to winTimes, and only the first
	/// win raises currentPlayableLevel by one. The best star is kept, playerData.totalStar is
	/// recomputed as the sum of best stars over all records, and the bucket for this run's star (1,
	/// 2 or 3) is counted. Example: best 2 and a 3-star run make star 3, add one to threeStarCount
	/// and raise totalStar by 1.
	/// </summary>
	public void UpdateLevelProgress (int level, bool result, int star)
	{
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			if (result) {
				levelProgress.winTimes++;
				if (levelProgress.winTimes.Equals (1)) {
					playerProgress.currentPlayableLevel += 1;
				}
			}
			if (star > levelProgress.star) {
				levelProgress.star = star;
			}
			playerData.totalStar = 0;
			for (int i = 0; i < playerProgress.levelProgress.Count; i++) {
				playerData.totalStar += playerProgress.levelProgress [i].star;
			}
			switch (star) {
			case 1:
				levelProgress.oneStarCount++;
				break;
			case 2:
				levelProgress.twoStarCount++;
				break;
			case 3:
				levelProgress.threeStarCount++;
				break;
			}
		} else {
			// No record yet (PlayLevel was not called first). One play is recorded, and a win
			// raises currentPlayableLevel only when the level equals it. totalStar is increased by
			// this run's star rather than recomputed.
			levelProgress = new LevelProgress ();
			levelProgress.level = level;
			levelProgress.totalPlayedTimes = 1;
			if (result) {
				levelProgress.winTimes = 1;
				if (level == playerProgress.currentPlayableLevel) {
					playerProgress.currentPlayableLevel += 1;
				}
			} else {
				levelProgress.winTimes = 0;
			}
			levelProgress.star = star;
			switch (star) {
			case 1:
				levelProgress.oneStarCount++;
				break;
			case 2:
				levelProgress.twoStarCount++;
				break;
			case 3:
				levelProgress.threeStarCount++;
				break;
			}
			playerProgress.levelProgress.Add (levelProgress);
			playerData.totalStar += star;
		}
		SavePlayerProgress ();
		FakePlayerProgress (levelProgress);
	}

	/// <summary>
	/// Levels up to and including currentPlayableLevel are open: with currentPlayableLevel 4, level
	/// 4 is playable and level 5 is not.
	/// </summary>
	public bool IsLevelPlayable (int level)
	{
		return level <= playerProgress.currentPlayableLevel;
	}

	public int LastPlayedLevel ()
	{
		return playerProgress.lastPlayedLevel;
	}
	
	/// <summary>
	/// Play count of the last played level, or 0 when that level has no record.
	/// </summary>
	public int LastPlayedLevelTotalPlayTimes()
	{
		return GetLevelPlayedTimes(LastPlayedLevel());
	}

	public int GetStarRatingByLevel (int level)
	{
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			return levelProgress.star;
		}
		return 0;
	}

	/// <summary>
	/// How many runs of the level earned exactly star stars. Star values outside 1 to 3 and unknown
	/// levels give 0.
	/// </summary>
	public int GetStarRatingCountByLevel (int level, int star)
	{
		LevelProgress levelProgress = GetLevelProgress (level);
		int count = 0;
		if (levelProgress != null) {
			switch (star) {
			case 1:
				count = levelProgress.oneStarCount;
				break;
			case 2:
				count = levelProgress.twoStarCount;
				break;
			case 3:
				count = levelProgress.threeStarCount;
				break;
			default:
				break;
			}
		}
		return count;
	}

	public int GetLevelWinTime (int level)
	{
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			return levelProgress.winTimes;
		}
		return 0;
	}

	public int GetLevelPlayedTimes (int level)
	{
		LevelProgress levelProgress = GetLevelProgress (level);
		if (levelProgress != null) {
			return levelProgress.totalPlayedTimes;
		}
		return 0;
	}

	/// <summary>
	/// Sums the best stars from the progress records on every read, separately from the
	/// playerData.totalStar that UpdateLevelProgress maintains.
	/// </summary>
	public int TotalStar {
		get {
			int total = 0;
			for (int i = 0; i < playerProgress.levelProgress.Count; i++) {
				total += playerProgress.levelProgress [i].star;
			}
			return total;
		}
	}

	/// <summary>
	/// CreateNewWeeklyQuestTime calls this, so the weekly endless count restarts with each weekly
	/// quest cycle.
	/// </summary>
	public void ResetWeeklyPassedEndlessWaves ()
	{
		playerProgress.weeklyPassedEndlessWaves = 0;
		SavePlayerProgress ();
	}

	public void SaveWavePassEndless ()
	{
		playerProgress.weeklyPassedEndlessWaves++;
		SavePlayerProgress ();
	}

	/// <summary>
	/// Keeps the maximum: a wave not above the stored record is ignored and nothing is saved.
	/// </summary>
	public void SaveHighestEndlessPassedWave (int wave)
	{
		if (wave > playerProgress.maxEndlessPassedWave) {
			playerProgress.maxEndlessPassedWave = wave;
			SavePlayerProgress ();
		}
	}

	public int GetHighestEndlessPassedWave ()
	{
		return playerProgress.maxEndlessPassedWave;
	}

	public int GetWeeklyTotalPassedEndless ()
	{
		return playerProgress.weeklyPassedEndlessWaves;
	}
	
	/// <summary>
	/// Raises the session counter without calling a save method; SavePlayerProgress1 writes it with
	/// the rest of progress.
	/// </summary>
	public void NewSession()
	{
		playerProgress.sessionCount++;
	}
	
	public int GetSessionCount()
	{
		return playerProgress.sessionCount;
	}

	/// <summary>
	/// Returns true when the id was already used and leaves state unchanged. Otherwise it records
	/// the id and returns false, so each id reports false only on its first call.
	/// </summary>
	public bool UseLootBox(int lootBoxId)
	{
		if(playerProgress.usedLootBoxIds.Contains(lootBoxId))
		{
			return true;
		}
		
		playerProgress.usedLootBoxIds.Add(lootBoxId);
		
		SavePlayerProgress();

		return false;
	}

	public int GetMaxLevel()
	{
		return playerProgress.currentPlayableLevel;
	}

	public void SetCurrentSelectedShipId (int shipId)
	{
		playerProgress.currentSelectedShipId = shipId;
		SavePlayerProgress ();
	}

	public int CurrentSelectedShipId{ 

		get
		{
			return playerProgress.currentSelectedShipId;
		}
	} 

	#endregion

	#region Inapp
	/// <summary>
	/// Starts with zero totals and empty purchase and daily gift lists.
	/// </summary>
	private void NewPlayerInapp ()
	{
		playerInapp = new PlayerInapp ();
		playerInapp.totalPayment = 0f;
		playerInapp.totalValues = 0f;
		playerInapp.inappDatas = new List<InappData> ();
		playerInapp.dailyGiftPacks = new List<DailyGiftPack>();
		SavePlayerInapp ();
	}

	public string GetPlayerInappJson ()
	{
		return Static.Encrypt (JsonConvert.SerializeObject (playerInapp));
	}

	public void SetPlayerInappFromJson (string json)
	{
		if (json == string.Empty) {
			NewPlayerInapp ();
		} else {
			try {
				json = Static.Decrypt (json);
				playerInapp = JsonConvert.DeserializeObject<PlayerInapp> (json);
			} catch (Exception e) {
				NewPlayerInapp ();
				Debug.Log (e.Message);
			}
		}

		SavePlayerInapp ();
	}

	/// <summary>
	/// Reads file "03" with the same folder and fallback rules as the other loaders.
	/// </summary>
	private void LoadPlayerInapp (string url = "")
	{
		string saveData = SaveLoad.LoadText (url == string.Empty? Static.strPathSavedRData : url, "03");
		if (saveData == string.Empty) {
			NewPlayerInapp ();
		} else {
			try {
				saveData = Static.Decrypt (saveData);
				playerInapp = JsonConvert.DeserializeObject<PlayerInapp> (saveData);
			} catch (Exception e) {
				NewPlayerInapp ();
				Debug.Log (e.Message);
			}
		}
	}

	private void SavePlayerInapp ()
	{
	}

	private void SavePlayerInapp1 ()
	{
		string json = JsonConvert.SerializeObject (playerInapp);
		json = Static.Encrypt (json);
		SaveLoad.SaveText (Static.strPathSavedRData, "03", json);
	}
	
	/// <summary>
	/// Purchase creates at most one record per productId, so the first match is the product's
	/// record.
	/// </summary>
	private InappData GetInappData (string productId)
	{
		return playerInapp.inappDatas.Where (id => id.productId.Equals (productId)).FirstOrDefault ();
	}

	public bool IsProductPurchased (string productId)
	{
		return (GetInappData (productId) != null);
	}

	/// <summary>
	/// Accumulates per-product counters and the overall payment and value totals. expireDays picks
	/// the expiry rule: negative stores -1 for a one-time purchase, and 0 stores 0 for no expiry. A
	/// positive value adds whole seconds, so 7 days is 604800; an expired pack starts from now, and
	/// an active one is extended from its current expiry.
	/// </summary>
	public void Purchase (string productId, float value, float price, float expireDays = 0f)
	{
		InappData inappData = GetInappData (productId);
		if (inappData == null) {
			inappData = new InappData ();
			inappData.expireTime = 0;
			inappData.productCost = 0;
			inappData.productValue = 0;
			inappData.purchaseTimes = 0;
			inappData.productId = productId;
			playerInapp.inappDatas.Add (inappData);
		}

		inappData.purchaseTimes++;
		inappData.productValue += value;
		inappData.productCost += price;

		if (expireDays < 0) {
			// Buy 1 time
			inappData.expireTime = -1;
		} else if (expireDays == 0) {
			// Non expire
			inappData.expireTime = 0;
		} else {
			if (inappData.expireTime < Static.CurrentTimeInSecond) {
				inappData.expireTime = (int)(Static.CurrentTimeInSecond + expireDays * 24 * 60 * 60);
			} else {
				inappData.expireTime += (int)(expireDays * 24 * 60 * 60);
			}
		}

		playerInapp.totalPayment += price;
		playerInapp.totalValues += value;

		SavePlayerInapp ();
	}

	public float GetTotalPayment ()
	{
		return playerInapp.totalPayment;
	}

	public float GetTotalValue ()
	{
		return playerInapp.totalValues;
	}

	public float GetProductPayment (string productId)
	{
		InappData inappData = GetInappData (productId);
		if (inappData != null) {
			return inappData.productCost;
		}
		return 0f;
	}

	public float GetProductValues (string productId)
	{
		InappData inappData = GetInappData (productId);
		if (inappData != null) {
			return inappData.productValue;
		}
		return 0f;
	}

	public int GetProductPurchaseTimes (string productId)
	{
		InappData inappData = GetInappData (productId);
		if (inappData != null) {
			return inappData.purchaseTimes;
		}
		return 0;
	}

        /// <summary>
        /// Returns false (not expired) for one-time purchases (expireTime below 0) and for packs
        /// whose expiry is still ahead of Static.CurrentTimeInSecond. It returns true for products
        /// never bought and whenever expireTime is not ahead of the current time, which, with a
        /// positive current time, includes a stored 0.
        /// </summary>
        public bool CheckExpiredPack(string productId)
        {
            InappData inappData = GetInappData(productId);
            if (inappData != null)
            {
                if (inappData.expireTime < 0 )
                {
                    return false;
                }
                else
                    if (inappData.expireTime - Static.CurrentTimeInSecond > 0)
                {
                    return false;
                }
            }
            return true;
        }

	// daily gift pack
	public void PurchaseDailyGiftPack(string productId, int rewardDays)
        {
            // Creates or reuses the product's gift record, sets the remaining days to rewardDays
            // and stamps recieveCrystalTime with the start of the current local day. Example: a
            // purchase at 15:30:20 stores the seconds from 1970-01-01 to 00:00:00 of that date, so
            // day counting starts from midnight.
            DailyGiftPack dailyGiftPack = playerInapp.dailyGiftPacks.Where(dgp => dgp.productId.Equals(productId)).FirstOrDefault();
            if (dailyGiftPack == null)
            {
                dailyGiftPack = new DailyGiftPack();
                dailyGiftPack.productId = productId;
                playerInapp.dailyGiftPacks.Add(dailyGiftPack);
            }
            dailyGiftPack.remainDays = rewardDays;
            DateTime currentTime = DateTime.Now;
            TimeSpan span = new TimeSpan(currentTime.Hour, currentTime.Minute, currentTime.Second);
            currentTime = currentTime.Subtract(span);
            dailyGiftPack.recieveCrystalTime = (int)(currentTime - new DateTime(1970, 1, 1)).TotalSeconds;

            SaveTrackingData();
        }

        /// <summary>
        /// Restamps the receive time to today's midnight and subtracts daysRecieved from the
        /// remaining days, clamped at 0; a product without a gift record is ignored. Example: 5
        /// days left and 3 received leave 2, while 2 left and 3 received leave 0.
        /// </summary>
        public void RecieveDailyCrystal(string productId, int daysRecieved)
        {
            DailyGiftPack dailyGiftPack = playerInapp.dailyGiftPacks.Where(dgp => dgp.productId.Equals(productId)).FirstOrDefault();
            if (dailyGiftPack != null)
            {
                DateTime currentTime = DateTime.Now;
                TimeSpan span = new TimeSpan(currentTime.Hour, currentTime.Minute, currentTime.Second);
                currentTime = currentTime.Subtract(span);
                dailyGiftPack.recieveCrystalTime = (int)(currentTime - new DateTime(1970, 1, 1)).TotalSeconds;

                if (dailyGiftPack.remainDays > 0)
                {
                    dailyGiftPack.remainDays -= daysRecieved;
                    if (dailyGiftPack.remainDays < 0)
                    {
                        dailyGiftPack.remainDays = 0;
                    }
                }

                SaveTrackingData();
            }
        }

        /// <summary>
        /// Counts whole days since the last receive stamp, never negative. For one-time purchases
        /// (expireTime below 0) the count is returned uncapped. For a positive expireTime it is
        /// returned only while days remain, capped at remainDays. Example: a stamp at midnight
        /// three days ago and now 10:00 give 3, and with remainDays 2 the result is 2. All other
        /// cases return 0.
        /// </summary>
        public int GetDaysForDailyCrystalPack(string productId)
        {
            InappData inappData = GetInappData(productId);
            if (inappData == null)
            {
                return 0;
            }

            DailyGiftPack dailyGiftPack = playerInapp.dailyGiftPacks.Where(dgp => dgp.productId.Equals(productId)).FirstOrDefault();
            if (dailyGiftPack != null)
            {
                if (inappData.expireTime < 0)
                {
                    int result = (Static.CurrentTimeInSecond - dailyGiftPack.recieveCrystalTime) / 60 / 60 / 24;
                    if (result < 0)
                    {
                        result = 0;
                    }
                    return result;
                }
                else
                if (inappData.expireTime > 0 && dailyGiftPack.remainDays > 0)
                {
                    int result = (Static.CurrentTimeInSecond - dailyGiftPack.recieveCrystalTime) / 60 / 60 / 24;
                    if (result < 0)
                    {
                        result = 0;
                    }
                    if (result > dailyGiftPack.remainDays)
                    {
                        return dailyGiftPack.remainDays;
                    }
                    else
                    {
                        return result;
                    }
                }
            }

            return 0;
        }

	#endregion

	#region TrackingData

	/// <summary>
	/// Timers start at 0, pack offer flags at 0, the evolve pack ship ids at -1 and level unlock
	/// progression at 1. The quest, progression, daily gift and endless reward containers are
	/// created here because the methods below use them without null checks.
	/// </summary>
	private void NewTrackingData ()
	{
		trackingData = new TrackingData ();
		trackingData.questCounts = new List<QuestCount> ();
		trackingData.dailyQuestCreateTime = 0;
		trackingData.weeklyQuestCreateTime = 0;
        // * New supply shop
        trackingData.supplyShopCreateTime = 0;

		// - Star Pack
		trackingData.StarterPackCreateTime = 0;
		trackingData.SurvivalKitPackCreateTime = 0;
		trackingData.EnhancementPackCreateTime = 0;
		trackingData.BravePackCreateTime = 0;
		trackingData.EvolveRareShipPackCreateTime = 0;
		trackingData.EvolveEpicShipPackCreateTime = 0;
		trackingData.CanOfferStarterPack = 0;
		trackingData.CanOfferBravePack = 0;
		trackingData.CanOfferSurvivalKit = 0;
		trackingData.CanOfferEnhancement = 0;
		trackingData.CanOfferEvolveRare = 0;
		trackingData.CanOfferEvolveEpic = 0;
		trackingData.staterPack1stWinLevel = false;
		trackingData.levelShowRating = 0;


		// - Bonus subscription pack
		trackingData.subscriptionStartTime = 0;
		trackingData.subscriptionEndTime = 0;
		trackingData.shipIdCurrentEvolveRarePack = -1;
		trackingData.shipIdCurrentEvolveEpicPack = -1;
		trackingData.sumBoughtStarterPack = 0;
		trackingData.sumPurchasedIAP = 0;
		trackingData.sumShipCanEvolve = 0;
		trackingData.offersReviveCreateTime = 0;
		trackingData.sumRevivePerHour = 0;
		trackingData.isViewedNotiAdsSupplyBox = false;
		trackingData.currentLevelUnlockProgression = 1;
		trackingData.progressionCounts = new List<ProgressionCount> ();
		trackingData.dailyGiftProgress = new DailyGiftProgress ();

		trackingData.endlessRewardTracking = new EndlessRewardTracking ();

		SaveTrackingData ();
	}

	public string GetTrackingJson ()
	{
		return Static.Encrypt (JsonConvert.SerializeObject (trackingData));
	}

	public void SetTrackingFromJson (string json)
	{
		if (json == string.Empty) {
			NewTrackingData ();
		} else {
			try {
				json = Static.Decrypt (json);
				trackingData = JsonConvert.DeserializeObject<TrackingData> (json);
			} catch (Exception e) {
				NewTrackingData ();
				Debug.Log (e.Message);
			}
		}

		SaveTrackingData ();
	}

	public void SaveTrackingData ()
	{
	}

	/// <summary>
	/// Writes file "04"; tracking data has no Set step before serializing.
	/// </summary>
	public void SaveTrackingData1 ()
	{
		string json = JsonConvert.SerializeObject (trackingData);
		json = Static.Encrypt (json);
		SaveLoad.SaveText (Static.strPathSavedRData, "04", json);
	}

	public void LoadTrackingData (string url = "")
	{
		string saveData = SaveLoad.LoadText (url == string.Empty ? Static.strPathSavedRData : url, "04");
		if (saveData == string.Empty) {
			NewTrackingData ();
		} else {
			try {
				saveData = Static.Decrypt (saveData);
				trackingData = JsonConvert.DeserializeObject<TrackingData> (saveData);
			} catch (Exception e) {
				NewTrackingData ();
				Debug.Log (e.Message);
			}
		}
	}

	/// <summary>
	/// Quest counters are keyed by the (questMode, quest) pair. An absent pair is created at 0 and
	/// then incremented, so the first finish gives 1.
	/// </summary>
	public void CountFinishQuest (string questMode, string quest)
	{
		QuestCount questCount = trackingData.questCounts.Where (qc => qc.questMode.Equals (questMode) && qc.quest.Equals (quest)).FirstOrDefault ();
		if (questCount == null) {
			questCount = new QuestCount ();
			questCount.questMode = questMode;
			questCount.quest = quest;
			questCount.count = 0;
			trackingData.questCounts.Add (questCount);
		}
		questCount.count++;
		SaveTrackingData ();
	}

	/// <summary>
	/// Creates the pair when needed, so a later CountFinishQuest starts from 0 either way.
	/// </summary>
	public void ResetCountFinishQuest (string questMode, string quest)
	{
		QuestCount questCount = trackingData.questCounts.Where (qc => qc.questMode.Equals (questMode) && qc.quest.Equals (quest)).FirstOrDefault ();
		if (questCount == null) {
			questCount = new QuestCount ();
			questCount.questMode = questMode;
			questCount.quest = quest;
			questCount.count = 0;
			trackingData.questCounts.Add (questCount);
		}
		questCount.count = 0;
		SaveTrackingData ();
	}

	public int GetFinishQuestCount (string questMode, string quest)
	{
		QuestCount questCount = trackingData.questCounts.Where (qc => qc.questMode.Equals (questMode) && qc.quest.Equals (quest)).FirstOrDefault ();
		if (questCount != null) {
			return questCount.count;
		}
		return 0;
	}

	/// <summary>
	/// Stamps the start of the current local day rather than the current moment. A call at 18:45
	/// stores that day's 00:00:00 as seconds since 1970-01-01.
	/// </summary>
	public void CreateNewDailyQuestTime ()
	{
		DateTime currentTime = DateTime.Now;
		TimeSpan span = new TimeSpan (currentTime.Hour, currentTime.Minute, currentTime.Second);
		currentTime = currentTime.Subtract (span);
		trackingData.dailyQuestCreateTime = (int)(currentTime - new DateTime (1970, 1, 1)).TotalSeconds;
		SaveTrackingData ();
	}

	/// <summary>
	/// True once more than 86400 seconds separate Static.CurrentTimeInSecond from the stored stamp.
	/// A stored 0 on a new save reports true as soon as the current time exceeds 86400.
	/// </summary>
	public bool IsRefreshDailyQuest ()
	{
		int deltaTime = 24 * 60 * 60; // per day 
		if (Static.CurrentTimeInSecond - trackingData.dailyQuestCreateTime > deltaTime) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same day-start stamp as the daily quest, then resets the weekly endless wave
	/// counter.
	/// </summary>
	public void CreateNewWeeklyQuestTime ()
	{
		DateTime currentTime = DateTime.Now;
		TimeSpan span = new TimeSpan (currentTime.Hour, currentTime.Minute, currentTime.Second);
		currentTime = currentTime.Subtract (span);
		trackingData.weeklyQuestCreateTime = (int)(currentTime - new DateTime (1970, 1, 1)).TotalSeconds;
		SaveTrackingData ();

		// Reset weekly endless
		ResetWeeklyPassedEndlessWaves ();
	}

	/// <summary>
	/// The threshold is 604800 seconds (7 days) past the stored weekly stamp.
	/// </summary>
	public bool IsRefreshWeekyQuest ()
	{
		int deltaTime = 7 * 24 * 60 * 60; // per week
		if (Static.CurrentTimeInSecond - trackingData.weeklyQuestCreateTime > deltaTime) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike the quest timers, this stores the exact current second rather than the day start.
	/// </summary>
	public void CreateNewSupplyShopTime ()
	{
		trackingData.supplyShopCreateTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	// * New supply shop: supply shop reset time
	public bool IsRefreshSupplyShop ()
	{
		// A stamp in the future, for example after the device clock moves back, forces a refresh.
		// Otherwise the shop refreshes once more than 14400 seconds (4 hours) have passed since
		// the stamp.
		if (trackingData.supplyShopCreateTime > Static.CurrentTimeInSecond)
		{
			return true;
		}

		int deltaTime = 4 * 3600; // 4h

		if (Static.CurrentTimeInSecond - trackingData.supplyShopCreateTime > deltaTime) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Seconds left in the 4-hour window: a stamp 3600 seconds old leaves 10800. The value is not
	/// clamped and turns negative once the window has passed.
	/// </summary>
	public int GetTimeRemainSupplyShopReset ()
	{
		int remainTime = 4 * 3600 - (Static.CurrentTimeInSecond - trackingData.supplyShopCreateTime);
		return remainTime;
	}

	// Star pack
	public void CreateStarterPackTime (int time)
	{
		// Takes the stamp from the caller, while the other pack timers below use the current
		// second.
		trackingData.StarterPackCreateTime = time;
		SaveTrackingData ();
	}

	public void CreateSurvivalKitPackTime ()
	{
		trackingData.SurvivalKitPackCreateTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	public void CreateEnhancementPackTime ()
	{
		trackingData.EnhancementPackCreateTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	public void CreateBravePackTime ()
	{
		trackingData.BravePackCreateTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	public void CreateEvolveRareShipPackTime ()
	{
		trackingData.EvolveRareShipPackCreateTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	public void CreateEvolveEpicShipPackTime ()
	{
		trackingData.EvolveEpicShipPackCreateTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	/// <summary>
	/// With createStartTime true, an unset stamp (0 or negative) is set to now before it is
	/// returned; otherwise the stored value is returned untouched. The five getters below work the
	/// same way for their packs.
	/// </summary>
	public int GetStarterPackTime (bool createStartTime = false)
	{
		if (createStartTime && trackingData.StarterPackCreateTime <= 0) {
			trackingData.StarterPackCreateTime = Static.CurrentTimeInSecond;
			SaveTrackingData ();
		}

		return trackingData.StarterPackCreateTime;
	}

	public int GetSurvivalKitPackTime (bool createStartTime = false)
	{
		if (createStartTime && trackingData.SurvivalKitPackCreateTime <= 0) {
			trackingData.SurvivalKitPackCreateTime = Static.CurrentTimeInSecond;
			SaveTrackingData ();
		}

		return trackingData.SurvivalKitPackCreateTime;
	}

	public int GetEnhancementPackTime (bool createStartTime = false)
	{
		if (createStartTime && trackingData.EnhancementPackCreateTime <= 0) {
			trackingData.EnhancementPackCreateTime = Static.CurrentTimeInSecond;
			SaveTrackingData ();
		}

		return trackingData.EnhancementPackCreateTime;
	}

	public int GetBravePackTime (bool createStartTime = false)
	{
		if (createStartTime && trackingData.BravePackCreateTime <= 0) {
			trackingData.BravePackCreateTime = Static.CurrentTimeInSecond;
			SaveTrackingData ();
		}

		return trackingData.BravePackCreateTime;
	}

	public int GetEvolveRareShipPackTime (bool createStartTime = false)
	{
		if (createStartTime && trackingData.EvolveRareShipPackCreateTime <= 0) {
			trackingData.EvolveRareShipPackCreateTime = Static.CurrentTimeInSecond;
			SaveTrackingData ();
		}

		return trackingData.EvolveRareShipPackCreateTime;
	}

	public int GetEvolveEpicShipPackTime (bool createStartTime = false)
	{
		if (createStartTime && trackingData.EvolveEpicShipPackCreateTime <= 0) {
			trackingData.EvolveEpicShipPackCreateTime = Static.CurrentTimeInSecond;
			SaveTrackingData ();
		}

		return trackingData.EvolveEpicShipPackCreateTime;
	}

	/// <summary>
	/// Combined getter and setter. The default -1 only reads, and any other value is stored and
	/// saved first. The other CheckCanOffer methods share this pattern.
	/// </summary>
	public int CheckCanOfferStarterPack (int value = -1)
	{
		if (value != -1) {
			trackingData.CanOfferStarterPack = value;
			SaveTrackingData ();
		}

		return trackingData.CanOfferStarterPack;
	}

	public int CheckCanOfferBravePack (int value = -1)
	{
		if (value != -1) {
			trackingData.CanOfferBravePack = value;
			SaveTrackingData ();
		}

		return trackingData.CanOfferBravePack;
	}

	public int CheckCanOfferSurvivalKit (int value = -1)
	{
		if ( value != -1 ) {
			trackingData.CanOfferSurvivalKit = value;
			SaveTrackingData ();
		}

		return trackingData.CanOfferSurvivalKit;
	}

	public int CheckCanOfferEnhancement (int value = -1)
	{
		if (value != -1) {
			trackingData.CanOfferEnhancement = value;
			SaveTrackingData ();
		}

		return trackingData.CanOfferEnhancement;
	}

	public int CheckCanOfferEvolveRare (int value = -1)
	{
		if (value != -1) {
			trackingData.CanOfferEvolveRare = value;
			SaveTrackingData ();
		}

		return trackingData.CanOfferEvolveRare;
	}

	public int CheckCanOfferEvolveEpic (int value = -1)
	{
		if (value != -1) {
			trackingData.CanOfferEvolveEpic = value;
			SaveTrackingData ();
		}

		return trackingData.CanOfferEvolveEpic;
	}

	/// <summary>
	/// Uses 1000 as the read-only sentinel, because -1 is a stored value in its own right:
	/// NewTrackingData sets it as the default.
	/// </summary>
	public int GetSetShipIdCurrentEvolveRarePack (int value = 1000)
	{
		if (value != 1000) {
			trackingData.shipIdCurrentEvolveRarePack = value;
			SaveTrackingData ();
		}

		return trackingData.shipIdCurrentEvolveRarePack;
	}

	public int GetSetShipIdCurrentEvolveEpicPack (int value = 1000)
	{
		if (value != 1000) {
			trackingData.shipIdCurrentEvolveEpicPack = value;
			SaveTrackingData ();
		}

		return trackingData.shipIdCurrentEvolveEpicPack;
	}

	/// <summary>
	/// Starts a new revive offer window and zeroes its counter, which CountRevivePerHour then
	/// increments.
	/// </summary>
	public void CreateTimeOffersRevive ()
	{
		trackingData.offersReviveCreateTime = Static.CurrentTimeInSecond;
		trackingData.sumRevivePerHour = 0;	// Reset value 
		SaveTrackingData ();
	}

	public int GetTimeOffersRevive ()
	{
		return trackingData.offersReviveCreateTime;
	}

	public void CountRevivePerHour ()
	{
		trackingData.sumRevivePerHour++;
		SaveTrackingData ();
	}

	public int GetSumRevivePerHour ()
	{
		return trackingData.sumRevivePerHour;
	}

	// Subscription
	public void CreateSubscriptionPackPurchaseTime ()
	{
		// The subscription lasts 2592000 seconds (30 days) from the current second.
		trackingData.subscriptionStartTime = Static.CurrentTimeInSecond;
		trackingData.subscriptionEndTime = Static.CurrentTimeInSecond + 30 * 24 * 3600;	// 30 day
		SaveTrackingData ();
	}

	public bool IsActiveSubscription ()
	{
		if (Static.CurrentTimeInSecond - trackingData.subscriptionEndTime > 0) {
			return true;
		}

		return false;
	}

	public void CountPurchasedIAP ()
	{
		trackingData.sumPurchasedIAP++;
		SaveTrackingData ();
	}

	public int GetSumPurchasedIAP ()
	{
		return trackingData.sumPurchasedIAP;
	}

	/// <summary>
	/// Whole days since subscriptionStartTime, clamped to 0 to 30, while an unconsumed range exists
	/// (end after start); otherwise 0. Example: start plus 2.5 days gives 2.
	/// </summary>
	public int NumberDayBonusSubscriptionPack ()
	{
		if (trackingData.subscriptionEndTime > trackingData.subscriptionStartTime) {
			int secondPerDay = 1 * 24 * 3600;
			int numDay = (Static.CurrentTimeInSecond - trackingData.subscriptionStartTime) / secondPerDay;

			if (numDay >= 30) {
				numDay = 30;
			} else if (numDay <= 0) {
				numDay = 0;
			}
			return numDay;
		}

		return 0;
	}

	/// <summary>
	/// Consumes the days counted above by moving subscriptionStartTime forward by whole days and
	/// keeping the partial day. With start T and now T + 2.5 days, start moves to T + 2 days. At 30
	/// or more days start jumps to end, after which the range check fails and both methods report
	/// nothing.
	/// </summary>
	public void SetDayBonusSubscriptionPackWhenReceved ()
	{
		if (trackingData.subscriptionEndTime > trackingData.subscriptionStartTime) {
			int secondPerDay = 1 * 24 * 3600;
			int numDay = (Static.CurrentTimeInSecond - trackingData.subscriptionStartTime) / secondPerDay;

			if (numDay >= 30) {
				numDay = 30;
				trackingData.subscriptionStartTime = trackingData.subscriptionEndTime;
				SaveTrackingData ();
			} else if (numDay > 0) {
				trackingData.subscriptionStartTime += numDay * secondPerDay;
				SaveTrackingData ();
			} else {
				numDay = 0;
			}

		}
	}

	/// <summary>
	/// Formats the seconds left until subscriptionEndTime; the difference is passed unclamped.
	/// </summary>
	public string GetTimeBonusSubscriptionRemain ()
	{
		return Static.FormatTime (trackingData.subscriptionEndTime - Static.CurrentTimeInSecond);
	}

	/// <summary>
	/// Only raises the stored level; equal or lower values are ignored and not saved.
	/// </summary>
	public void SetCurrentLevelUnlock (int level)
	{
		if (level > trackingData.currentLevelUnlockProgression) {
			trackingData.currentLevelUnlockProgression = level;
			SaveTrackingData ();
		}
	}

	public int GetCurrentLevelUnlockProgression ()
	{
		return trackingData.currentLevelUnlockProgression;
	}

	/// <summary>
	/// Records a progression name once with state 1; later calls with the same name change nothing.
	/// </summary>
	public void SetFirstTimeProgression (string progressName)
	{
		ProgressionCount progress = trackingData.progressionCounts.Where (pc => pc.progressionName.Equals (progressName)).FirstOrDefault ();
		if (progress == null) {
			progress = new ProgressionCount ();
			progress.progressionName = progressName;
			progress.state = 1;
			trackingData.progressionCounts.Add (progress);
			SaveTrackingData ();
		}
	}

	/// <summary>
	/// True until SetFirstTimeProgression has recorded the name.
	/// </summary>
	public bool IsFirstTimeProgression (string progressName)
	{
		ProgressionCount progress = trackingData.progressionCounts.Where (pc => pc.progressionName.Equals (progressName)).FirstOrDefault ();
		if (progress != null) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Advances the daily gift day; GetCurDayDailyGift wraps it back to 0 once it reaches 15.
	/// </summary>
	public void SaveCountReceiveDailiGift ()
	{
		trackingData.dailyGiftProgress.curDay++;
		SaveTrackingData ();
	}

	/// <summary>
	/// Example: after the fifteenth increment curDay is 15, so this read resets it to 0, saves and
	/// returns 0.
	/// </summary>
	public int GetCurDayDailyGift ()
	{
		if (trackingData.dailyGiftProgress.curDay >= 15) {
			trackingData.dailyGiftProgress.curDay = 0;
			SaveTrackingData ();
		}
		return trackingData.dailyGiftProgress.curDay;
	}

	// new ship unlock
	public void AddNewShipUnlocked (int idShip)
	{
		// Appends without a duplicate check. RemoveNewShipUnlocked removes one occurrence per
		// call, so an id added twice stays new until it is removed twice.
		trackingData.listNewShipUnlock.Add (idShip);
		SaveTrackingData ();
	}

	public bool IsNewShip (int idShip)
	{
		for (int i = 0; i < trackingData.listNewShipUnlock.Count; i++) {
			if (idShip == trackingData.listNewShipUnlock [i]) {
				return true;
			}
		}
		return false;
	}

	public void RemoveNewShipUnlocked (int idShip)
	{
		int index = trackingData.listNewShipUnlock.IndexOf (idShip);
		if (index >= 0)
			trackingData.listNewShipUnlock.RemoveAt (index);
		SaveTrackingData ();
	}

	public bool IsHasNewShip ()
	{
		return trackingData.listNewShipUnlock.Count > 0 ? true : false;
	}

	// ADS Quest
	public void SetTimeWatchAdsQuest ()
	{
		trackingData.lastWatchAdsTime = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	/// <summary>
	/// Hours since the stamp as a float: 5400 seconds gives 1.5.
	/// </summary>
	public float GetLastTimeWatchAdsQuest ()
	{
		float hour = (Static.CurrentTimeInSecond - trackingData.lastWatchAdsTime) / 60f / 60f;
		return hour;
	}

	// ADS gacha
	public void SetTimeWatchAdsGacha ()
	{
		trackingData.lastWatchAdsTimeGacha = Static.CurrentTimeInSecond;
		SaveTrackingData ();
	}

	public float GetLastTimeWatchAdsGacha ()
	{
		float hour = (Static.CurrentTimeInSecond - trackingData.lastWatchAdsTimeGacha) / 60f / 60f;
		return hour;
	}

	public void SetViewedNotiAdsSupplyBox ()
	{
		trackingData.isViewedNotiAdsSupplyBox = true;
		SaveTrackingData ();
	}

	public void SetNotViewedNotiAdsSupplyBox ()
	{
		trackingData.isViewedNotiAdsSupplyBox = false;
		SaveTrackingData ();
	}

	public bool IsViewedNotiAdsSupplyBox {
		get {
			return trackingData.isViewedNotiAdsSupplyBox;
		}
	}

	/// <summary>
	/// 0 clears the flag and 1 sets it; any other value, including the default -1, only reads.
	/// </summary>
	public bool SetGetStaterPack1stWinLevel(int value = -1)
	{
		if(value == 0)
		{
			trackingData.staterPack1stWinLevel = false;
		}
		else
		if(value == 1)
		{
			trackingData.staterPack1stWinLevel = true;
		}

		return trackingData.staterPack1stWinLevel;
	}

	/// <summary>
	/// 0 is the read-only sentinel; any other value is stored and saved first.
	/// </summary>
	public int SetGetLevelShowRating(int value = 0)
	{
		if(value != 0)
		{
			trackingData.levelShowRating = value;
			SaveTrackingData ();
		}

		return trackingData.levelShowRating;
	}

	/// <summary>
	/// numReward is capped at the array length. Nothing happens for 0 or less, or when slot
	/// numReward - 1 is already filled. Otherwise slots 0 to numReward - 1 are set to 1 through
	/// numReward and the receive time is stamped with today's midnight. Example: numReward 3 on an
	/// all-zero array fills the first three slots with 1, 2, 3.
	/// </summary>
	public void SaveEndlessRewardTimeReceived(int numReward)
	{
		if (numReward > trackingData.endlessRewardTracking.rewards.Length) {
			numReward = trackingData.endlessRewardTracking.rewards.Length;
		}

		if (numReward > 0 && trackingData.endlessRewardTracking.rewards [numReward - 1] == 0) {

			for (int i = 0; i < numReward; i++) {
				trackingData.endlessRewardTracking.rewards [i] = (i + 1);
			}

			DateTime currentTime = DateTime.Now;
		    TimeSpan span = new TimeSpan(currentTime.Hour, currentTime.Minute, currentTime.Second);
		    currentTime = currentTime.Subtract(span);
		    trackingData.endlessRewardTracking.receivedRewardTime = (int)(currentTime - new DateTime(1970, 1, 1)).TotalSeconds;
			SaveTrackingData();
		}
	}
	
	public int GetEndlessRewardReceivedTime()
	{
		return trackingData.endlessRewardTracking.receivedRewardTime;
	}

	/// <summary>
	/// Returns the live array, so writes through it change tracking data directly.
	/// </summary>
	public int[] EndlessRewardReceived
	{
		get
		{
			return trackingData.endlessRewardTracking.rewards;
		}
	}

	/// <summary>
	/// Reading this property can change state. When a whole day or more has passed since
	/// receivedRewardTime, the rewards become six zeros, the stamp moves to today's midnight and 0
	/// is returned. Otherwise it returns the index of the first 0 slot, which is the number of
	/// filled slots from the front, or the array length when all slots are filled.
	/// </summary>
	public int NumEndlessRewardReceived
	{
		get
		{
			int numDay = (Static.CurrentTimeInSecond - trackingData.endlessRewardTracking.receivedRewardTime) / 60 / 60 / 24;
			int result = 0;
			if (numDay >= 1) {
				trackingData.endlessRewardTracking.rewards = new int[] {0, 0, 0, 0, 0, 0};
				DateTime currentTime = DateTime.Now;
			    TimeSpan span = new TimeSpan(currentTime.Hour, currentTime.Minute, currentTime.Second);
			    currentTime = currentTime.Subtract(span);
			    trackingData.endlessRewardTracking.receivedRewardTime = (int)(currentTime - new DateTime(1970, 1, 1)).TotalSeconds;
				SaveTrackingData();
				result = 0;
			}
			else {
				for(int i = 0; i < trackingData.endlessRewardTracking.rewards.Length; i++)
				{
					if(trackingData.endlessRewardTracking.rewards[i] == 0) {
						return i;
					}
				}
				result = trackingData.endlessRewardTracking.rewards.Length;
			}
			return result;
		}
	}

    // Bravepack
	public int GetSumShipCanEvolve()
	{
		return trackingData.sumShipCanEvolve;
	}

	public void SetSumShipCanEvolve(int sum)
	{
		trackingData.sumShipCanEvolve = sum;
		SaveTrackingData();
	}
	#endregion

	#region PilotTraining

	/// <summary>
	/// Each training track is three slots of 0. A track's level is the index of its first 0 slot,
	/// so every new track is at level 0.
	/// </summary>
	void NewPilotTraining ()
	{
		pilotTraining = new PilotTraining ();

		pilotTraining.gunUpgrade = new int[3];
		pilotTraining.overload = new int[3];
		pilotTraining.shield = new int[3];
		pilotTraining.missile = new int[3];
		pilotTraining.wealth = new int[3];
	}

	/// <summary>
	/// Set runs before serializing, as in SavePilotTraining1, so the string matches file "05".
	/// </summary>
	public string GetPilotTrainingJson ()
	{
		pilotTraining.Set ();
		return Static.Encrypt (JsonConvert.SerializeObject (pilotTraining));
	}

	public void SetPilotTrainingFromJson (string json)
	{
		if (json == string.Empty) {
			NewPilotTraining ();
		} else {
			try {
				json = Static.Decrypt (json);
				pilotTraining = JsonConvert.DeserializeObject<PilotTraining> (json);
				pilotTraining.Get ();
			} catch (Exception e) {
				NewPilotTraining ();
				Debug.Log (e.Message);
			}
		}

		SavePilotTraining ();
	}

	public void SavePilotTraining ()
	{
	}

    /// <summary>
    /// Writes file "05"; Set runs first, paired with the Get that LoadPilotTraining calls after
    /// reading.
    /// </summary>
    public void SavePilotTraining1()
    {
        pilotTraining.Set();
        string json = JsonConvert.SerializeObject (pilotTraining);
        json = Static.Encrypt(json);
        SaveLoad.SaveText(Static.strPathSavedRData, "05", json);
    }

    /// <summary>
    /// Reads file "05" and calls Get after deserializing, mirroring the Set done before saving;
    /// empty or unreadable text yields fresh tracks.
    /// </summary>
    public void LoadPilotTraining (string url = "")
	{
		string saveData = SaveLoad.LoadText (url == string.Empty ? Static.strPathSavedRData : url, "05");
		if (saveData == string.Empty) {
			NewPilotTraining ();
		} else {
			try {
				saveData = Static.Decrypt (saveData);
				pilotTraining = JsonConvert.DeserializeObject<PilotTraining> (saveData);
				pilotTraining.Get ();
			} catch (Exception e) {
				NewPilotTraining ();
				Debug.Log (e.Message);
			}
		}
	}

	public int TrainingCardAmount {
		get {
			return pilotTraining.realTrainingCard;
		}
	}

	public void EarnTrainingCard (int value)
	{
		pilotTraining.realTrainingCard += value;
		SavePilotTraining ();
	}

	/// <summary>
	/// Returns the index of the first 0 slot, 0 to 2, or 3 when all slots are set; {1, 1, 0} gives
	/// 2. The overload, shield, missile and wealth getters below do the same for their arrays.
	/// </summary>
	public int GetGunUpgradeLevel ()
	{
		for (int i = 0; i < pilotTraining.gunUpgrade.Length; i++) {
			if (pilotTraining.gunUpgrade [i] == 0) {
				return i;
			}
		}
		return 3;
	}

	/// <summary>
	/// Sets the first 0 slot to 1, which raises GetGunUpgradeLevel by one, then deducts cost from
	/// realTrainingCard. The other LevelUp methods below follow the same steps on their own arrays.
	/// </summary>
	public void GunUpgradeLevelUp (int cost)
	{
		for (int i = 0; i < pilotTraining.gunUpgrade.Length; i++) {
			if (pilotTraining.gunUpgrade [i] == 0) {
				pilotTraining.gunUpgrade [i] = 1;
				break;
			}
		}
		pilotTraining.realTrainingCard -= cost;
		SavePilotTraining ();
	}


	public int GetOverloadLevel ()
	{
		for (int i = 0; i < pilotTraining.overload.Length; i++) {
			if (pilotTraining.overload [i] == 0) {
				return i;
			}
		}
		return 3;
	}

	public void OverloadLevelUp (int cost)
	{
		for (int i = 0; i < pilotTraining.overload.Length; i++) {
			if (pilotTraining.overload [i] == 0) {
				pilotTraining.overload [i] = 1;
				break;
			}
		}
		pilotTraining.realTrainingCard -= cost;
		SavePilotTraining ();
	}

	public int GetShieldLevel ()
	{
		for (int i = 0; i < pilotTraining.shield.Length; i++) {
			if (pilotTraining.shield [i] == 0) {
				return i;
			}
		}
		return 3;
	}

	public void ShieldLevelUp (int cost)
	{
		for (int i = 0; i < pilotTraining.shield.Length; i++) {
			if (pilotTraining.shield [i] == 0) {
				pilotTraining.shield [i] = 1;
				break;
			}
		}
		pilotTraining.realTrainingCard -= cost;
		SavePilotTraining ();
	}

	public int GetMissileLevel ()
	{
		for (int i = 0; i < pilotTraining.missile.Length; i++) {
			if (pilotTraining.missile [i] == 0) {
				return i;
			}
		}
		return 3;
	}

	public void MissileLevelUp (int cost)
	{
		for (int i = 0; i < pilotTraining.missile.Length; i++) {
			if (pilotTraining.missile [i] == 0) {
				pilotTraining.missile [i] = 1;
				break;
			}
		}
		pilotTraining.realTrainingCard -= cost;
		SavePilotTraining ();
	}

	public int GetWealthLevel ()
	{
		for (int i = 0; i < pilotTraining.wealth.Length; i++) {
			if (pilotTraining.wealth [i] == 0) {
				return i;
			}
		}
		return 3;
	}

	public void WealthLevelUp (int cost)
	{
		for (int i = 0; i < pilotTraining.wealth.Length; i++) {
			if (pilotTraining.wealth [i] == 0) {
				pilotTraining.wealth [i] = 1;
				break;
			}
		}
		pilotTraining.realTrainingCard -= cost;
		SavePilotTraining ();
	}
	#endregion

	#region Backup

	/// <summary>
	/// Rebuilds player data from GameData keys. Gold defaults to 500, and crystals come from
	/// "ruby", defaulting to 10. Every ITEM_NAME with an "item_&lt;NAME&gt;" key is added with its
	/// stored count, and the five buff types read "krc_&lt;NAME&gt;_expire_time".
	/// </summary>
	void ClonePlayerData ()
	{
		playerData = new PlayerData ();
		// Vang va kim cuong
		playerData.realGold = (int)GameData.Instance.GetNodeFloatValue ("gold", 500f);
		playerData.realCrystal = (int)GameData.Instance.GetNodeFloatValue ("ruby", 10f);

		// Tien COIN, RUBY SHOP
		List<OwnItem> listItem = new List<OwnItem>();
		string[] itemNames = Enum.GetNames(typeof(ITEM_NAME));
		for(int i = 0; i < itemNames.Length; i++)
		{
			OwnItem ownItem = new OwnItem();
			ownItem.itemName = (ITEM_NAME)Enum.Parse(typeof(ITEM_NAME), itemNames[i]);
			ownItem.sum = 0;
			listItem.Add(ownItem);
		}
		string kItem = "item_@?@";
		
		for(int w = 0; w < listItem.Count; w++)
		{
			OwnItem ownItem = listItem[w];
			string key = kItem.Replace("@?@", ownItem.itemName.ToString());
			if (GameData.Instance.NodeHasKey(key)) {
				ownItem.sum = GameData.Instance.GetNodeIntValue(key, 0);

				AddItem(ownItem.itemName.ToString(), ownItem.sum);
			}
		}
		// Power up
        string kBuffTime = "krc_@buff@_expire_time";
        ITEM_NAME[] itemBuffNames = { ITEM_NAME.GOLD_BOOST, ITEM_NAME.DAMAGE_BOOST, ITEM_NAME.SHIELD_BOOST, ITEM_NAME.HERO_GALAXY, ITEM_NAME.BRAVE_PILOT };
        for (int i = 0; i < itemBuffNames.Length; i++)
        {
            string key = kBuffTime.Replace("@buff@", itemBuffNames[i].ToString());
            if (GameData.Instance.NodeHasKey(key))
            {
                // The stored value is converted to hours because AddBuffTime takes hours and
                // multiplies back: 7200 becomes 2.0, which becomes 7200 seconds counted from now,
                // since the new entry starts expired.
                float hour = GameData.Instance.GetNodeIntValue(key, 0) / 60f / 60f;
                AddBuffTime(itemBuffNames[i].ToString(), hour);
            }
        }

        SavePlayerData ();
	}

	/// <summary>
	/// Scans campaign levels 1 to 32 and builds a record for each level that has a times-played
	/// key. Stars, wins and per-star counts come from the matching keys, such as
	/// "krc_times_get_2_lv_5" for two-star runs on level 5. currentPlayableLevel ends one past the
	/// highest level found. Each star is added to playerData.totalStar, so player data must already
	/// exist.
	/// </summary>
	void ClonePlayerProgress ()
	{
		playerProgress = new PlayerProgress ();
		// Level progress
        string kTimesPlayed = "krc_campaign_times_played_lv_@id@";
        string kStar = "krc_campaign_star_lv_@id@";
        string kTimesWin = "krc_campaign_times_win_lv_@id@";
        string kTimesGetStar = "krc_times_get_@star@_lv_@lv@";

        string kLastPlayLevel = "krc_last_played_level";
		for (int i = 1; i <= 32; i++) {
			if (GameData.Instance.NodeHasKey (kTimesPlayed.Replace ("@id@", i.ToString ()))) {
				LevelProgress lp = new LevelProgress ();
				lp.level = i;
				lp.star = GameData.Instance.GetNodeIntValue (kStar.Replace ("@id@", i.ToString ()), 0);
				lp.totalPlayedTimes = GameData.Instance.GetNodeIntValue (kTimesPlayed.Replace ("@id@", i.ToString ()), 0);
				lp.winTimes = GameData.Instance.GetNodeIntValue (kTimesWin.Replace ("@id@", i.ToString ()), 0);

                string kLevelStr = kTimesGetStar.Replace("@lv@", i.ToString());
                lp.oneStarCount = GameData.Instance.GetNodeIntValue(kLevelStr.Replace("@star@", 1.ToString()), 0);
                lp.twoStarCount = GameData.Instance.GetNodeIntValue(kLevelStr.Replace("@star@", 2.ToString()), 0);
                lp.threeStarCount = GameData.Instance.GetNodeIntValue(kLevelStr.Replace("@star@", 3.ToString()), 0);

                playerProgress.levelProgress.Add (lp);
				//IF can play
				playerProgress.currentPlayableLevel = i + 1;

				playerData.totalStar += lp.star;
			}
		}
		playerProgress.lastPlayedLevel = GameData.Instance.GetNodeIntValue (kLastPlayLevel, 0);
		playerProgress.maxEndlessPassedWave = GameData.Instance.GetNodeIntValue ("key_wave_pass_endless", 0);
		playerProgress.sessionCount = GameData.Instance.GetNodeIntValue ("session_player", 0);

		// Store loot box
		if (GameData.Instance.NodeHasKey (LootBoxHistory.KEY_STORE_LOOT_BOX.Replace ("@?@", 0.ToString ()))) {
			// Marks loot box 0 as used when its history key exists; no other ids are read.
			playerProgress.usedLootBoxIds.Add (0);
		}

		SavePlayerProgress ();
		SavePlayerData();
	}

	/// <summary>
	/// Creates a ship for every SHIP_NAME whose "ship_&lt;NAME&gt;" key exists. The id comes from
	/// the upgrade config, and level and evolve come from the "_level" and "_evolve" keys. Power is
	/// recomputed with the same formula and "ShipNN" config key as EvolveShip, so stored power
	/// values are not read.
	/// </summary>
	void ClonePlayerShip ()
	{
        playerShip = new PlayerShip ();

        string kShipName = "ship_@?@";
        string kShipLevel = "ship_@?@_level";
        string kShipEvole = "ship_@?@_evolve";

        string[] shipName = Enum.GetNames (typeof(SHIP_NAME));

        for (int i = 0; i < shipName.Length; i++) {
            

            string kShip = kShipName.Replace ("@?@", shipName [i]);

            if (GameData.Instance.NodeHasKey(kShip)) {
                string kLevel = kShipLevel.Replace ("@?@", shipName[i]);
				string kEvole = kShipEvole.Replace ("@?@", shipName[i]);

				SHIP_NAME sn = (SHIP_NAME)Enum.Parse (typeof(SHIP_NAME), shipName [i]);
				ShipInfo shipInfo = new ShipInfo (UIConfig.Instance.GetUpgradeConfig ().GetIdShipFromName (sn), sn);
				
				shipInfo.level = GameData.Instance.GetNodeIntValue (kLevel, 0);
				Debug.Log(shipInfo.shipId + " " + GameData.Instance.GetNodeIntValue (kLevel, 0));
				shipInfo.evolve = GameData.Instance.GetNodeIntValue (kEvole, 0);
				shipInfo.power = (int)Formula.GetShipPower (shipInfo.level, shipInfo.evolve, GameData.Instance.ships["Ship" + (shipInfo.shipId + 1).ToString("00")].rarityMod);
				playerShip.ships.Add (shipInfo);
			}
		}

		SavePlayerShip ();
	}

	/// <summary>
	/// Builds a purchase record for every configured product that has a
	/// "krc_&lt;product&gt;_bought_times" key. Cost is the purchase count times the configured
	/// price rather than a stored amount, and the total payment comes from "krc_total_pay".
	/// </summary>
	void ClonePlayerInapp ()
	{
		playerInapp = new PlayerInapp ();

        string kTimesBought = "krc_@p@_bought_times";
        string kValuesBought = "krc_@p@_bought_values";
        string kBuyTime = "krc_time_@p@_bought";
        string kExceedPack = "krc_time_exceed_pack_@p@";
        string kReduceCrystal = "krc_times_get_crystal_@p@_per_day";
        string kRecieveCrystalTime = "krc_time_received_gift_daily_@p@";

        playerInapp.totalPayment = GameData.Instance.GetNodeFloatValue ("krc_total_pay", 0f);

		List<ProductConfig> listProducts = UIConfig.Instance.GetIAPConfig ().GetListProduct ();
		for (int i = 0; i < listProducts.Count; i++) {
			//IF product is store key
			if (GameData.Instance.NodeHasKey (kTimesBought.Replace ("@p@", listProducts[i].nameProduct))) {
				InappData inappData = new InappData ();
				inappData.productId = listProducts[i].nameProduct;
				inappData.purchaseTimes = GameData.Instance.GetNodeIntValue (kTimesBought.Replace("@p@", inappData.productId), 0);
				inappData.productValue = GameData.Instance.GetNodeFloatValue (kValuesBought.Replace("@p@", inappData.productId), 0f); 
				inappData.productCost = inappData.purchaseTimes * listProducts[i].price;
				int numDayBuyPack = GameData.Instance.GetNodeIntValue (kExceedPack.Replace("@p@", inappData.productId), 0);
				string expireTime = GameData.Instance.GetNodeStringValue (kBuyTime.Replace("@p@", inappData.productId), "null");
				// An absent purchase date leaves expireTime 0, and an unparseable one leaves it as
				// InappData initializes it. With a parsed date, a negative day count gives -1 and
				// zero gives 0. A positive count stores the seconds elapsed since the purchase
				// date plus the pack length, so 2 days elapsed and a 7-day pack give 777600.
				if (expireTime == "null") {
					inappData.expireTime = 0;
				} else {
					DateTime dt;
					if (DateTime.TryParse (expireTime, out dt)) {
						DateTime dtCur = DateTime.Now;
						TimeSpan span = dtCur.Subtract (dt);

						if (numDayBuyPack < 0) {
							inappData.expireTime = -1;
						}
						else if (numDayBuyPack == 0) {
							// Non expire
							inappData.expireTime = 0;
						} else {
							inappData.expireTime = (int)span.TotalSeconds + numDayBuyPack * 24 * 60 * 60;
						}
					}
				}

				playerInapp.inappDatas.Add (inappData);

				// daily gift
				DailyGiftPack dailyGift = new DailyGiftPack();
				dailyGift.productId = listProducts[i].nameProduct;

				// Every migrated product also gets a gift record. Its remaining days come from
				// "krc_times_get_crystal_<product>_per_day". Its receive time is truncated to that
				// date's midnight, or 0 when absent.
				dailyGift.remainDays = GameData.Instance.GetNodeIntValue (kReduceCrystal.Replace("@p@", dailyGift.productId), 0);
				
				string receiveCrystalTime = GameData.Instance.GetNodeStringValue (kRecieveCrystalTime.Replace("@p@", dailyGift.productId), "null");
				if (receiveCrystalTime == "null") {
					dailyGift.recieveCrystalTime = 0;
				} else {
					DateTime dt;
					if (DateTime.TryParse (receiveCrystalTime, out dt)) {
						TimeSpan span = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
						dt = dt.Subtract(span);
						dailyGift.recieveCrystalTime = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;
					}
				}

				playerInapp.dailyGiftPacks.Add (dailyGift);
			}
		}

		SavePlayerInapp ();
	}
	/// <summary>
	/// Rebuilds tracking data from GameData: the unlocked level, each UNLOCK_PROGRESS name whose
	/// "krc_first_time_use_&lt;name&gt;" value is 1, and five date strings. Each parsed date is cut
	/// to its midnight and stored as seconds since 1970-01-01. An absent or unparseable date leaves
	/// that timer as TrackingData initializes it.
	/// </summary>
	void CloneTracking ()
	{
		trackingData = new TrackingData ();

		// policy tracking
		SetCurrentLevelUnlock (GameData.Instance.GetNodeIntValue ("krc_level_unlocked", 0));
		string kFirstTimeProgression = "krc_first_time_use_@p@";
		string[] listProgressionNames = Enum.GetNames (typeof(UNLOCK_PROGRESS));
		
		for (int i = 0; i < listProgressionNames.Length; i++) {
			if (GameData.Instance.GetNodeIntValue (kFirstTimeProgression.Replace("@p@", listProgressionNames[i]), 0) == 1) {
				SetFirstTimeProgression (listProgressionNames [i]);
			}
		}

		string kTimeDailyQuest = "krc_time_daily_quest";
		string kTimeWeekQuest = "krc_time_week_quest";
		string kTimeSupplyShopCreate = "krc_time_supply_shop";
		string kSubscriptionStartTime = "krc_time_created_subscription_start_time";
		string kSubscriptionEndTime = "krc_time_created_subscription_end_time";
		string questTime = GameData.Instance.GetNodeStringValue (kTimeDailyQuest, "null");
		if (questTime != "null") {
			DateTime dt;
			if (DateTime.TryParse (questTime, out dt)) {
				TimeSpan span = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
				dt = dt.Subtract(span);
				trackingData.dailyQuestCreateTime = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;
			}
		}
		string weekQuestTime = GameData.Instance.GetNodeStringValue (kTimeWeekQuest, "null");
		if (weekQuestTime != "null") {
			DateTime dt;
			if (DateTime.TryParse (weekQuestTime, out dt)) {
				TimeSpan span = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
				dt = dt.Subtract(span);
				trackingData.weeklyQuestCreateTime = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;
			}
		}

		string supplyShopCreateTime = GameData.Instance.GetNodeStringValue (kTimeSupplyShopCreate, "null");
		if (supplyShopCreateTime != "null") {
			DateTime dt;
			if (DateTime.TryParse (supplyShopCreateTime, out dt)) {
				TimeSpan span = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
				dt = dt.Subtract(span);
				trackingData.supplyShopCreateTime = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;	
			}
		}
		// subscription time
		string subscriptionStartTime = GameData.Instance.GetNodeStringValue (kSubscriptionStartTime, "null");
		if (subscriptionStartTime != "null") {
			DateTime dt;
			if (DateTime.TryParse (subscriptionStartTime, out dt)) {
				TimeSpan span = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
				dt = dt.Subtract(span);
				trackingData.subscriptionStartTime = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;
			}
		}

		string subscriptionEndTime = GameData.Instance.GetNodeStringValue (kSubscriptionEndTime, "null");
		if (subscriptionEndTime != "null") {
			DateTime dt;
			if (DateTime.TryParse (subscriptionEndTime, out dt)) {
				TimeSpan span = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
				dt = dt.Subtract(span);
				trackingData.subscriptionEndTime = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;
			}
		}

		SaveTrackingData ();
	}
	#endregion
}
