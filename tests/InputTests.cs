/*
 * Drives the game with Fresh's scripted command lines and checks the state that results. The
 * command lines are handler calls with arguments, clicks, keys, touches and waits. One test steers
 * the ship by touch in both control styles, then chases a dropped coin until gold is collected.
 * Another checks the tooltips on locked tabs and that unreadable commands are echoed to standard
 * output with a "?" prefix. The last checks that a session's analytics event and a quest's
 * progress survive a relaunch, and every test ends by asserting Engine counted no exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class InputTests
{
    /// <summary>
    /// Builds a touch command from a world position. Invariant formatting keeps the decimal point a
    /// dot in any culture, so ("drag", (1.5, -2, 0)) always gives "drag 1.5 -2".
    /// </summary>
    static string Finger(string verb, Vector3 p)
    {
        return FormattableString.Invariant($"{verb} {p.x} {p.y}");
    }

    /// <summary>
    /// Only x and y are compared, because the Vector3 converts to Vector2 and drops z; the
    /// tolerance is 0.01 units and the failure message shows both values.
    /// </summary>
    static void Near(Vector2 expected, Vector3 actual)
    {
        Assert.True(Vector2.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void TheFingerSteersTheShipInBothControlStylesOntoADroppedCoin()
    {
        Fresh.Home();
        // Style B, chosen in the settings: the ship flies to one unit above the finger.
        Fresh.Type("PopupDailyGift.Close_OnClick", "UINavigatorController.Setting_OnClick", "wait 1",
            "click tog_control", "UISettingController.Toogle_OnCLick tog_control", "key Escape", "wait 1",
            "UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level1", "PopupLevelConfirm.Play_OnClick");
        // Waits, within a limit of 20, until the level exists and the ship accepts movement;
        // touches sent earlier would be lost.
        Assert.True(Engine.RunUntil(() => GameController.Instance && Ship.moveAble, 20f));
        // The finger ends at (2, -3), so the ship should settle one unit above it at (2, -2).
        Fresh.Type("touch 0 -4", "drag 2 -3", "wait 0.5");
        Near(new Vector2(2f, -2f), Ship.myTransform.position);

        // Style A, switched in the pause menu: the ship keeps its offset from the finger.
        Fresh.Type("release", "key Escape", "wait 1", "click tog_control", "PopupMenuInGame.Toogle_OnCLick tog_control", "PopupMenuInGame.Resume_OnClick",
            "touch 0 0", "drag -1 1", "wait 0.5");
        // In style A the finger moves by (-1, 1), from (0, 0) to (-1, 1), and that delta added to
        // the ship's (2, -2) gives (1, -1).
        Near(new Vector2(1f, -1f), Ship.myTransform.position);

        // Waits for a coin more than 3 units from the ship, so it must be reached by dragging;
        // zero collected gold confirms nothing was picked up on the way.
        Assert.True(Engine.RunUntil(() => GameController.Instance.items.Any(i => i is Coin && Vector2.Distance(i.myTransform.position, Ship.myTransform.position) > 3f), 30f));
        Assert.Equal(0, GameController.Instance.collectedGold);
        Item coin = GameController.Instance.items.First(i => i is Coin);
        // Touching down at the ship's own position makes the kept offset zero, so each following
        // drag moves the ship onto the finger.
        Fresh.Type("release", Finger("touch", Ship.myTransform.position));
        Assert.True(Engine.RunUntil(() =>
        {
            // The drag target is read again on every frame because the coin keeps falling.
            Fresh.Type(Finger("drag", coin.myTransform.position));
            return GameController.Instance.collectedGold > 0;
        }, 3f));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ATapOnALockedTabShowsWhenItUnlocksAndAnUnreadableLineIsRefused()
    {
        Fresh.Home();
        Fresh.Type("PopupDailyGift.Close_OnClick", "click TAB_UPGRADE", "wait 1");
        Assert.Null(Live<UIUpgradeController>());
        Text tip = Field<GameObject>(Live<UINavigatorController>(), "toolTip").GetComponent<Tooltip>().TextContent;
        Assert.Equal("Upgrade unlocks at level 2", tip.text);
        Fresh.Type("click TAB_QUEST", "wait 1");
        Assert.Equal("Quests unlocks at level 4", tip.text);

        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter output = new System.IO.StringWriter();
        // Standard output is captured so the echoed refusals can be compared; the finally block
        // restores it even if Type throws.
        Console.SetOut(output);
        try
        {
            Fresh.Type("wait abc", "UINavigatorController.SwitchTab NOT_A_TAB");
        }
        finally
        {
            Console.SetOut(console);
        }
        // "wait abc" has no number and NOT_A_TAB names no tab; each refused line is echoed once.
        // Carriage returns are removed so Windows line endings compare equal.
        Assert.Equal("? wait abc\n? UINavigatorController.SwitchTab NOT_A_TAB\n", output.ToString().Replace("\r", ""));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AQuestsProgressMadeBeforeQuittingIsShownAfterTheNextStart()
    {
        Fresh.Returning(4);
        Fresh.Type("PopupDailyGift.Claim_OnClick", "PopupOpenDailyGift.Close_OnClick", "click TAB_UPGRADE",
            "UIUpgradeController.UIUpgrade_LevelUp_OnClick", "wait 1");
        // Counting the events before the relaunch lets the next assertion demand exactly one more,
        // whatever earlier sessions sent.
        int sessionsSent = Firebase.Analytics.FirebaseAnalytics.Events.Count(e => e.Key == "end_session_1");
        Fresh.Relaunch();
        // The session's analytics, saved on quitting, are sent on the next start.
        Assert.Equal(sessionsSent + 1, Firebase.Analytics.FirebaseAnalytics.Events.Count(e => e.Key == "end_session_1"));
        Fresh.Type("click TAB_QUEST", "wait 1");
        IQuest spend = GameData.Instance.questKeeper.GetQuest("SPEND_GOLD");
        // The row is matched by quest reference, not by text, so the label read belongs to
        // SPEND_GOLD.
        Assert.Equal("Completed", Field<Text>(UnityEngine.Object.FindObjectsOfType<ItemQuest>().First(i => i.Quest == spend), "lb_progress").text);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
