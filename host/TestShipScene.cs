using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The ship test: the in-game scene with the test controller, which flies level "-100".</summary>
    static void TestShip()
    {
        InGameScene(typeof(ShipTestController)).SetActive(true);
    }
}
