using System;

/// <summary>
/// Factors on DifficultScaling's base values at a behaviour difficulty. formationSpeed scales the
/// time enemies take to fly into place. A new one has every factor at 1.
/// </summary>
[Serializable]
public class MobBehaviorDifficult
{
    public float difficulty;
    public float bulletSpeed = 1;
    public float bulletCoolDown = 1;
    public float bulletMaxNumber = 1;
    public float diveCoolDown = 1;
    public float diveMaxNumber = 1;
    public float diveTurnRate = 1;
    public float acceleration = 1;
    public float initialSpeed = 1;
    public float stalkAccel = 1;
    public float stalkCoolDown = 1;
    public float formationSpeed = 1;

    public MobBehaviorDifficult()
    {
    }

    public MobBehaviorDifficult(MobBehaviorDifficult other)
    {
        difficulty = other.difficulty;
        bulletSpeed = other.bulletSpeed;
        bulletCoolDown = other.bulletCoolDown;
        bulletMaxNumber = other.bulletMaxNumber;
        diveCoolDown = other.diveCoolDown;
        diveMaxNumber = other.diveMaxNumber;
        diveTurnRate = other.diveTurnRate;
        acceleration = other.acceleration;
        initialSpeed = other.initialSpeed;
        stalkAccel = other.stalkAccel;
        stalkCoolDown = other.stalkCoolDown;
        formationSpeed = other.formationSpeed;
    }

    /// <summary>
    /// Sets every factor between the two table rows around this difficulty. The enemy count is not
    /// part of the table.
    /// </summary>
    public void CalculateDifficult(MobBehaviorDifficult min, MobBehaviorDifficult max, int enemyCount)
    {
        bulletSpeed = Between(min.bulletSpeed, max.bulletSpeed, min, max);
        bulletCoolDown = Between(min.bulletCoolDown, max.bulletCoolDown, min, max);
        bulletMaxNumber = Between(min.bulletMaxNumber, max.bulletMaxNumber, min, max);
        diveCoolDown = Between(min.diveCoolDown, max.diveCoolDown, min, max);
        diveMaxNumber = Between(min.diveMaxNumber, max.diveMaxNumber, min, max);
        diveTurnRate = Between(min.diveTurnRate, max.diveTurnRate, min, max);
        acceleration = Between(min.acceleration, max.acceleration, min, max);
        initialSpeed = Between(min.initialSpeed, max.initialSpeed, min, max);
        stalkAccel = Between(min.stalkAccel, max.stalkAccel, min, max);
        stalkCoolDown = Between(min.stalkCoolDown, max.stalkCoolDown, min, max);
        formationSpeed = Between(min.formationSpeed, max.formationSpeed, min, max);
    }

    float Between(float minValue, float maxValue, MobBehaviorDifficult min, MobBehaviorDifficult max)
    {
        return Static.DifficultStatCalculate(difficulty, min.difficulty, max.difficulty, minValue, maxValue);
    }
}
