using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first-win rewards of a campaign level, one list per star tier. An entry applies from its
/// level up to the level of the next entry.
/// </summary>
[System.Serializable]
public class CampaignReward
{
    public int level;
    public List<UIReward> listRewardOneStar;
    public List<UIReward> listRewardTwoStar;
    public List<UIReward> listRewardThreeStar;
}

public class InventCampaignReward : ScriptableObject
{
    public List<CampaignReward> listCampaignReward;
}
