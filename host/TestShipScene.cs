using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The ship test screen.</summary>
    static void TestShip()
    {
        Common();
    }
}
