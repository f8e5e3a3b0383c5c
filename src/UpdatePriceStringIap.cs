using UnityEngine;
using UnityEngine.UI;

public class UpdatePriceStringIap : MonoBehaviour
{
    [SerializeField] private ItemCrystalsPacksData it;

    // Update is called once per frame
    void Update()
    {
        // Set every frame, so a price that arrives later still shows.
        GetComponent<Text>().text = it.Price;
    }
}
