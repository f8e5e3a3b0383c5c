using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so this component has no behaviour.
/// </summary>
public class SlidingTab : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
