using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding the per-level configs of each pilot training line.
/// </summary>
public class InventPilotTraining : ScriptableObject
{
    public List<PilotTraningConfig> listGunConfig;
    public List<PilotTraningConfig> listMissileConfig;
    public List<PilotTraningConfig> listOverLoadConfig;
    public List<PilotTraningConfig> listShieldConfig;
    public List<PilotTraningConfig> listWealthConfig;
}
