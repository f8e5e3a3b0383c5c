/*
 * An animation event handler that calls DropBlade on the linked VisionBehavior.
 */
using UnityEngine;

public class VisionAnimEvent : MonoBehaviour
{
    [SerializeField] private VisionBehavior visionBehavior;

    public void DropBlade(string eventParam)
    {
        visionBehavior.DropBlade();
    }
}
