using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A ship from Data/ships, keyed by shipId ("Ship01"...). shipName is the name of the ship's object
/// under ShipController. shipBaseDamages holds one entry per evolve stage.
/// </summary>
public class ShipData
{
    public string shipId;
    public string shipName;
    public float rarityMod;
    public bool mainGunUpDamage;
    public bool turretGunUpDamage;
    public List<ShipBaseDamage> shipBaseDamages = new List<ShipBaseDamage>();

    public ShipData(JSONNode node)
    {
        shipId = node["shipId"].Value;
        shipName = node["shipName"].Value;
        rarityMod = node["rarityMod"].AsFloat;
        mainGunUpDamage = node["mainGunUpDamage"].AsBool;
        turretGunUpDamage = node["turretGunUpDamage"].AsBool;
        JSONArray damages = node["shipBaseDamages"].AsArray;
        for (int i = 0; i < damages.Count; i++)
        {
            shipBaseDamages.Add(new ShipBaseDamage(damages[i]));
        }
    }

    /// <summary>
    /// The editor and the game write the same fields; only LoadShip keys them differently.
    /// </summary>
    public JSONNode ToJsonNode(bool editorSave)
    {
        JSONObject node = new JSONObject();
        node.Add("shipId", shipId);
        node.Add("shipName", shipName);
        node.Add("rarityMod", rarityMod);
        node.Add("mainGunUpDamage", mainGunUpDamage);
        node.Add("turretGunUpDamage", turretGunUpDamage);
        JSONArray damages = new JSONArray();
        for (int i = 0; i < shipBaseDamages.Count; i++)
        {
            damages.Add(shipBaseDamages[i].ToJsonNode());
        }
        node.Add("shipBaseDamages", damages);
        return node;
    }
}
