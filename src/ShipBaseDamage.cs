using SimpleJSON;

/// <summary>
/// Damage per shot and seconds between shots of a ship's cannon and turret at one evolve stage.
/// </summary>
public class ShipBaseDamage
{
    public float cannonBaseDamage;
    public float turretBaseDamage;
    public float cannonAttackSpeed;
    public float turretAttackSpeed;

    public ShipBaseDamage(JSONNode node)
    {
        cannonBaseDamage = node["cannonBaseDamage"].AsFloat;
        turretBaseDamage = node["turretBaseDamage"].AsFloat;
        cannonAttackSpeed = node["cannonAttackSpeed"].AsFloat;
        turretAttackSpeed = node["turretAttackSpeed"].AsFloat;
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("cannonBaseDamage", cannonBaseDamage);
        node.Add("turretBaseDamage", turretBaseDamage);
        node.Add("cannonAttackSpeed", cannonAttackSpeed);
        node.Add("turretAttackSpeed", turretAttackSpeed);
        return node;
    }
}
