/*
 * Rotating, tilted wheel of loot items with a gold-priced spin, a highlight on the winning item
 * and a collapsible reward list. Start lays the items on a circle through InitViewSpiner and fills
 * the detail and brief lists. Spin_onClick charges gold, records which item is on top and calls
 * StartSpin, whose DOTween sequence turns the wheel and ends in SpinerFinish_CallBack. Update
 * rescales items by depth every frame until that callback sets isEndSpining, and isSpining blocks
 * a second spin while one is running.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Serializable pair of an item id, which the spinner uses as an index into its sprite list, and a
/// sum.
/// </summary>
[System.Serializable]
public class ItemBox
{
    public int id;
    public int sum;

    public ItemBox(int id, int sum)
    {
        this.id = id;
        this.sum = sum;
    }

}

public class GachaSpiner : MonoBehaviour
{
    private const int sumItem = 15;

    [SerializeField]
    private GameObject objItem;
    [SerializeField]
    private Button btnBack;

    private List<Sprite> listSpriteItem;
    private List<GameObject> listItem;
    private List<ItemBox> listTypeItemInLoot;

    private float angleBetWeenItem;
    private float baseScaleItem;
    private float maxScaleItem;
    private float firstAngle;//must not be 0 to check zeroMaxSize
    /// <summary>
    /// Index into listItem of the item with the most negative world z, set by updateTopItem; it is
    /// 0 until first set.
    /// </summary>
    private int topItem;
    private bool isShowDetail;

    //gameObjet
    [SerializeField]
    private GameObject rewardDetailGroup;
    [SerializeField]
    private GameObject listViewDetail;
    [SerializeField]
    private GameObject listViewBrief;
    [SerializeField]
    private Text lb_gold;
    [SerializeField]
    private Text lb_dyamond;
    private Vector3 posToShowDetail;
    private Vector3 posToHideDetail;
    [SerializeField]
    private Image imgArrow;
    private const int priceSpin = 5;
    [SerializeField]
    private Image img_gacha_slot;

    /// <summary>
    /// isEndSpining stops the per-frame rescaling in Update; isSpining makes Spin_onClick ignore
    /// clicks while a tween sequence runs.
    /// </summary>
    private bool isEndSpining;
    private bool isSpining;

    //spiner config
    #region setConfig
    // Radius from the center of the wheel
    [SerializeField]
    private float radius = 3.0f;


    #endregion

    #region Unity phase
    void Start()
    {
        OutGameSound.Instance.StopSoundTrackHome();
        this.isShowDetail = true;
        this.isEndSpining = false;

        this.posToShowDetail = rewardDetailGroup.transform.localPosition;
        // The hidden position is 234 units below the shown one, and Toogle_detail_onClick moves
        // the group between the two.
        this.posToHideDetail = new Vector3(posToShowDetail.x, posToShowDetail.y - 234, posToShowDetail.z);

        this.img_gacha_slot.gameObject.SetActive(false);

        this.listViewBrief.SetActive(false);
        this.listViewDetail.SetActive(true);

        //init content       
        SetListSpriteItem(UIConfig.Instance.GetItemConfig().GetListSpriteInOrderType());
        InitViewSpiner();
        SetContentListViewReward();
    }

    public void SetListSpriteItem(List<ItemOutGame> listSpriteItem)
    {
    }

    /// <summary>
    /// use to set content for gac ha detail list view
    /// </summary>
    private void SetContentListViewReward()
    {
        // The detail view needs at least as many children as there are loot entries, and the brief
        // view at least six, or GetChild throws.
        for (int i = 0; i < listTypeItemInLoot.Count; i++)
        {
            Image img = listViewDetail.transform.GetChild(i).GetComponent<Image>();
            Image imgB;

            if (img != null)
            {
                img.sprite = listSpriteItem[listTypeItemInLoot[i].id];
            }

            // Only the first six entries also get an icon in the brief view.
            if (i < 6)
            {
                imgB = listViewBrief.transform.GetChild(i).GetComponent<Image>();
                imgB.sprite = listSpriteItem[listTypeItemInLoot[i].id];
            }
        }

    }
    /// <summary>
    /// invi spiner
    /// </summary>
    private void InitViewSpiner()
    {

        //inilize infor
        baseScaleItem = 0.3f;
        maxScaleItem = 0.5f;
        firstAngle = 6.2f;
        listItem = new List<GameObject>();
        angleBetWeenItem = 24f;

        //set item to left
        this.transform.rotation = Quaternion.Euler(new Vector3(55, 0, firstAngle));
        this.transform.position = new Vector3(0, 2.8f, 0);
        for (int i = 0; i < listTypeItemInLoot.Count; i++)
        {
            //insta val
            GameObject item = Instantiate(objItem, this.transform);
            //find position by angle
            float angle = angleBetWeenItem * i;
            // Items sit 24 degrees apart, so fifteen of them fill 360 degrees; item 1 at 24
            // degrees with radius 3 lands at about (2.74, 1.22).
            float item_X = radius * Mathf.Cos(angle * Mathf.PI / 180);
            float item_Y = radius * Mathf.Sin(angle * Mathf.PI / 180);

            // Sets the world position with z = 0, so every item starts in the z = 0 plane; turning
            // the tilted parent later carries it into depth.
            item.transform.position = new Vector2(item_X, item_Y);

            // Sets a fixed world rotation, and Update reapplies it every frame so the parent's
            // turning never tilts the sprites.
            item.transform.rotation = Quaternion.Euler(new Vector3(180, 0, 0));

            Color c = item.GetComponent<SpriteRenderer>().color;
            item.GetComponent<SpriteRenderer>().sprite = listSpriteItem.ToArray()[listTypeItemInLoot[i].id];
            listItem.Add(item);
            Debug.Log("Gia tri value: " + (listTypeItemInLoot[i].id + 1));

        }
    }

    /// <summary>
    /// Use to TopItem;
    /// </summary>
    private void updateTopItem()
    {
        // Starting from 0 means only items with negative z count; if none is below zero, topItem
        // keeps its previous value.
        float zTop = 0f;
        for (int i = 0; i < listItem.Count; i++)
        {
            var item = listItem.ToArray()[i];
            if (item.transform.position.z < zTop)
            {
                zTop = item.transform.position.z;
                topItem = i;
            }
        }
    }

    /// <summary>
    /// use to update size of sprite all the time
    /// </summary>
    void Update()
    {
        if (isEndSpining)
            return;

        //update size  of all ship when start running
        for (int i = 0; i < listItem.Count; i++)
        {
            var item = listItem.ToArray()[i];
            item.transform.rotation = Quaternion.Euler(new Vector3(180, 0, 0));
            Vector3 pos = item.transform.position;
            // Items at z 0 or above keep the base scale of 0.3; items with negative z grow toward
            // 0.5 as z approaches -radius.
            if (pos.z >= 0)
                item.transform.localScale = new Vector3(baseScaleItem, baseScaleItem, 1);
            else
            {
                // With radius 3 and z = -1.5: 0.3 - (-1.5 / 3 × 0.2) = 0.3 + 0.1 = 0.4.
                float scale = baseScaleItem - (pos.z / radius * (maxScaleItem - baseScaleItem));
                item.transform.localScale = new Vector3(scale, scale, 1);
            }
        }

    }

    /// <summary>
    /// tweeing rotation spiner
    /// </summary>
    /// <param name="index"></param>
    private void StartSpin(int index)
    {
        this.isSpining = true;
        this.isEndSpining = false;
        this.img_gacha_slot.gameObject.SetActive(false);
        // Two full backward turns, then 24 degrees per index step between the current top item and
        // the target; topItem 5 and index 2 give -720 + 72 = -648.
        float round = -720;
        float finalAngle = 0;
        if (topItem > index)
        {
            finalAngle = round + angleBetWeenItem * (topItem - index);
        }
        else
        {
            finalAngle = round + angleBetWeenItem * (topItem - index);
        }
        float speedAccelerate = 10;
        float speedDecelerate = 2;

        Sequence seq = DOTween.Sequence();

        // The three tweens add 10, then finalAngle - 12, then 2 degrees about local z, so the
        // total is exactly finalAngle; the middle term must subtract whatever the outer two add.
        Tweener accelerate = transform.DORotate(new Vector3(0, 0, speedAccelerate), 0.8f, RotateMode.LocalAxisAdd);
        Tweener roration = transform.DORotate(new Vector3(0, 0, finalAngle - speedAccelerate - speedDecelerate), 2f, RotateMode.LocalAxisAdd);
        Tweener decelerate = transform.DORotate(new Vector3(0, 0, speedDecelerate), 0.4f, RotateMode.LocalAxisAdd);

        seq.Append(accelerate);
        seq.Append(roration);
        seq.Append(decelerate);

        // Runs only after all three appended tweens have finished in order.
        seq.AppendCallback(SpinerFinish_CallBack);
        OutGameSound.Instance.PlaySoundGacha();

    }

    private void SpinerFinish_CallBack()
    {
        isEndSpining = true;
        isSpining = false;

        this.img_gacha_slot.gameObject.SetActive(true);

        // Works out the top item from actual positions rather than the target index, then enlarges
        // it to 0.6, which Update leaves alone now that isEndSpining is set.
        updateTopItem();
        listItem.ToArray()[topItem].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        OutGameSound.Instance.StopSoundGacha();
        QuestMNG.Instance.ListenerQuestOutGame(ACTION_OUTGAME.GACHA);
    }
    #endregion

    #region mono phase

    public void GoBackHome_OnCLick()
    {
        FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
    }

    public void Spin_onClick()
    {
        if (isSpining)
            return;

        // Integer Random.Range excludes its upper bound, so targetIndex runs from 1 to Count - 1
        // and index 0 is never chosen.
        int targetIndex = Random.Range(0, listTypeItemInLoot.Count - 1) + 1; //randomType


        Debug.Log("rad value: " + (listTypeItemInLoot[targetIndex].id + 1));

        // A spin costs priceSpin (5) gold; with less gold the click does nothing.
        if (GameData.Instance.dataKeeper.Gold >= priceSpin)
        {
            UIPlayerInfor.Instance.AddGold(-priceSpin, true);
            RefreshUI();

            // finalAngle is measured from the current top item, so it must be recomputed before
            // StartSpin.
            updateTopItem();
            StartSpin(targetIndex);
        }
    }

    /// <summary>
    /// refres UI gacha
    /// </summary>
    private void RefreshUI()
    {
        //count crystal from game data
        lb_gold.text = GameData.Instance.dataKeeper.Gold.ToString();
        lb_dyamond.text = GameData.Instance.dataKeeper.Crystal.ToString();
    }

    public void Toogle_detail_onClick()
    {
        Vector3 target = rewardDetailGroup.transform.position;
        if (isShowDetail)
        {
            isShowDetail = false;
            // Hiding swaps to the brief list only after the move finishes, while showing swaps to
            // the detail list at once before moving up.
            UIEffector.MoveUIEffect(rewardDetailGroup, posToHideDetail, 0.5f, HideDetail_CallBack);
            imgArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            isShowDetail = true;
            ShowDetail_CallBack();
            UIEffector.MoveUIEffect(rewardDetailGroup, posToShowDetail, 0.5f, null);
            imgArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }

    }

    /// <summary>
    /// show content brieft and hide detail
    /// </summary>
    private void HideDetail_CallBack()
    {
        listViewBrief.SetActive(true);
        listViewDetail.SetActive(false);
    }

    /// <summary>
    /// show content detail  and hide brief
    /// </summary>
    private void ShowDetail_CallBack()
    {
        listViewBrief.SetActive(false);
        listViewDetail.SetActive(true);
    }
    #endregion
}
