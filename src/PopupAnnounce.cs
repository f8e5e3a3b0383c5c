/*
 * Announcement popup shown as a layer. The Escape key and the close button both go through
 * Close_OnClick, which removes the layer from LayerManager and then plays the shared click sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class PopupAnnounce : SingletonLayer<PopupAnnounce>
{
    [SerializeField]
    private Image img_path = null;
    [SerializeField]
    private Image img_someThing = null;

    [SerializeField]
    private Text txt_content_path = null;
    [SerializeField]
    private Text txt_content_somthing = null;

    public override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close_OnClick();
        }
    }

    public void Close_OnClick()
    {
        LayerManager.instance.RemoveLayer<PopupAnnounce>();
        OutGameSound.Instance.PlaySoundClickButton();
    }
}
