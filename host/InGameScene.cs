using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The campaign level being played.</summary>
    static void InGame()
    {
        Common();
    }
}
