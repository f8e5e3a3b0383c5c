using UnityEngine;

/// <summary>
/// What homing missiles chase when no enemy is left: a point above the play area, so they fly
/// off screen and go back to the pool. Created on first use, as Pooling is.
/// </summary>
public class DummyTarget : MonoBehaviour
{
    private static DummyTarget instance;
    private Transform mytransform;

    public static DummyTarget Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("DummyTarget").AddComponent<DummyTarget>();
            }
            return instance;
        }
    }

    public Transform myTransform
    {
        get { return mytransform; }
    }

    private void Awake()
    {
        instance = this;
        mytransform = transform;
        mytransform.position = new Vector3(0, Static.MaxY + 5f, 0);
    }
}
