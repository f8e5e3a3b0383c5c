/*
 * Star-rating popup. Each time it is enabled, the stars are cleared and the rating view (child 0)
 * is shown while the thank-you view (child 1) is hidden. ChoiceRate accepts one choice per enable,
 * lights that many stars, records it with SetGetLevelShowRating(1000) and shows thanks after 0.5
 * seconds. Five stars also opens this app's store page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RatingController : SingletonLayer<RatingController> {
	[SerializeField]
	private Transform listSelectRate;
	private bool selected;
	
	private void OnEnable()
	{
		selected = false;
		for (int i = 0; i < listSelectRate.childCount; i++)
		{
			listSelectRate.GetChild(i).GetChild(0).gameObject.SetActive(false);
		}
		transform.GetChild(0).gameObject.SetActive(true);
		transform.GetChild(1).gameObject.SetActive(false);
	}

	public void ChoiceRate(int numberStar)
	{
		if (!selected)
		{
			selected = true;
			GameData.Instance.dataKeeper.SetGetLevelShowRating(1000);
			for (int i = 0; i < listSelectRate.childCount; i++)
			{
				listSelectRate.GetChild(i).GetChild(0).gameObject.SetActive(false);
			}
			// Lights the first numberStar entries; for example, 3 lights indexes 0 to 2.
			for (int i = 0; i < numberStar; i++)
			{
				listSelectRate.GetChild(i).GetChild(0).gameObject.SetActive(true);
			}
			StartCoroutine(ShowPopupThank());
			if (numberStar >= 5)
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
			}
		}
	}

	private IEnumerator ShowPopupThank()
	{
		yield return new WaitForSeconds(0.5f);
		transform.GetChild(0).gameObject.SetActive(false);
		transform.GetChild(1).GetComponent<UIFader>().FadeIn();
	}
}
