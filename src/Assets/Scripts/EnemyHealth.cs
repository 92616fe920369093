/*
 * Tracks enemy hit points and destroys the object once they reach zero or below; otherwise it
 * flashes the sprite in damageColor for flashDuration seconds.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    public int health = 50;
    public Color damageColor = Color.red; // Color when damaged
    public float flashDuration = 0.2f;   // Duration of the flash

    private SpriteRenderer spriteRenderer;
    private Color originalColor;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            originalColor = spriteRenderer.color; // Store original color
        }
    }

    /// <summary>
    /// Damage is subtracted as given: with health 50 and damage 10, the fifth hit brings it to 0
    /// and destroys the enemy.
    /// </summary>
    public void TakeDamage(int damage)
    {
        health -= damage;

        if (health <= 0)
        {
            Die();
        }
        else
        {
            ShowDamageEffect();
        }
    }

    private void ShowDamageEffect()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = damageColor; // Change to damage color
            // Invoke finds RestoreOriginalColor by its name string after flashDuration seconds, so
            // renaming that method stops the color from coming back.
            Invoke("RestoreOriginalColor", flashDuration);
        }
    }

    private void RestoreOriginalColor()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = originalColor; // Restore original color
        }
    }

    private void Die()
    {
        Destroy(gameObject); // Destroy the enemy
    }
}
