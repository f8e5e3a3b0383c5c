/*
 * Lowers a RectTransform's top edge by half the screen area outside the safe area, scaled to a
 * 720-wide layout.
 */
using UnityEngine;

public class NotchFix : MonoBehaviour {
	void Awake() {
		RectTransform rect = GetComponent<RectTransform>();
		
		float ratio = Screen.width / 720.0f;
		Vector2 offsetMax = rect.offsetMax;
		offsetMax.y = -(Screen.height - Screen.safeArea.height) / 2;
		offsetMax.y = offsetMax.y / ratio;
		rect.offsetMax = offsetMax;
	}
}
