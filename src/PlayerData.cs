/*
 * Player wallet and revive state. The obscured fields are the ones held in memory, and the plain
 * ints and bool mirror them.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerData {
    public int totalStar;
    public ObscuredInt realGold = 500;
    public int gold = 500; 
    public ObscuredInt realCrystal = 10;   
    public int crystal = 10;
    public ObscuredBool realFirstReviveFree = false;
    public bool firstReviveFree;
    public int numberFreeRevive;
    public int numberFreeSupplyBox;

    public BoosterData booster = new BoosterData();

    public List<BuffInfo> buffInfos = new List<BuffInfo>();
    public List<ItemInfo> itemInfos = new List<ItemInfo>();

    /// <summary>
    /// Set copies obscured values into the plain fields, and Get copies the plain fields back.
    /// Calling the wrong one overwrites the newer values.
    /// </summary>
    public void Set() {
        this.gold = this.realGold;
        this.crystal = this.realCrystal;
        this.firstReviveFree = this.realFirstReviveFree;
    }

    public void Get() {
        this.realCrystal = this.crystal;
        this.realGold = this.gold;
        this.realFirstReviveFree = this.firstReviveFree;
    }
}
