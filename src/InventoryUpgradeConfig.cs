using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing every ship and pilot skill in id order, and the cell backgrounds per evolve stage.
/// </summary>
public class InventoryUpgradeConfig : ScriptableObject
{
    public UpgradeShip[] listUpgradeConfig;
    public UpgradeTraining[] listTraining;
    public List<Sprite> listBackGroundNumerEvole;
}
