using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The endless mode.</summary>
    static void Endless()
    {
        Common();
    }
}
