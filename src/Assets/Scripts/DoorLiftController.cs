/*
 * Raises the door by liftHeight while a Player-tagged collider is within detectionRadius of its
 * starting point, and lowers it back when none is, playing a sound on each change. Start caches
 * the rest and raised positions and the player. Update polls the circle every frame but acts only
 * on transitions, tracked by isPlayerInRange. Each transition cancels any running move and starts
 * a coroutine that slides the door toward the new target at liftSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorLiftController : MonoBehaviour
{
    [Header("Door Settings")]
    public float liftHeight = 3f;
    public float liftSpeed = 2f;
    public float detectionRadius = 5f;

    [Header("Audio Settings")]
    public AudioClip openSound;
    public AudioClip closeSound;
    public AudioSource audioSource;

    private Vector3 originalPosition;
    private Vector3 targetPosition;
    private Vector3 detectionCenter; // Center of detection zone
    private bool isPlayerInRange;
    private Transform player;
    private Collider2D doorCollider;

    private void Start()
    {
        originalPosition = transform.position;
        detectionCenter = originalPosition; // Set the detection zone center to the original door position
        targetPosition = originalPosition + new Vector3(0, liftHeight, 0);
        player = GameObject.FindGameObjectWithTag("Player").transform;
        doorCollider = GetComponent<Collider2D>();
    }

    private void Update()
    {
        if (player != null)
        {
            // Check if the player is within the detection circle
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(detectionCenter, detectionRadius);
            bool playerInZone = false;

            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.CompareTag("Player"))
                {
                    playerInZone = true;
                    break;
                }
            }

            if (playerInZone && !isPlayerInRange)
            {
                isPlayerInRange = true;
                // Stopping the running move first keeps two coroutines from pulling the door
                // opposite ways; the new move starts from wherever the door is now.
                StopAllCoroutines();
                StartCoroutine(MoveDoor(targetPosition, openSound, true));
            }
            else if (!playerInZone && isPlayerInRange)
            {
                isPlayerInRange = false;
                StopAllCoroutines();
                StartCoroutine(MoveDoor(originalPosition, closeSound, false));
            }
        }
    }

    private IEnumerator MoveDoor(Vector3 target, AudioClip sound, bool disableCollider)
    {
        // Play the sound
        if (audioSource != null && sound != null)
        {
            audioSource.PlayOneShot(sound);
        }

        // Move the door
        while (Vector3.Distance(transform.position, target) > 0.01f)
        {
            // MoveTowards never overshoots, so lifting 3 units at liftSpeed 2 takes about 1.5
            // seconds; the loop stops within 0.01 and the assignment after it snaps to the exact
            // target.
            transform.position = Vector3.MoveTowards(transform.position, target, liftSpeed * Time.deltaTime);
            yield return null;
        }

        // Ensure the final position
        transform.position = target;
    }

    private void OnDrawGizmosSelected()
    {
        // Draw detection zone in Scene View
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(Application.isPlaying ? detectionCenter : transform.position, detectionRadius);
    }
}
