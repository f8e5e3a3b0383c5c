/*
 * Runs a meteor-shower wave that starts again on each enable. In each volley a side is picked from
 * a seeded random sequence. Ten meteors are spawned along the top edge and, for a leaning side,
 * along the left or right edge, and all of them share one travel direction. Each meteor gets its
 * scale and health from a random size index, a random speed and an AOE warning, and is registered
 * with GameController. The list is then shuffled and launched one by one by StartMoveMeteor. After
 * a cooldown that coroutine either reopens canAttack for the next volley or removes the
 * MeteorNewBaseEnemy on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeteorNew : MonoBehaviour
{
    /// <summary>
    /// Pause between launching consecutive meteors of a volley in StartMoveMeteor.
    /// </summary>
    [SerializeField] private float delayTimeBetweenMoveMeteor = 0.2f;
    /// <summary>
    /// Wait after the last launch before the next volley may start or the wave ends.
    /// </summary>
    [SerializeField] private float cooldownAttack = 1f;
    /// <summary>
    /// The wave ends after the first volley whose turn count exceeds this value, so a value of 3
    /// gives four volleys.
    /// </summary>
    [SerializeField] private int numberTunrEndWave;

    /// <summary>
    /// Spawn bounds, one unit beyond Static.MaxX and Static.MaxY, set in OnEnable.
    /// </summary>
    private float borderBigx;
    private float borderBigy;

    private int countTurnFight;
    /// <summary>
    /// Gate between CreateMeteor and StartMoveMeteor: cleared when a volley starts and set again
    /// after its launches and cooldown.
    /// </summary>
    private bool canAttack;

    /// <summary>
    /// Indexed by the same 0 to 4 size index that GetHealthMeteor maps to health, so entry 0 gets
    /// triple health and entries 3 and 4 get base health.
    /// </summary>
    private readonly string[] listMeteorName = new string[]
    {
        "MeteorNewL", "MeteorNewM1", "MeteorNewM2", "MeteorNewS1", "MeteorNewS2",
    };

    private int numberMeteorPerVolley;
    private float timeWarning;
    private MeteorNewBaseEnemy meteorNewBaseEnemy;
    /// <summary>
    /// When true, every meteor uses the MeteorNewBig prefab scaled down by its size index; when
    /// false, the prefab comes from listMeteorName.
    /// </summary>
    bool isUseMeteorGolem;

    // Runs on each enable, so a pooled meteor wave starts its volleys again
    void OnEnable()
    {
        isUseMeteorGolem = true;
        meteorNewBaseEnemy = transform.GetComponent<MeteorNewBaseEnemy>();
        countTurnFight = 0;
        // Parked at the origin; spawn positions are set in world coordinates from the bounds, not
        // from this transform.
        transform.position = new Vector3(0, 0, 0);
        borderBigx = Static.MaxX + 1f;
        borderBigy = Static.MaxY + 1f;
        canAttack = true;
        // Ten meteors per volley, split between the top and a side by the ratio of the bounds.
        numberMeteorPerVolley = 10;
        timeWarning = 0f;
        StartCoroutine(CreateMeteor());
    }

    // Update is called once per frame
    void Update()
    {
    }

    private IEnumerator CreateMeteor()
    {
        // The pool enables a spawned enemy and disables it again before its wave enables it, so
        // the first volley waits a frame.
        yield return null;
        while (true)
        {
            // Cleared before spawning so the WaitUntil at the end of the loop blocks until
            // StartMoveMeteor has finished this volley.
            canAttack = false;
            countTurnFight++;
            // Reseeding with the same static seed every turn and then drawing countTurnFight
            // values makes sideRoll the n-th value of a fixed sequence, so turn n always picks the same
            // side. The shared UnityEngine.Random is reseeded, so the turn's later index, speed
            // and jitter draws also follow from that seed.
            UnityEngine.Random.seed = Static.seedRandomWaveMeteorNew;
            float sideRoll = 0.5f;
            // On turn 3, for example, the loop draws three values and keeps the third.
            for (int i = 0; i < countTurnFight; i++)
            {
                sideRoll = UnityEngine.Random.value;
            }

            // Maps sideRoll from 0..1 to dx in -borderBigx..borderBigx. For example, borderBigx 4
            // and sideRoll 0.25 give dx -2, which selects type 1.
            float dx = -borderBigx + borderBigx * 2 * sideRoll;
            // Because dy equals borderBigx, the ratio dx/dy is -1 + 2·sideRoll. The angle
            // therefore depends only on sideRoll and reaches 45 degrees off vertical at either
            // end.
            float dy = borderBigx;
            // Type 1 spawns on the top and left edges, type 2 on the top and right edges, and type
            // 0 (dx within ±0.1) on the top only.
            int type = 0;
            if (dx < -0.1f)
            {
                type = 1;
            }
            else if (dx > 0.1f)
            {
                type = 2;
            }
            else
            {
                type = 0;
            }

            Vector3 direction = new Vector3(dx, dy, 0);
            // normmalize direction
            direction = -direction.normalized;
            // Collects this volley's meteors so they can be shuffled and launched together.
            List<MeteorEnemyNew> listMeteor = new List<MeteorEnemyNew>();

            // The ratio is folded to at most 1, so the top share always uses the smaller bounds
            // ratio. For example, borderBigx 4 and borderBigy 6 give 0.67.
            float scaleFactor = borderBigx / borderBigy;
            if (scaleFactor > 1.0f)
            {
                scaleFactor = 1.0f / scaleFactor;
            }

            // The cast truncates, so with 0.67 the top gets 6 meteors and the side gets the
            // remaining 4; the two counts always add up to numberMeteorPerVolley.
            int numberMeteorTop = (int)(scaleFactor * numberMeteorPerVolley);
            int numberMeteorSide = numberMeteorPerVolley - numberMeteorTop;
            if (type == 1)
            {
                for (int i = 0; i < numberMeteorTop; i++)
                {
                    if (isUseMeteorGolem == true)
                    {
                        // The int overload of Range(0, 5) returns 0 to 4, which matches
                        // listMeteorName and the GetHealthMeteor cases.
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject("MeteorNewBig", "Enemies/").GetComponent<MeteorEnemyNew>();
                        // Top-edge slot width is the full width 2·borderBigx divided by the top
                        // count.
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(0, 2f * borderBigx / (numberMeteorTop), i);
                            
                        // Index 0 keeps full size and index 4 is scaled to 0.6.
                        float scale = (1 - indexMeteor / 10f);
                        meteorEnemyNew.transform.localScale = new Vector3(scale, scale, scale);
                        // The int overload of Range(15, 20) gives a speed from 15 to 19.
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        // Spawns are staggered by 0.05 s each, so laying out a ten-meteor volley
                        // takes about half a second.
                        yield return new WaitForSeconds(0.05f);
                    }
                    else
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject(listMeteorName[indexMeteor], "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(0, 2f * borderBigx / (numberMeteorTop), i);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                }

                // The offset divides by numberMeteorSide only inside this loop, which never runs
                // when the count is 0.
                for (int i = 0; i < numberMeteorSide; i++)
                {
                    if (isUseMeteorGolem == true)
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject("MeteorNewBig", "Enemies/").GetComponent<MeteorEnemyNew>();
                        // Side slots divide the full height 2·borderBigy; type 1 places them on
                        // the left edge.
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(1, 2f * borderBigy / numberMeteorSide, i);
                            
                        float scale = (1 - indexMeteor / 10f);
                        meteorEnemyNew.transform.localScale = new Vector3(scale, scale, scale);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                    else
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject(listMeteorName[indexMeteor], "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(1, 2f * borderBigy / numberMeteorSide, i);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
            else if (type == 2)
            {
                for (int i = 0; i < numberMeteorTop; i++)
                {
                    if (isUseMeteorGolem == true)
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject("MeteorNewBig", "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(0, 2f * borderBigx / (numberMeteorTop), i);
                            
                        float scale = (1 - indexMeteor / 10f);
                        meteorEnemyNew.transform.localScale = new Vector3(scale, scale, scale);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                    else
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject(listMeteorName[indexMeteor], "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(0, 2f * borderBigx / (numberMeteorTop), i);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                }

                for (int i = 0; i < numberMeteorSide; i++)
                {
                    if (isUseMeteorGolem == true)
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject("MeteorNewBig", "Enemies/").GetComponent<MeteorEnemyNew>();
                        // Type 2 places the same side column on the right edge.
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(2, 2f * borderBigy / numberMeteorSide, i);
                            
                        float scale = (1 - indexMeteor / 10f);
                        meteorEnemyNew.transform.localScale = new Vector3(scale, scale, scale);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                    else
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject(listMeteorName[indexMeteor], "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(2, 2f * borderBigy / numberMeteorSide, i);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
            else
            {
                // With no side column, all ten meteors share the top edge, giving a slot width of
                // 2·borderBigx/10.
                numberMeteorTop = numberMeteorPerVolley;
                for (int i = 0; i < numberMeteorTop; i++)
                {
                    if (isUseMeteorGolem == true)
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject("MeteorNewBig", "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(0, 2f * borderBigx / (numberMeteorTop), i);
                            
                        float scale = (1 - indexMeteor / 10f);
                        meteorEnemyNew.transform.localScale = new Vector3(scale, scale, scale);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                    else
                    {
                        int indexMeteor = UnityEngine.Random.Range(0, 5);
                        MeteorEnemyNew meteorEnemyNew = Pooling.Instance.SpawnObject(listMeteorName[indexMeteor], "Enemies/").GetComponent<MeteorEnemyNew>();
                        meteorEnemyNew.transform.position = GetPositionMeteorRandomByType(0, 2f * borderBigx / (numberMeteorTop), i);
                        meteorEnemyNew.CreateMeteor(direction, UnityEngine.Random.Range(15, 20), 1f);
                        meteorEnemyNew.ShowAoeWarning();
                        meteorEnemyNew.SetProp(GetHealthMeteor(indexMeteor));
                        GameController.Instance.AddEnemy(meteorEnemyNew);
                        listMeteor.Add(meteorEnemyNew);
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }

            // timeWarning is set to 0 in OnEnable; the AOE warnings were already shown at spawn.
            yield return new WaitForSeconds(timeWarning);
            // Shuffling makes the launch order differ from the ordered spawn slots.
            Static.Shuffle(listMeteor);
            // Launches run in their own coroutine; this loop then waits on canAttack, which
            // StartMoveMeteor sets when it finishes.
            StartCoroutine(StartMoveMeteor(listMeteor));
            yield return new WaitUntil(() => canAttack == true);
        }
    }

    private IEnumerator StartMoveMeteor(List<MeteorEnemyNew> listMeteor)
    {
        for (int i = 0; i < listMeteor.Count; i++)
        {
            listMeteor[i].StartMove();
            yield return new WaitForSeconds(delayTimeBetweenMoveMeteor);
        }

        yield return new WaitForSeconds(cooldownAttack);
        // Returning here without setting canAttack leaves CreateMeteor parked at its WaitUntil, so
        // no further volleys spawn once the base enemy is removed.
        if (countTurnFight > this.numberTunrEndWave)
        {
            GameController.Instance.RemoveEnemy(meteorNewBaseEnemy, false);
            yield break;
        }

        canAttack = true;
    }

    /// <summary>
    /// Returns a point on the top (type 0), left (type 1) or right (type 2) spawn edge. Each point
    /// sits (index+1) slots from the low corner and is jittered by up to half a slot either way.
    /// For example, with borderBigx 4 and four top meteors (offset 2), index 0 lands at x -2 ±1 and
    /// index 3 at x 4 ±1. Other types return the origin.
    /// </summary>
    private Vector3 GetPositionMeteorRandomByType(int type, float offset, int index)
    {
        Vector3 position = new Vector3(0, 0, 0);

        switch (type)
        {
            case 0:
                position = new Vector3(-borderBigx + (index + 1) * offset + UnityEngine.Random.Range(-offset / 2, offset / 2), borderBigy, 0);
                break;
            case 1:
                position = new Vector3(-borderBigx, -borderBigy + (index + 1) * offset + UnityEngine.Random.Range(-offset / 2, offset / 2), 0);
                break;
            case 2:
                position = new Vector3(borderBigx, -borderBigy + (index + 1) * offset + UnityEngine.Random.Range(-offset / 2, offset / 2), 0);
                break;
            default:
                break;
        }

        return position;
    }

    private float GetHealthMeteor(int id)
    {
        // Meteor health scales from the health.MaxHealth of the MeteorNewBaseEnemy on this object.
        // With 100, indices 0 to 4 give 300, 200, 200, 100 and 100; ids outside 0 to 4 keep the
        // base value.
        float health = meteorNewBaseEnemy.health.MaxHealth;
        switch (id)
        {
            case 0:
                health = health * 3;
                break;
            case 1:
                health = health * 2;
                break;
            case 2:
                health = health * 2;
                break;
            case 3:
                health = health;
                break;
            case 4:
                health = health;
                break;
            default:
                break;
        }

        return health;
    }
}
