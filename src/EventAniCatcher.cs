using UnityEngine;
using UnityEngine.Events;

public class EventAniCatcher : MonoBehaviour
{
    GolemBehavior golemBh;
    UnityAction _callBackDoAction1;
    UnityAction _callBackDoAction2;
    UnityAction _callBackEndAni;

    public UnityAction CallBackDoAction1
    {
        set { _callBackDoAction1 = value; }
    }
    public UnityAction CallBackDoAction2
    {
        set { _callBackDoAction2 = value; }
    }

    public UnityAction CallBackEndAni
    {
        set { _callBackEndAni = value; }
    }

	// Use this for initialization
	void Start () {
        golemBh = transform.parent.gameObject.GetComponent<GolemBehavior>();
	}

    private void StartLeftAttack()
    {
    }

    private void StartRightAttack()
    {
    }

    void StartMiddleAttack()
    {
        golemBh.DoActionAttacker(GOLEM_ATTACK_TYPE.MIDDLE_ATTACK);
    }

    void StartClapAttack()
    {
#if UNITY_EDITOR
        Debug.Log("action start CLAP_ATTACK");
#endif
        golemBh.DoActionAttacker(GOLEM_ATTACK_TYPE.CLAP_ATTACK);
    }

    void LeftHandAttack()
    {
        golemBh.DoActionAttacker(GOLEM_ATTACK_TYPE.LEFT_HAND_ATTACK);
    }

    void RightHandAttack()
    {
        golemBh.DoActionAttacker(GOLEM_ATTACK_TYPE.RIGHT_HAND_ATTACK);
    }

    void Action1()
    {
        if(_callBackDoAction1 != null)
        {
            _callBackDoAction1();
        }
    }

    void Action2()
    {
        if (_callBackDoAction2 != null)
        {
            _callBackDoAction2();
        }
    }

    void EndAni()
    {
        if (_callBackEndAni != null)
        {
            _callBackEndAni();
        }
    }
}
