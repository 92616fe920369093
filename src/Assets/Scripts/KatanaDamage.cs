using UnityEngine;

public class KatanaDamage : MonoBehaviour
{
    public int damage = 10;
    private KatanaSwing katanaSwing;

    void Start()
    {
        katanaSwing = GetComponent<KatanaSwing>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Check if the collided object is an enemy
        if (katanaSwing != null && katanaSwing.isSwinging && collision.CompareTag("Enemy"))
        {
            var enemy = collision.GetComponent<EnemyHealth>();
            if (enemy != null)
            {
                enemy.TakeDamage(damage);  // Call the enemy’s damage method
            }
        }
    }
}
