/*
 * End-of-test-ship popup: Quit returns to the home screen's upgrade tab and Replay reloads the
 * test-ship screen. buttonClicked is reset on each enable and lets only the first of these calls
 * start a transition.
 */
using UnityEngine;

public class PopupEndTestShip : MonoBehaviour {


	private bool buttonClicked;
	void OnEnable()
	{
		buttonClicked = false;
	}
	public void Quit()
	{
		if(!buttonClicked)
		{
			SoundManager.Instance.StopAllSound();
			InGameSound.Instance.ButtonMainMenu();
			UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_UPGRADE;
            FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);

            buttonClicked = true;
		}

	}
	public void Replay()
	{
		if(!buttonClicked)
		{
			SoundManager.Instance.StopAllSound();
			InGameSound.Instance.ButtonReplay();
            FaderScene.Instance.GotoScreen(SCREEN_NAME.TESTSHIP);

            buttonClicked = true;
		}

	}
}
