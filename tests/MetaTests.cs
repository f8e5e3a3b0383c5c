/*
 * Checks the home screen's meta features through scripted commands and direct handler calls. It
 * covers the daily gift and its saving on relaunch, quest claiming, the weekly tab, settings
 * stored in PlayerPrefs and back-key handling. It also covers the Facebook login and cloud restore
 * without a connection, the confirm popup, and the rating and quest-progress popups. Private
 * fields are read through Fresh's Field helper and open screens are found with Live. Every test
 * ends by checking Engine counted no exceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class MetaTests
{
    /// <summary>
    /// Read on every call rather than cached, so it follows whatever GameData.Instance currently
    /// holds.
    /// </summary>
    static QuestKeeper Quests
    {
        get { return GameData.Instance.questKeeper; }
    }

    /// <summary>
    /// Finds the live row showing the given quest by reference; First throws when the quest has no
    /// row, so a hidden quest fails the test here.
    /// </summary>
    static ItemQuest Item(IQuest quest)
    {
        return Object.FindObjectsOfType<ItemQuest>().First(i => i.Quest == quest);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpendingTheDailyGiftOnAnUpgradeFinishesTheShopperQuestWhoseClaimPaysTheShownReward(bool leftAtOnce)
    {
        Fresh.Returning(4);
        // The upgrade spends gold claimed from the daily gift, which is what moves SPEND_GOLD to
        // 1000 and finishes it.
        Fresh.Type("PopupDailyGift.Claim_OnClick", "PopupOpenDailyGift.Close_OnClick", "click TAB_UPGRADE",
            "UIUpgradeController.UIUpgrade_LevelUp_OnClick", "click TAB_QUEST", "wait 1");
        IQuest spend = Quests.GetQuest("SPEND_GOLD");
        Assert.True(spend.isFinish);
        Assert.Equal(1000, spend.curProgress);
        ItemQuest item = Item(spend);
        Assert.Equal("Completed", Field<Text>(item, "lb_progress").text);
        Assert.Equal("2", Field<Text>(item, "lb_reward").text);

        // The claim pays the shown 2 crystals, so 8 becomes 10. The quest then moves to its next
        // goal of 3000 while keeping the 1000 already spent, so it is no longer finished.
        item.CLaim_OnClick();
        // The false case claims and waits on the quests tab; the true case leaves it at once, and
        // both must end with the same balance.
        if (leftAtOnce)
        {
            // Leaving the quests while the claim's effect still plays pays the reward all the same.
            Fresh.Type("click TAB_PLAY");
        }
        Engine.RunFor(1f);
        Assert.Equal(10, Keeper.Crystal);
        Assert.False(spend.isFinish);
        Assert.Equal("1000/3000", Field<Text>(item, "lb_progress").text);
        // No ad ever loads, so the watch-ad quest stays hidden.
        Assert.DoesNotContain(Object.FindObjectsOfType<ItemQuest>(), i => i.Quest.strTypeQuest == "ADS");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheWeeklyTabShowsTheWeeklyQuestsAndBackReturnsToPlay()
    {
        Fresh.Returning(4);
        Fresh.Type("PopupDailyGift.Close_OnClick", "click TAB_QUEST", "wait 1",
            "IQuestMNG.SwitchTab_OnClick btn_tab_weekly_quest", "wait 1");
        IQuestMNG screen = Live<IQuestMNG>();
        Assert.Equal(QUEST_TAB.TAB_WEEKLY, screen.curTab);
        // The row count equals the weekly list's size, so daily rows are not shown alongside the
        // weekly ones.
        Assert.Equal(Quests.listWeekQuest.Count, Object.FindObjectsOfType<ItemQuest>().Length);
        Assert.Equal("Kill 100 enemies with CORVUS", Field<Text>(Item(Quests.GetQuest("RANDOM_SHIP")), "lb_decs").text);

        // Escape on the quests screen closes it and makes the play tab current.
        Fresh.Type("key Escape", "wait 1");
        Assert.Null(Live<IQuestMNG>());
        Assert.Equal(TAB_TYPE.TAB_PLAY, UIPlayerInfor.Instance.curTab);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheLoginQuestOpensTheDailyGiftAndIsClaimedOnTheNextVisit()
    {
        Fresh.Returning(4);
        Fresh.Type("PopupDailyGift.Close_OnClick", "click TAB_QUEST", "wait 1");
        IQuest login = Quests.GetQuest("DAILY_GIFT");
        // Opening the login quest's row brings up the daily gift. Claiming it adds 1000 gold (100
        // becomes 1100) and finishes the quest, but its crystal is not paid yet, so crystals stay
        // 8.
        Item(login).Open_OnClick();
        Fresh.Type("wait 1", "PopupDailyGift.Claim_OnClick", "PopupOpenDailyGift.Close_OnClick", "wait 1");
        Assert.Null(Live<PopupDailyGift>());
        Assert.Equal(1100, Keeper.Gold);
        Assert.True(login.isFinish);
        Assert.Equal(8, Keeper.Crystal);

        // Coming back to the quests pays the login quest's crystal (8 becomes 9) and removes the
        // quest, so GetQuest returns null for it.
        Fresh.Type("click TAB_PLAY", "click TAB_QUEST", "wait 1");
        Assert.Equal(9, Keeper.Crystal);
        Assert.Null(Quests.GetQuest("DAILY_GIFT"));
        Assert.False(Quests.isHasDailyGift);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheDailyGiftIsGivenOnceAndItsGoldIsSavedOnQuit()
    {
        Fresh.Home();
        // A new player sees the daily gift popup on reaching home.
        Assert.NotNull(Live<PopupDailyGift>());
        Fresh.Type("PopupDailyGift.Claim_OnClick", "wait 1");
        Assert.Equal(1100, Keeper.Gold);
        // The open-gift panel stays up after the claim until it is closed by itself.
        Assert.True(Field<PopupOpenDailyGift>(Live<PopupDailyGift>(), "popupOpenGift").gameObject.activeSelf);
        Fresh.Type("PopupOpenDailyGift.Close_OnClick", "wait 1");
        Assert.Null(Live<PopupDailyGift>());
        Assert.Equal(1, Keeper.GetCurDayDailyGift());
        Assert.Equal(0, Engine.ExceptionCount);
        // After the relaunch the gold is still 1100, the gift is not offered again, and the gold
        // label uses a thousands separator.
        Fresh.Relaunch();
        Assert.Equal(1100, Keeper.Gold);
        Assert.Null(Live<PopupDailyGift>());
        Assert.Equal("1,100", Field<Text>(Live<UINavigatorController>(), "lb_gold").text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SettingsSaveTheMusicToggleAndTheLanguageSwitchRelabelsTheScreen()
    {
        Fresh.Home();
        Fresh.Type("PopupDailyGift.Close_OnClick", "UINavigatorController.Setting_OnClick", "wait 1");
        UISettingController settings = Live<UISettingController>();
        Toggle music = Field<Toggle>(settings, "tog_music");
        // Child 3 of a toggle holds its on label and child 2 its off label.
        Assert.Equal("On Off", music.transform.GetChild(3).GetComponent<Text>().text + " " + music.transform.GetChild(2).GetComponent<Text>().text);
        // Setting isOn and then calling the handler reproduces a tap. The result is the music
        // being off, 0 stored under MusicOn, and the off label shown.
        music.isOn = false;
        settings.Toogle_OnCLick(music);
        Assert.False(SoundManager.Instance.MusicOn);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
        Assert.True(music.transform.GetChild(2).gameObject.activeSelf);

        // Choosing language 1 relabels the settings screen that is already open, so the sound
        // toggle's on label no longer reads "On".
        Fresh.Type("UISettingController.ChangeLaguage_OnClick", "wait 1", "PopupSettingLaguage.ChangeStatus_OnClick 1", "wait 1");
        Assert.Equal("Bật", Field<Toggle>(settings, "tog_sound").transform.GetChild(3).GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("language"));
        // Each Escape closes only the topmost screen: first the language popup, then the settings.
        Fresh.Type("key Escape", "wait 1");
        Assert.Null(Live<PopupSettingLaguage>());
        Assert.NotNull(Live<UISettingController>());
        Fresh.Type("key Escape", "wait 1");
        Assert.Null(Live<UISettingController>());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BackAtHomeAsksToQuitAndBackAgainStays()
    {
        Fresh.Home();
        // Escape on the bare home screen opens the quit popup, and a second Escape closes it
        // without quitting.
        Fresh.Type("PopupDailyGift.Close_OnClick", "wait 1", "key Escape", "wait 1");
        Assert.NotNull(Live<QuitPopup>());
        Fresh.Type("key Escape", "wait 1");
        Assert.Null(Live<QuitPopup>());
        // While the announcement is open, Escape closes only the announcement and does not open
        // the quit popup.
        Fresh.Type("UIHomeController.ShowAnnounce_OnClick", "key Escape", "wait 1");
        Assert.Null(Live<PopupAnnounce>());
        Assert.Null(Live<QuitPopup>());

        Fresh.Type("key Escape", "QuitPopup.Yes");
        Assert.True(Application.quitRequested);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FacebookLoginIsCancelledAndTheCloudRestoreEndsOfflineWithoutAsking()
    {
        Fresh.Home();
        // The login does not succeed, so the player stays logged out and the login button stays
        // visible.
        Fresh.Type("PopupDailyGift.Close_OnClick", "UINavigatorController.ShowPlayerInfor_OnClick", "PopupUserInfor.FaceBookLogin_OnClick", "wait 1");
        Assert.False(FBManager.Instance.isLoggedIn);
        Assert.True(Field<GameObject>(Live<PopupUserInfor>(), "fbLoginButton").activeSelf);

        bool? restored = null;
        // The result arrives through the callback; the wait allows up to 60 for the request to
        // end. It ends false, with the session's backup failure flagged and no earlier sync
        // recorded.
        SyncDataManager.Instance.CheckRestoreDeviceId(r => restored = r);
        Assert.True(Engine.RunUntil(() => restored.HasValue, 60f));
        Assert.False(restored.Value);
        Assert.True(Field<bool>(SyncDataManager.Instance, "thisSessionGetBackupFail"));
        Assert.False(SyncDataManager.Instance.HaveUEverSyncBefore);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheConfirmPopupAnswersNoAndCloses()
    {
        Fresh.Home();
        bool? answer = null;
        // The texts are passed as keys and shown resolved, as the next assertions read.
        PopupManager.Instance.Show("lb_inform", "lb_restore_asking", PopupType.Confirm, "btn_yes", "btn_no", a => answer = a);
        Assert.Equal("Restore your saved progress?", Field<Text>(PopupManager.Instance, "contentT").text);
        Assert.Equal("No", Field<Text>(PopupManager.Instance, "cancelT").text);
        // Invoking the cancel button's onClick passes false to the callback and hides the panel.
        Field<Button>(PopupManager.Instance, "cancelButton").onClick.Invoke();
        Assert.False(answer.Value);
        Assert.False(Field<GameObject>(PopupManager.Instance, "panel").activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AfterAVictoryTheRatingPopupThanksAndOpensTheStoreAndTheQuestProgressListsQuests()
    {
        Fresh.Home();
        // The popup is created and shown directly. Rating 5 opens a URL ending in the app's
        // identifier, hides child 0 and shows child 1.
        LayerManager.CreateLayer<RatingController>().Show(LAYER_TYPE.POPUP);
        Fresh.Type("RatingController.ChoiceRate 5", "wait 1");
        Assert.EndsWith(Application.identifier, Application.lastOpenedURL);
        Assert.True(Live<RatingController>().transform.GetChild(1).gameObject.activeSelf);
        Assert.False(Live<RatingController>().transform.GetChild(0).gameObject.activeSelf);

        LayerManager.CreateLayer<PopupQuestProgress>().Show(LAYER_TYPE.POPUP);
        // One frame lets the popup build its rows before their labels are read.
        Engine.Frame();
        Assert.Contains(Object.FindObjectsOfType<ItemQuestProgression>(), p => Field<Text>(p, "txt_prog").text == "0/30");
        Fresh.Type("PopupQuestProgress.Close_OnClick", "wait 1");
        Assert.Null(Live<PopupQuestProgress>());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
