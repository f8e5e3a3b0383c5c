/*
 * Caches its own Transform once in Awake and exposes it as myTransform.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    private Transform mytransform;
    public Transform myTransform { get { return mytransform; } }
    void Awake()
	{
		mytransform = this.transform;
	}

	void Start()
	{

	}
}
