using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The gacha screen.</summary>
    static void Gacha()
    {
        Common();
    }
}
