/*
 * Each frame, while the subscription is active, copies the pack's price into this object's Text;
 * otherwise the label keeps its current text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdatePriceStringIapTradeLicense : MonoBehaviour
{
    [SerializeField] private ItemCrystalsPacksData it;

    // Update is called once per frame
    void Update()
    {
        if (GameData.Instance.dataKeeper.IsActiveSubscription())
        {
            GetComponent<Text>().text = it.Price;
        }
    }
}
