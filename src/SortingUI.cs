/*
 * Raises a UI object's canvas to the UI sorting layer with its own raycaster; SetNormal removes
 * both components again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SortingUI : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	public void SetHighestSorting()
	{
		Debug.Log(gameObject.name);
		gameObject.AddComponent<GraphicRaycaster>();
		Canvas canvas = GetComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerName = "UI";
	}

	public void SetNormal()
	{
		Destroy(GetComponent<GraphicRaycaster>());
		Destroy(GetComponent<Canvas>());
	}
}
