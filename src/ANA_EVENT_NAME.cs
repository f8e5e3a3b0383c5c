/// <summary>
/// Analytics event names; ToString() is the name sent.
/// </summary>
public enum ANA_EVENT_NAME
{
    /// <summary>
    /// The event name sent is the member's text, so renaming a member changes the name sent, and
    /// reordering changes any stored int values.
    /// </summary>
    start_session,
    end_session,
    custom_in_app_purchase,
    gold_earned,
    gold_spent,
    gem_earned,
    gem_spent,
    level_start,
    level_end,
    endless_enter,
    endless_play,
    endless_end,
    /// <summary>
    /// Screens report enter and exit as a pair of events.
    /// </summary>
    home_enter,
    home_exit,
    map_enter,
    map_exit,
    shop_enter,
    shop_exit,
    gacha_enter,
    gacha_exit,
    quest_enter,
    quest_exit,
    quest_claimed,
    upgrade_enter,
    upgrade_exit,
    upgrade_ship,
    evolve_ship,
    unlock_ship,
    view_ship,
    setting_exit
}
