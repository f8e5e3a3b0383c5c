/*
 * Boss bullet that gets a random sprite rotation each time it is enabled and deactivates itself
 * once it moves more than 2.5 units outside the play bounds.
 */
using UnityEngine;

public class MagboltBullet : BossBullet
{
    [SerializeField] private Transform sprite;

    protected float maxX;
    protected float maxY;
    protected float minX;
    protected float minY;

    protected override void Awake()
    {
        base.Awake();
        this.maxX = Static.MaxX + 2.5f;
        this.maxY = Static.MaxY + 2.5f;
        this.minX = Static.MinX - 2.5f;
        this.minY = Static.MinY - 2.5f;
    }

    private void OnEnable()
    {
        // Random.Range with ints excludes the top value, so the angle is 0 to 358 degrees.
        this.sprite.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 359));
    }

    protected override void FixedUpdate()
    {
        Vector3 position = this.myTransform.position;
        if (position.x < this.minX || position.x > this.maxX || position.y < this.minY || position.y > this.maxY)
        {
            this.gameObject.SetActive(false);
            this.StopAllCoroutines();
        }
    }

    protected override void OnBecameInvisible() { }
}
