/*
 * Fires lasers at the player while it is in range and in line of sight. Update refreshes
 * playerDetected every frame. Two seconds after start, a coroutine reads that flag once per
 * shootingInterval and, when it is set, spawns a laser that is aimed at the player, moves toward
 * it and is destroyed after laserLifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyLaserShooter : MonoBehaviour
{
    [Header("Laser Settings")]
    public GameObject laserPrefab;
    public Transform shootingPoint;
    public float laserSpeed = 10f;
    public float laserLifetime = 2f;
    public float shootingInterval = 1f;

    [Header("Detection Settings")]
    public Transform player;
    public LayerMask obstacleLayers;
    public float detectionRadius = 10f;
    public bool playerDetected;

    /// <summary>
    /// Set true by StartShooting; the shooting loop keeps running as long as it stays true.
    /// </summary>
    private bool canShoot = false;

    void Start()
    {
        Invoke(nameof(StartShooting), 2f);
    }

    void Update()
    {
        playerDetected = IsPlayerDetected();
    }

    private void StartShooting()
    {
        canShoot = true;
        StartCoroutine(ShootLasers());
    }

    IEnumerator ShootLasers()
    {
        while (canShoot)
        {
            if (playerDetected)
            {
                ShootLaser();
            }
            // The wait comes after the check, so a shot can fire at the very moment shooting
            // starts.
            yield return new WaitForSeconds(shootingInterval);
        }
    }

    void ShootLaser()
    {
        if (laserPrefab == null || shootingPoint == null || player == null)
            return;

        GameObject laser = Instantiate(laserPrefab, shootingPoint.position, Quaternion.identity);

        // Calculate the direction towards the player
        Vector2 direction = (player.position - shootingPoint.position).normalized;

        // Rotate the laser toward the player
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Atan2 gives the angle from +x, so a player straight above the shooting point gives 90
        // degrees.
        laser.transform.rotation = Quaternion.Euler(0, 0, angle);

        // Apply velocity toward the player
        Rigidbody2D rb = laser.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // Velocity is set once here; a laser prefab without a Rigidbody2D stays where it
            // spawned.
            rb.linearVelocity = direction * laserSpeed;
        }

        // Destroy the laser after its lifetime
        Destroy(laser, laserLifetime);
    }

    /// <summary>
    /// Range is measured from this object, but the ray starts at shootingPoint. The ray only sees
    /// obstacleLayers, so the player's layer must be in that mask, and the first thing hit must be
    /// the player's own transform.
    /// </summary>
    private bool IsPlayerDetected()
    {
        if (player == null)
            return false;

        // Check distance to player
        if (Vector2.Distance(transform.position, player.position) > detectionRadius)
            return false;

        Vector2 direction = (player.position - shootingPoint.position).normalized;
        RaycastHit2D hit = Physics2D.Raycast(shootingPoint.position, direction, detectionRadius, obstacleLayers);
        Debug.DrawLine(shootingPoint.position, shootingPoint.position + (Vector3)direction * detectionRadius, Color.red);

        return hit.collider != null && hit.collider.transform == player;
    }

    private void OnDrawGizmosSelected()
    {
        // Draw the detection radius
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);

        // Draw ray to player in Scene view
        if (player != null && playerDetected)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(shootingPoint.position, player.position);
        }
    }
}
