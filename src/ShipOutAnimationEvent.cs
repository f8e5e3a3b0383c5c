/*
 * Two callbacks that each play one warp sound, ignoring their string.
 */
using UnityEngine;

public class ShipOutAnimationEvent : MonoBehaviour {	
	public void EngineCharge(string s) {
		InGameSound.Instance.ShipEngineWarp();
	}

	public void FlyOut(string s) {
		InGameSound.Instance.ShipWarpFlight();
	}
}
