/*
 * Language picker layer whose toggles are indexed by language id. Start ticks the toggle of the
 * current language. isContentloaded stays false while toggles are set from code, so
 * ChangeStatus_OnClick ignores the callbacks those writes raise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupSettingLaguage : SingletonLayer<PopupSettingLaguage>
{
	
	[SerializeField]
	private List<Toggle> listToggle;
	private bool isContentloaded = false;

	private int curId;

	private void Start () 
	{
		LoadContent ();
		isContentloaded = true;
	}

	public override void Update()
    {
        base.Update();
        // Escape closes the layer the same way the Done button does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Done_OnClick();
        }
    }

	void LoadContent()
	{
		int status =  Localization.LocalizationManager.Instance.GetLanguage(); 
		for (int i = 0; i < listToggle.Count; i++) 
		{
			if (i == status) 
			{
				listToggle [status].isOn = true;
				curId = status;
			}
			else
				listToggle [i].isOn = false;
		}
	}

	public void ChangeStatus_OnClick(int id)
	{
		
		// Picking a new id casts the id itself to LanguageSetting to set the language, reloads
		// scene texts, posts CHANGE_LANG and re-syncs the toggles; the switch's value only feeds
		// the log line. Picking the current id turns its toggle back on, so the active language
		// cannot be left unchecked.
		if (!isContentloaded)
			return;
		Localization.LanguageSetting setting = Localization.LanguageSetting.English;
		switch (id) {
		case 0:
			setting = Localization.LanguageSetting.English;
			break;
		case 1:
			setting = Localization.LanguageSetting.Vietnamese;
			break;
		case 2:
			setting = Localization.LanguageSetting.Russian;
			break;
		case 3:
			setting = Localization.LanguageSetting.Korean;
			break;
		case 4:
			setting = Localization.LanguageSetting.Japanese;
			break;
		case 5:
			setting = Localization.LanguageSetting.Spanish;
			break;
		case 6:
			setting = Localization.LanguageSetting.Portuguese;
			break;
		}
		if (id != curId) 
		{
			curId = id;
			Debug.Log ("Set language: " + setting);
			UILocalization.Instance.SetLanguage ((Localization.LanguageSetting)curId);
			UILocalization.Instance.GetSceneUIText();

			EventDispatcher.Instance.PostEvent (EventID.CHANGE_LANG, null);
			UpdateStatus ();
		} 
		else
		{
			listToggle [id].isOn = true;
		}
	}

	void UpdateStatus()
	{
		isContentloaded = false;
		int status =  Localization.LocalizationManager.Instance.GetLanguage(); 
		for (int i = 0; i < listToggle.Count; i++) 
		{
			if (i == status)
				listToggle [status].isOn = true;
			else
				listToggle [i].isOn = false;
		}
		isContentloaded = true;
	}

	public void Done_OnClick()
	{
		LayerManager.instance.RemoveLayer<PopupSettingLaguage>();
	}

}
