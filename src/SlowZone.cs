/*
 * A bullet-type zone that reports a ship entering or leaving it through a callback supplied from
 * outside. It sends true on entry and false on exit. It also sends false when disabled, so a zone
 * removed while the ship is inside still ends its effect. Becoming invisible deactivates it and
 * stops its coroutines.
 */
using UnityEngine.Events;

public class SlowZone : Bullet
{
    UnityAction<object> _actShipCollision;

    #region  Unity callback
    protected virtual void OnBecameInvisible()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    protected virtual void OnTriggerEnter2D(UnityEngine.Collider2D collision)
    {
        if (collision.tag.Equals("Ship"))
        {
            if (_actShipCollision != null)
                _actShipCollision(true);
        }
    }

    private void OnDisable()
    {
        if (_actShipCollision != null)
            _actShipCollision(false);
    }

    private void OnTriggerExit2D(UnityEngine.Collider2D collision)
    {
        if (collision.tag.Equals("Ship"))
        {
            if (_actShipCollision!=null)
            _actShipCollision(false);
        }
    }
    #endregion
    /// <summary>
    /// Write-only. VoodooBullet copies its own callback here when it spawns the zone.
    /// </summary>
    public UnityAction<object> ActShipCollision { set { _actShipCollision = value; } }

}
