/*
 * Spins a child shuriken transform about its z axis each physics step at rotateSpeed degrees per
 * second.
 */
using UnityEngine;

public class ShurikenBullet : MonoBehaviour {
    
    private Transform mytransform;
    public Transform myTransform { get { return this.transform; } }

    [SerializeField]
    float rotateSpeed;

    [SerializeField]
    Transform shuriken;

	private void Awake () {
        mytransform = GetComponent<Transform>();
    }

    private void Start () {
    }

    private void FixedUpdate () {
        // Scaling by fixedDeltaTime makes the spin independent of step rate, e.g. a rotateSpeed of
        // 360 gives one turn per second.
        shuriken.Rotate(new Vector3(0, 0, rotateSpeed * Time.fixedDeltaTime));
    }
}
