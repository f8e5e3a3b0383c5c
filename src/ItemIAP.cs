using UnityEngine;

/// <summary>
/// Holds only idItem; the lifecycle methods are empty.
/// </summary>
public class ItemIAP : MonoBehaviour
{
    public int idItem;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
