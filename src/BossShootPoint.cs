using UnityEngine;

public enum BossPattern {
    Euler, LockOn
}
/// <summary>
/// Carries no logic: Start and Update are both empty.
/// </summary>
public class BossShootPoint : MonoBehaviour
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
