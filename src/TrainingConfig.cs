/*
 * Looks up the pilot training config for a type and level in the per-type lists held by
 * InventPilotTraining.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrainingConfig  {
    InventPilotTraining invent;
    public TrainingConfig(InventPilotTraining invent) {
        this.invent = invent;
    }

    public PilotTraningConfig GetTrainingConfig(TRANING_TYPE type, int levelTraining) {
        // Copies the chosen type's list into a new one; a type missing from the switch leaves it
        // empty.
        List<PilotTraningConfig> conf = new List<PilotTraningConfig>();
        switch (type) {
            case TRANING_TYPE.PILOT_GUN:
                conf.AddRange(invent.listGunConfig);
                break;
            case TRANING_TYPE.PILOT_MISSILE:
                conf.AddRange(invent.listMissileConfig);
                break;
            case TRANING_TYPE.PILOT_OVERLOAD:
                conf.AddRange(invent.listOverLoadConfig);
                break;
            case TRANING_TYPE.PILOT_SHIELD:
                conf.AddRange(invent.listShieldConfig);
                break;
            case TRANING_TYPE.PILOT_WEALTH:
                conf.AddRange(invent.listWealthConfig);
                break;
        }
        // Returns the first entry in list order whose level equals the requested one, or null when
        // none does.
        return conf.Where(iCfg => iCfg.level.Equals(levelTraining)).FirstOrDefault();
    }
}
