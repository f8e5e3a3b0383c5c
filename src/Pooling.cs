/*
 * Reuses game objects instead of creating one each time, through a singleton that is created when
 * first needed. Generic objects are stored by name as children of per-name containers under the
 * pool. Spawning detaches the first child, or loads a prefab from Resources when none is left.
 * Bullets, flares and their explosion effects use separate lists scanned by name. Free entries are
 * marked by an inPool flag or by the object being inactive, and these objects stay parented to
 * their own containers. A return can be delayed in real time through a coroutine on the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Pooling : MonoBehaviour
{
    private static Pooling instance;
    private Transform mytransform;
    private Transform flareContainer;
    private Transform flareExplodeContainer;
    private Transform bulletContainer;
    private Transform bulletExplodeContainer;

    private List<Flare> flares = new List<Flare>();
    private List<Transform> flareExplodes = new List<Transform>();
    private List<Bullet> bullets = new List<Bullet>();
    private List<Transform> bulletExplodes = new List<Transform>();

    public static Pooling Instance
    {
        get
        {
            // The getter builds a new Pooling object on first use. AddComponent runs Awake at
            // once, so the containers exist before the instance is returned.
            if (instance == null)
            {
                GameObject pool = new GameObject("Pooling");
                instance = pool.AddComponent<Pooling>();
            }
            return instance;
        }
    }

    public Transform myTransform
    {
        get
        {
            return mytransform;
        }
    }

    private void Awake()
    {
        mytransform = transform;
        // The pool, and with it every returned object zeroed inside its container, waits at (0,
        // 15) rather than at the origin.
        mytransform.position = new Vector2(0, 15);

        bulletContainer = new GameObject("BulletContainer").GetComponent<Transform>();
        bulletContainer.SetParent(myTransform);
        bulletContainer.localPosition = Vector3.zero;

        bulletExplodeContainer = new GameObject("BulletExplodeContainer").GetComponent<Transform>();
        bulletExplodeContainer.SetParent(myTransform);
        bulletExplodeContainer.localPosition = Vector3.zero;

        flareContainer = new GameObject("FlareContainer").GetComponent<Transform>();
        flareContainer.SetParent(myTransform);
        flareContainer.localPosition = Vector3.zero;

        flareExplodeContainer = new GameObject("FlareExplodeContainer").GetComponent<Transform>();
        flareExplodeContainer.SetParent(myTransform);
        flareExplodeContainer.localPosition = Vector3.zero;
    }

    #region Object Spawn-Return

    public GameObject SpawnObject(string name, string path = "")
    {
        return SpawnObject(name, true, path);
    }

    public GameObject SpawnObject(string name, bool isEnable, string path = "")
    {
        // Transform.Find with a plain name checks only direct children, so each name gets its own
        // container directly under the pool.
        Transform temp = myTransform.Find(name);
        if (!temp)
        {
            GameObject newContainer = new GameObject(name);
            temp = newContainer.transform;
            temp.SetParent(myTransform);
            temp.localPosition = Vector3.zero;
        }
        // With nothing pooled, the prefab is loaded from Prefabs/ plus path plus name, so path
        // must end in a slash; for example, "Enemies/" gives Prefabs/Enemies/name. The new object
        // has no parent and is renamed to drop the clone suffix, so it can be returned under the
        // same name.
        if (temp.childCount == 0)
        {
            GameObject tempObj = Instantiate(Resources.Load("Prefabs/" + path + name) as GameObject);
            tempObj.name = name;
            tempObj.SetActive(isEnable);
            return tempObj;
        }

        Transform tempChild = temp.GetChild(0);
        // Detaching the child takes it out of the pool, so the next spawn takes the next child.
        tempChild.parent = null;

        tempChild.gameObject.SetActive(isEnable);

        return tempChild.gameObject;
    }

    public GameObject SpawnObject(string name, Vector3 position, bool isEnable = true, string path = "")
    {
        return SpawnObject(name, position, Quaternion.identity, isEnable, path);
    }

    /// <summary>
    /// Same lookup as above, but a reused object is also moved and rotated before it is activated.
    /// </summary>
    public GameObject SpawnObject(string name, Vector3 position, Quaternion rotation, bool isEnable = true, string path = "")
    {
        Transform temp = myTransform.Find(name);
        if (!temp)
        {
            GameObject newContainer = new GameObject(name);
            temp = newContainer.transform;
            temp.SetParent(myTransform);
            temp.localPosition = Vector3.zero;
        }
        if (temp.childCount == 0)
        {
            GameObject tempObj = Instantiate(Resources.Load("Prefabs/" + path + name) as GameObject, position, rotation);
            tempObj.name = name;
            tempObj.transform.position = position;
            tempObj.SetActive(isEnable);
            return tempObj;
        }

        Transform tempChild = temp.GetChild(0);
        tempChild.parent = null;
        tempChild.position = position;
        tempChild.rotation = rotation;

        tempChild.gameObject.SetActive(isEnable);

        return tempChild.gameObject;
    }

    /// <summary>
    /// A delay of zero or less returns the object at once. A positive delay waits in real time,
    /// unaffected by Time.timeScale.
    /// </summary>
    public void ReturnObject(string name, GameObject obj, float delayTime = 0)
    {
        if (delayTime <= 0)
        {
            ReturnImmediately(name, obj);
        }
        else
        {
            StartCoroutine(ReturningObject(name, obj, delayTime));
        }
    }

    /// <summary>
    /// Deactivates the object, files it under the container for name (creating that container if
    /// needed), and resets its name so later lookups match. The caller must pass the same name it
    /// spawned with.
    /// </summary>
    private void ReturnImmediately(string name, GameObject obj)
    {
        Transform container = myTransform.Find(name);
        if (!container)
        {
            GameObject newContainer = new GameObject(name);
            container = newContainer.transform;
            container.SetParent(myTransform);
            container.localPosition = Vector3.zero;
        }

        Transform tempObj = obj.transform;

        obj.SetActive(false);
        tempObj.SetParent(container);
        tempObj.localPosition = Vector3.zero;
        obj.name = name;
    }

    private IEnumerator ReturningObject(string name, GameObject obj, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        ReturnImmediately(name, obj);
    }
    #endregion

    #region Enemy
    /// <summary>
    /// Enemies load from Prefabs/Enemies/ and share the generic per-name containers.
    /// </summary>
    public GameObject SpawnEnemy(string name, bool active = true)
    {
        return SpawnObject(name, active, "Enemies/");
    }
    #endregion

    #region Flare
    /// <summary>
    /// Linear scan for an entry with a matching name that is marked free. The cost grows with every
    /// flare created, since nothing here removes entries from the list.
    /// </summary>
    public Flare SpawnFlare(string name)
    {
        for (int i = 0; i < flares.Count; i++)
        {
            if (flares[i].gameObject.name == name && flares[i].inPool)
            {
                Flare flare = flares[i];
                flare.gameObject.SetActive(true);
                flare.inPool = false;
                return flare;
            }
        }

        // A new flare is added to the list and stays parented to the flare container while in use.
        GameObject flareObj = (Instantiate(Resources.Load("Prefabs/Flares/" + name)) as GameObject);
        flareObj.name = name;
        Flare tempFlare = flareObj.GetComponent<Flare>();
        flares.Add(tempFlare);
        tempFlare.myTransform.SetParent(flareContainer);
        tempFlare.inPool = false;
        return tempFlare;
    }

    public void ReturnFlare(Flare flare, float delayTime)
    {
        if (delayTime <= 0)
        {
            ReturnFImmediately(flare);
        }
        else
        {
            StartCoroutine(ReturningFlare(flare, delayTime));
        }
    }

    /// <summary>
    /// Only the inPool flag marks the flare free. The list keeps it, and its position is zeroed
    /// inside its container.
    /// </summary>
    private void ReturnFImmediately(Flare flare)
    {
        flare.gameObject.SetActive(false);
        flare.myTransform.localPosition = Vector3.zero;
        flare.inPool = true;
    }

    private IEnumerator ReturningFlare(Flare flare, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        ReturnFImmediately(flare);
    }
    #endregion

    #region Flare Explode
    /// <summary>
    /// Explosion effects have no flag: an inactive object counts as free, so deactivating one
    /// anywhere else also puts it back in the pool.
    /// </summary>
    public Transform SpawnFlareExplode(string name, Vector3 position)
    {
        for (int i = 0; i < flareExplodes.Count; i++)
        {
            if (flareExplodes[i].gameObject.name == name && flareExplodes[i].gameObject.activeSelf == false)
            {
                Transform flareExplode = flareExplodes[i];
                flareExplode.position = position;
                flareExplode.gameObject.SetActive(true);
                return flareExplode;
            }
        }

        // New effects load from Prefabs/Effects/ and stay in the list for reuse.
        GameObject flareExplodeObj = (Instantiate(Resources.Load("Prefabs/Effects/" + name)) as GameObject);
        flareExplodeObj.name = name;
        Transform tempFlareExplode = flareExplodeObj.GetComponent<Transform>();
        flareExplodes.Add(tempFlareExplode);
        tempFlareExplode.SetParent(flareExplodeContainer);
        flareExplodeObj.SetActive(true);
        tempFlareExplode.position = position;
        return tempFlareExplode;
    }

    public void ReturnFlareExplode(Transform flareExplode, float delayTime)
    {
        if (delayTime <= 0)
        {
            ReturnFEImmediately(flareExplode);
        }
        else
        {
            StartCoroutine(ReturningFlareExplode(flareExplode, delayTime));
        }
    }

    private void ReturnFEImmediately(Transform flareExplode)
    {
        flareExplode.gameObject.SetActive(false);
        flareExplode.localPosition = Vector3.zero;
    }

    private IEnumerator ReturningFlareExplode(Transform flareExplode, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        ReturnFEImmediately(flareExplode);
    }
    #endregion

    #region Bullet
    /// <summary>
    /// Same scheme as flares, using the bullet list and Prefabs/Bullets/. BaseShip calls this once
    /// per main gun on every shot.
    /// </summary>
    public Bullet SpawnBullet(string name)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            if (bullets[i].gameObject.name == name && bullets[i].inPool)
            {
                Bullet bullet = bullets[i];
                bullet.gameObject.SetActive(true);
                bullet.inPool = false;
                return bullet;
            }
        }

        GameObject bulletObj = (Instantiate(Resources.Load("Prefabs/Bullets/" + name)) as GameObject);
        bulletObj.name = name;
        Bullet tempBullet = bulletObj.GetComponent<Bullet>();
        bullets.Add(tempBullet);
        tempBullet.myTransform.SetParent(bulletContainer);
        tempBullet.inPool = false;
        return tempBullet;
    }

    public void ReturnBullet(Bullet bullet, float delayTime)
    {
        if (delayTime <= 0)
        {
            ReturnBImmediately(bullet);
        }
        else
        {
            StartCoroutine(ReturningBullet(bullet, delayTime));
        }
    }

    /// <summary>
    /// Setting inPool lets SpawnBullet hand this bullet out again; until then it is skipped, even
    /// if it is inactive.
    /// </summary>
    private void ReturnBImmediately(Bullet bullet)
    {
        bullet.gameObject.SetActive(false);
        bullet.myTransform.localPosition = Vector3.zero;
        bullet.inPool = true;
    }

    private IEnumerator ReturningBullet(Bullet bullet, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        ReturnBImmediately(bullet);
    }
    #endregion

    #region Bullet Explode
    /// <summary>
    /// Bullet explosions follow the flare explosion scheme but use a separate list, so same-named
    /// effects in the two lists are pooled apart.
    /// </summary>
    public Transform SpawnBulletExplode(string name, Vector3 position)
    {
        for (int i = 0; i < bulletExplodes.Count; i++)
        {
            if (bulletExplodes[i].gameObject.name == name && bulletExplodes[i].gameObject.activeSelf == false)
            {
                Transform bulletExplode = bulletExplodes[i];
                bulletExplode.position = position;
                bulletExplode.gameObject.SetActive(true);
                return bulletExplode;
            }
        }

        GameObject bulletExplodeObj = (Instantiate(Resources.Load("Prefabs/Effects/" + name)) as GameObject);
        bulletExplodeObj.name = name;
        Transform tempBulletExplode = bulletExplodeObj.GetComponent<Transform>();
        bulletExplodes.Add(tempBulletExplode);
        tempBulletExplode.SetParent(bulletExplodeContainer);
        bulletExplodeObj.SetActive(true);
        tempBulletExplode.position = position;
        return tempBulletExplode;
    }

    public void ReturnBulletExplode(Transform bulletExplode, float delayTime)
    {
        if (delayTime <= 0)
        {
            ReturnBEImmediately(bulletExplode);
        }
        else
        {
            StartCoroutine(ReturningBulletExplode(bulletExplode, delayTime));
        }
    }

    /// <summary>
    /// Returning only deactivates and recenters the effect; it stays in the list.
    /// </summary>
    private void ReturnBEImmediately(Transform bulletExplode)
    {
        bulletExplode.gameObject.SetActive(false);
        bulletExplode.localPosition = Vector3.zero;
    }

    private IEnumerator ReturningBulletExplode(Transform bulletExplode, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        ReturnBEImmediately(bulletExplode);
    }
    #endregion
}
