using UnityEngine;

/// <summary>
/// Health of an enemy or hit box. TakeDamage reports true once health is at or below zero.
/// </summary>
[System.Serializable]
public class IHealth
{
    [SerializeField] private float currentHealth;
    [SerializeField] private float maxHealth;

    public float CurrentHealth
    {
        get { return currentHealth; }
    }

    public float MaxHealth
    {
        get { return maxHealth; }
    }

    public void SetHealth(float health)
    {
        currentHealth = health;
    }

    public void SetMaxHealth(float health)
    {
        maxHealth = health;
    }

    /// <summary>
    /// For example 30 of 120 gives 0.25.
    /// </summary>
    public float GetHealthLeftPercent()
    {
        return currentHealth / maxHealth;
    }

    public bool TakeDamage(float damage)
    {
        currentHealth -= damage;
        return currentHealth <= 0;
    }
}
