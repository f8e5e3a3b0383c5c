/*
 * Displays one reward row on the victory screen. SetContent fills in the amount text, the item
 * icon and the piece marker, and stores the base amount in goldReward. For a gold row, BonusGold
 * later credits extra gold and counts the label up from that base to the new total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardVictory : MonoBehaviour
{
    [SerializeField]
    GameObject fxDoubleGold;
    [SerializeField]
    Image img_Slot;
    [SerializeField]
    Image img_peice;
    [SerializeField]
    Image img_Content;
    [SerializeField]
    Text lb_Sumvalue;
    [HideInInspector]
    public float goldReward;
    public GOLD_REWARD goldRw;

    Animation aniDoubleGold;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetContent(ITEM_NAME reward, float sumVal, GOLD_REWARD goldRw = GOLD_REWARD.COLLECT)
    {
        this.goldRw = goldRw;
        lb_Sumvalue.text = Mathf.Round(sumVal).ToString();
        img_Content.sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(reward);
        goldReward = sumVal;

        // The enum's zero value and the five named piece items show the piece marker. Every other
        // item hides it.
        if (reward == 0
            || reward == ITEM_NAME.SPITFIRE_PIECES
            || reward == ITEM_NAME.REDTAIL_PIECES
            || reward == ITEM_NAME.FIZARD_PIECES
            || reward == ITEM_NAME.CORVUS_PIECES
            || reward == ITEM_NAME.CRYO_PIECES)
        {
            img_peice.gameObject.SetActive(true);
        }
        else
        {
            img_peice.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// only use this function with gold value!!!
    /// </summary>
    public void BonusGold(bool isX2, GOLD_REWARD gRw = GOLD_REWARD.COLLECT)
    {
        // Only the extra amount is credited here. Example with a base of 300: isX2 credits 300 and
        // counts up to 600, while the half bonus credits 150 and counts up to 450.
        float goldTarget = goldReward;
        if (isX2)
        {
            goldTarget = goldReward * 2;
            UIPlayerInfor.Instance.AddGold(goldReward, false);

            StartCoroutine(ShowEffDoubleGold(goldTarget));
        }
        else
        {
            float bonus = goldTarget * 0.5f;
            goldTarget = goldTarget + bonus;
            UIPlayerInfor.Instance.AddGold(bonus, false);

            StartCoroutine(ShowEffDoubleGold(goldTarget));
        }
    }

    /// <summary>
    /// After 0.8s it plays the intro clip, then raises the label by 100 every 0.1s, clamped at
    /// goldTarget. Example from 300 to 450: it shows 400, then 450, and stops.
    /// </summary>
    IEnumerator ShowEffDoubleGold(float goldTarget)
    {
        yield return new WaitForSeconds(0.8f);
        fxDoubleGold.SetActive(true);
        GetComponent<Animation>().Play("Double_Intro");

        float delta = 100;
        float curGold = goldReward;
        do
        {
            curGold += delta;
            if (curGold < 0)
            {
                curGold = 0;
            }
            else if (curGold > goldTarget)
            {
                curGold = goldTarget;
            }
            lb_Sumvalue.text = Mathf.Round(curGold).ToString();
            yield return new WaitForSeconds(0.1f);
        } while (curGold < goldTarget);
    }
}
