using UnityEngine;
using UnityEngine.UI;

public class ItemSelectShip : MonoBehaviour
{
    [SerializeField] private Image imgShip;
    [SerializeField] private Text nameShip;
    [SerializeField] private Text descShip;
    [HideInInspector]
    public int idShip;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Stores the id so the slider can match items to owned ships, then shows that ship's preview
    /// sprite at native size with its name.
    /// </summary>
    public void SetContent(int idShip)
    {
        this.idShip = idShip;
        imgShip.sprite = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(idShip).spritePreShow;
        nameShip.text = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(idShip).nameShip.ToString();
        imgShip.SetNativeSize();
    }
}
