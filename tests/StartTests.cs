/*
 * Checks that a new player reaches home showing 100 gold and 8 crystals, the crystals read from
 * lb_ruby.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheLoadingScreenHandsOverToHomeWithTheStartingGoldAndCrystals()
    {
        Fresh.Home();
        UINavigatorController navigator = Object.FindObjectOfType<UINavigatorController>();
        Assert.Equal("100", ((UnityEngine.UI.Text)Engine.GetField(navigator, "lb_gold")).text);
        Assert.Equal("8", ((UnityEngine.UI.Text)Engine.GetField(navigator, "lb_ruby")).text);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
