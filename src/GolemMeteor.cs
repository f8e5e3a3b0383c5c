/*
 * On each enable, the meteor gets a random uniform x/y scale, a random z between -0.5 and 0.5 and,
 * when rotateRange has two entries, a random spin speed; Update then spins the stone child. The
 * int Range excludes the upper bound, so randomRange [8, 12] gives scales from 0.8 to 1.1.
 */
using UnityEngine;

public class GolemMeteor : BossBullet
{
    [SerializeField]
    int[] randomRange;
    [SerializeField]
    int[] rotateRange;
    [SerializeField]
    float rotateSpeed;
    [SerializeField]
    Transform stone;

    void OnEnable()
    {
        float randomScale = UnityEngine.Random.Range(randomRange[0], randomRange[1]) / 10f;
        myTransform.localScale = new Vector3(randomScale, randomScale, 1);
        Vector3 posTranform = myTransform.position;
        posTranform.z = UnityEngine.Random.Range(-0.5f, 0.5f);
        myTransform.position = posTranform;
        if (rotateRange.Length > 1)
        {
            rotateSpeed = UnityEngine.Random.Range(rotateRange[0], rotateRange[1]);
        }
    }

    void Update()
    {
        if (stone)
        {
            stone.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
        }
    }
}
