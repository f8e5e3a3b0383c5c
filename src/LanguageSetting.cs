namespace Localization
{
    /// <summary>
    /// Languages in the order of PopupSettingLaguage's toggles; the value is the toggle index.
    /// </summary>
    public enum LanguageSetting
    {
        English,
        Vietnamese,
        Russian,
        Korean,
        Japanese,
        Spanish,
        Portuguese
    }
}
