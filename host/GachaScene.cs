using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The gacha screen: its controller and the spinner wheel.</summary>
    static void Gacha()
    {
        Common();
        GameObject layers = Root("LayerManager", typeof(LayerManager));
        Root("GachaController", typeof(GachaController)).transform.SetParent(layers.transform, false);
        Root("GachaSpiner", typeof(GachaSpiner));
    }
}
