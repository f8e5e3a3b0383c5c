using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The endless mode: the in-game scene with the endless controller and its wave mix.</summary>
    static void Endless()
    {
        GameObject game = InGameScene(typeof(EndlessController));
        List<RandomBehavior> mix = new List<RandomBehavior>();
        foreach ((BehaviorScript script, WaveType type, int percent) in new[] { (BehaviorScript.MixedBalance, WaveType.Formation, 30),
            (BehaviorScript.MixedDiveFocus, WaveType.Formation, 15), (BehaviorScript.MixedShootFocus, WaveType.Formation, 15),
            (BehaviorScript.StalkWave, WaveType.Stalk, 10), (BehaviorScript.FreeWave, WaveType.Free, 10), (BehaviorScript.AsteroidWave, WaveType.Meteor, 10) })
        {
            mix.Add(new RandomBehavior { behaviorScript = script, waveType = type, percento = percent });
        }
        Engine.SetField(game.GetComponent<EndlessController>(), "randomBehaviors", mix.ToArray());
        // The scene's level number: nothing in endless sets it, and each wave's start parses it.
        Engine.SetField(game.GetComponent<EndlessController>(), "currentLevelNumber", "0");
        game.SetActive(true);
    }
}
