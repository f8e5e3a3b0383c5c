/*
 * Holds the list of ships the player owns.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerShip {
    public List<ShipInfo> ships = new List<ShipInfo>();
	
}
