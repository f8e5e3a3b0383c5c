using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A rocket that turns in 3D toward target. Its tuning values are set in Start, not by the field
/// initialisers.
/// </summary>
public class SwarmMissile : MonoBehaviour
{
    [SerializeField]
    internal Transform target = null; //The target of the rocket.

    float rocketTurnSpeed = 0f; //The speed at which the rocket rotates to face its target.
    float rocketSpeed = 0f; //The speed at which the rocket moves forward.
    float randomOffset = 0f; //The offset of the target point.
    float timerSinceLaunch_Contor = 0f; //The amount of time (seconds) since the rocket has been launched.
    float objectLifeTimerValue = 0f; //The amount of seconds before the rocket terminates itself.

    private void Start()
    {
        rocketTurnSpeed = 50.0f; //The speed at which the rocket rotates to face its target.
        rocketSpeed = 45.0f; //The speed at which the rocket moves forward.
        randomOffset = 0.0f; //The offset of the target point.
        timerSinceLaunch_Contor = 0f; //The amount of time (seconds) since the rocket has been launched.
        objectLifeTimerValue = 10.0f; //The amount of seconds until the rocket gets destroyed due to it not having hit anything.
    }

    private void Update()
    {
        //Launch
        timerSinceLaunch_Contor += Time.deltaTime; //Update the timer.

        //If we have a target actively, adjust our target offset and our missile speed based upon time.
        if (target != null)
        {
            //Missile accuracy.
            if (timerSinceLaunch_Contor > 1f)
            {
                // Beyond 50 units, aim scatter grows to 100 and the turn rate to 90 so it can
                // swing back.
                if ((target.position - transform.position).magnitude > 50.0f)
                {
                    randomOffset = 100f; //If the missile it too far afield, try to get it back on target.
                    rocketTurnSpeed = 90f;
                }
                else
                {
                    randomOffset = 5.0f; //Slight accuracy randomness.

                    // Within 10 units the rate rises to 180 and stays there.
                    if ((target.position - transform.position).magnitude < 10)
                    {
                        rocketTurnSpeed = 180f; //If we're close to the target, but have overshot it, make sure we can still adjust accordingly to continue hitting it.
                    }
                }
            }

            //The movement of the missile.
            Vector3 targetPointOffset = (target.position - transform.position) + (UnityEngine.Random.insideUnitSphere * randomOffset); //This is where the target will move to, plus the randomness for imperfect aim.
            targetPointOffset.Normalize(); //Normalize the vector.
            // Turning is capped at rocketTurnSpeed degrees per second; at 50, a 90 degree turn
            // takes 1.8 s.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetPointOffset), rocketTurnSpeed * Time.deltaTime); //Rotate to face the new vector, at our turn speed.
            // Translate works in local space, so the rocket moves along its own facing.
            transform.Translate(Vector3.forward * rocketSpeed * Time.deltaTime); //Finally, move forward.
        }

        //Destroy the missile after the right amount of time.
        if (timerSinceLaunch_Contor > objectLifeTimerValue)
        {
            // The object is destroyed one second after the 10 s lifetime runs out.
            Destroy(transform.gameObject, 1f);
            return;
        }
    }

    public void Shoot(Vector2 targetGround)
    {

    }

    public void Shoot(Transform target)
    {
        Action<string> del = delegate (string parameter)
        {
            Debug.Log(parameter);
            return;
        };
        del("asas");

        List<A> listOfAScriptableObjects = new List<A>();
        for (int i = 0; i < listOfAScriptableObjects.Count; i++)
        {
            if (listOfAScriptableObjects[i].id == "id")
            {
                Debug.Log(listOfAScriptableObjects[i].name);
            }
        }
    }

    void Ten(string parameter)
    {

    }

    private struct A
    {
        public string id;
        public string name;
    }
}
