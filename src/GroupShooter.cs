/*
 * A UbhBaseShot that coordinates a list of child shots instead of firing itself. Start puts a
 * pooled, hidden warning line under each child and wraps each child in a HellShooter with a shot
 * count. Shoot picks the idle child with the fewest shots, fires it at once or after a shrinking
 * warning line, and counts the shot. isDoneShooting reports whether no child is busy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GroupShooter : UbhBaseShot
{
    [HideInInspector]
    public bool isShooting;
    [SerializeField]
    public List<UbhBaseShot> childsShooter = new List<UbhBaseShot>();
    [SerializeField]
    private List<HellShooter> hellShooters = new List<HellShooter>();

    private float warningWidth = 0.35f;
    private float delayShooting = 0.2f;
    private bool endShooter;

    private void Start()
    {
        for (int i = 0; i < childsShooter.Count; i++)
        {
            GameObject go = Pooling.Instance.SpawnObject("WarningLine", "Effects/");
            go.transform.SetParent(childsShooter[i].transform);
            go.transform.localPosition = Vector3.zero;
            LineRenderer line = go.GetComponent<LineRenderer>();
            line.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
            line.widthMultiplier = warningWidth;
            line.sortingOrder = 6;
            go.SetActive(false);

            var hellShooter = new HellShooter();
            hellShooter.shot = childsShooter[i];
            hellShooter.shotCount = 0;

            hellShooters.Add(hellShooter);
        }
    }

    /// <summary>
    /// Empty override: calling Shot on a group does nothing, and firing goes through Shoot.
    /// </summary>
    public override void Shot() { }

    public void Shoot(bool hasWarning = false)
    {
        // OrderBy keeps list order among equal counts, so the shots rotate evenly. When every
        // child is busy, the call does nothing.
        HellShooter[] availableShooters = hellShooters.Where(hs => hs.shot.IsBusy == false).OrderBy(x => x.shotCount).ToArray();
        if (availableShooters.Length == 0)
            return;
        HellShooter firstShooter = availableShooters[0];
        int index = hellShooters.IndexOf(firstShooter);

        if (hasWarning)
        {
            // Marking the child busy before the warning keeps later Shoot calls from picking it
            // during the 1.5 s wait.
            firstShooter.shot.IsBusy = true;
            StartCoroutine(ShootWithWarning(firstShooter));
        }
        else
            firstShooter.shot.Shot();
        firstShooter.shotCount++;

        // Storing the entry back at its index keeps the incremented count whether HellShooter is a
        // class or a struct.
        hellShooters[index] = firstShooter;
    }

    IEnumerator StartShoot()
    {
        float sumCount = 0;
        do
        {
            sumCount++;
            // The index is random, so a child can fire more than once; the total is
            // childsShooter.Count shots, 0.2 s apart.
            int idShooter = UnityEngine.Random.Range(0, childsShooter.Count);
            UbhBaseShot shooter = childsShooter[idShooter];
            shooter.Shot();
            yield return new WaitForSeconds(delayShooting);
        } while (sumCount < childsShooter.Count);
    }

    IEnumerator ShootWithWarning(HellShooter hs)
    {
        // This assumes the warning line added in Start is the child's first child.
        var warning = hs.shot.transform.GetChild(0).GetComponent<LineRenderer>();
        warning.gameObject.SetActive(true);
        warning.SetPosition(0, hs.shot.transform.position);
        // The line runs straight down from the shooter to one unit past -Static.MaxY.
        warning.SetPosition(1, new Vector3(hs.shot.transform.position.x, -Static.MaxY - 1, 0));
        warning.widthMultiplier = warningWidth;
        float width = warningWidth;
        float warningTime = 1.5f;
        do
        {
            // The width shrinks linearly from 0.35 to 0 over 1.5 s, and then the child fires.
            width -= warningWidth / warningTime * Time.deltaTime;
            warning.widthMultiplier = width;
            yield return null;
        } while (width > 0);
        warning.gameObject.SetActive(false);
        hs.shot.Shot();
        yield return null;
    }

    IEnumerator CheckIsStatus()
    {
        int sumShooter = 0;
        do
        {
            // The count accumulates across frames, so isShooting is cleared once the number of
            // shooting children seen, summed over frames, reaches the child count.
            foreach (var shooter in childsShooter)
            {
                if (shooter.IsShooting)
                {
                    sumShooter++;
                }
            }
            yield return null;
        } while (sumShooter < childsShooter.Count);
        isShooting = false;
    }

    public bool isDoneShooting
    {
        get
        {
            // This is true for an empty list.
            bool result = true;
            for (int i = 0; i < childsShooter.Count; i++)
            {
                if (childsShooter[i].IsBusy)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
