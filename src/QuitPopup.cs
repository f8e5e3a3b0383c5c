/*
 * Quit confirmation layer: Escape or No removes it through LayerManager, and Yes exits the
 * application.
 */
using UnityEngine;

public class QuitPopup : SingletonLayer<QuitPopup>
{   
    public override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            No();
        }     
    }

    public void No()
    {
        LayerManager.instance.RemoveLayer<QuitPopup>();
    }
    public void Yes()
    {
        Application.Quit();
    }

}
