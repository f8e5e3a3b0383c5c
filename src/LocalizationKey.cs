/// <summary>
/// Localization keys; ToString() is the key.
/// </summary>
public enum LocalizationKey
{
    /// <summary>
    /// GetLocalizedValue(LocalizationKey) looks up key.ToString(), so renaming a member changes the
    /// key it finds, and a key missing from both the chosen language and English comes back as the
    /// member name itself.
    /// </summary>
    btn_ok,
    btn_yes,
    btn_no,
    lb_inform,
    lb_restore_asking,
    lb_lockdevicesync,
    lb_lockfbsync,
    lbl_on,
    lbl_off,
    lbl_pause_current_wave,
    lbl_pause_current_level_wave,
    lb_btn_gold_ads_bonus,
    lb_btn_gold_ads_double,
    txt_current_level,
    txt_currentwave,
    txt_magnet,
    txt_missile,
    txt_overload,
    txt_shield,
    darkvaliant_item_missile,
    darkvaliant_item_overload,
    txt_congrat_good,
    txt_congrat_nice,
    txt_congrat_cool,
    txt_congrat_awesome,
    txt_congrat_excellent,
    txt_congrat_exceptional,
    txt_congrat_outstanding
}
