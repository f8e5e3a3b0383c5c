/*
 * Base for per-enemy behaviors. Start caches the transform and BaseEnemy, isFree defaults to true,
 * and Action, SpecialAction and OnEnable are empty hooks for subclasses.
 */
using UnityEngine;

public class EnemyBehavior : MonoBehaviour {
    protected Transform myTransform;
    protected BaseEnemy baseEnemy;

    public virtual bool isFree() {
        return true;
    }

    protected virtual void Start() {
        myTransform = transform;
        baseEnemy = GetComponent<BaseEnemy>();
    }

    protected virtual void OnEnable() {
    }

    public virtual void Action(params object[] args) {

    }

    public virtual void SpecialAction(params object[] args) {

    }
}
