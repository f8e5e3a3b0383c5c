using Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Localizes the UI through LocalizationManager: texts by key, the language's text style, and the
/// scene's static labels, which are the Text objects named after their key.
/// </summary>
public class UILocalization
{
    private static UILocalization instance;

    public static UILocalization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UILocalization();
            }
            return instance;
        }
    }

    /// <summary>
    /// The text of key in the current language. A Text passed in also gets the language's style.
    /// </summary>
    public string GetLocalizedValue(string key, Text text = null)
    {
        if (text != null)
        {
            SetStyleText(key, text);
        }
        return LocalizationManager.Instance.GetLocalizedValue(key);
    }

    public void SetLanguage(LanguageSetting lang)
    {
        LocalizationManager.Instance.SetLanguage(lang);
    }

    /// <summary>
    /// Korean and Japanese lines get more spacing than the Latin and Cyrillic ones.
    /// </summary>
    public void SetStyleText(string key, Text text)
    {
        int lang = LocalizationManager.Instance.GetLanguage();
        text.lineSpacing = lang == (int)LanguageSetting.Korean || lang == (int)LanguageSetting.Japanese ? 1.2f : 1f;
    }

    /// <summary>
    /// Rewrites every active Text in the scene whose object name is a localization key.
    /// </summary>
    public void GetSceneUIText()
    {
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            if (LocalizationManager.Instance.HasKey(text.gameObject.name))
            {
                text.text = GetLocalizedValue(text.gameObject.name, text);
            }
        }
    }
}
