using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Campaign rewards by level and star tier. A tier's rewards are won once, by the first win that
/// reaches that many stars.
/// </summary>
public class CampaignRewardConfig
{
    InventCampaignReward _inventCampaign;
    public CampaignRewardConfig(InventCampaignReward inventCampaign)
    {
        _inventCampaign = inventCampaign;
    }

    /// <summary>
    /// The last entry whose level is at or below the given level; entries are in level order.
    /// </summary>
    CampaignReward GetConfigLevel(int level)
    {
        CampaignReward found = _inventCampaign.listCampaignReward[0];
        foreach (CampaignReward cfg in _inventCampaign.listCampaignReward)
        {
            if (cfg.level <= level)
            {
                found = cfg;
            }
        }
        return found;
    }

    List<UIReward> GetRewardStar(CampaignReward cfg, int star)
    {
        switch (star)
        {
            case 1:
                return cfg.listRewardOneStar;
            case 2:
                return cfg.listRewardTwoStar;
            default:
                return cfg.listRewardThreeStar;
        }
    }

    /// <summary>
    /// Every reward the level gives, tier by tier.
    /// </summary>
    public List<UIReward> GetAllRewardLevel2(int level)
    {
        List<UIReward> list = new List<UIReward>();
        CampaignReward cfg = GetConfigLevel(level);
        for (int star = 1; star <= 3; star++)
        {
            list.AddRange(GetRewardStar(cfg, star));
        }
        return list;
    }

    /// <summary>
    /// The rewards still to win: the tiers above the best star rating the level has.
    /// </summary>
    public List<UIReward> GetRewardLevel2(int level)
    {
        List<UIReward> list = new List<UIReward>();
        CampaignReward cfg = GetConfigLevel(level);
        for (int star = GameData.Instance.dataKeeper.GetStarRatingByLevel(level) + 1; star <= 3; star++)
        {
            list.AddRange(GetRewardStar(cfg, star));
        }
        return list;
    }

    /// <summary>
    /// The rewards of a win with starCount stars, called after the win is stored. Each tier up to
    /// starCount counts only when this is the first win reaching it, unless allTiers is set.
    /// </summary>
    public List<UIReward> GetRewardEndGame2(int starCount, int level, bool allTiers)
    {
        List<UIReward> list = new List<UIReward>();
        CampaignReward cfg = GetConfigLevel(level);
        for (int star = 1; star <= starCount && star <= 3; star++)
        {
            int winsReaching = 0;
            for (int s = star; s <= 3; s++)
            {
                winsReaching += GameData.Instance.dataKeeper.GetStarRatingCountByLevel(level, s);
            }
            if (allTiers || winsReaching == 1)
            {
                list.AddRange(GetRewardStar(cfg, star));
            }
        }
        return list;
    }
}
