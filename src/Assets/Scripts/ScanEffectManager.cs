using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScanEffectManager : MonoBehaviour
{
    [SerializeField] 
    private LayerMask scannableLayers;
    [SerializeField]
    private string originalSortingLayer = "Default";
    [SerializeField]
    private string scannedSortingLayer;
    [SerializeField]
    private float scanRadius = 10f; // The radius of the scan effect around the player
    [SerializeField]
    private float scanDuration = 5f; // How long the scanned objects stay visible

    private Transform player;
    private Dictionary<GameObject, string> originalSortingLayers = new Dictionary<GameObject, string>();
    [SerializeField]
    public float scanDelay = 0.5f;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    public void TriggerScanEffect()
    {
        StartCoroutine(DelayedScanEffect());
    }

    IEnumerator DelayedScanEffect()
    {
        // Wait for the delay before running the scan effect
        yield return new WaitForSeconds(scanDelay);

        // Find all objects within the scan radius that are on the specified layers
        Collider2D[] objectsInRange = Physics2D.OverlapCircleAll(player.position, scanRadius, scannableLayers);

        foreach (Collider2D obj in objectsInRange)
        {
            SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                GameObject objectRoot = obj.gameObject;

                // Check if we've already stored the original sorting layer for this object
                if (!originalSortingLayers.ContainsKey(objectRoot))
                {
                    // Store the original sorting layer
                    originalSortingLayers[objectRoot] = spriteRenderer.sortingLayerName;

                    // Change the object's sorting layer to the scanned layer
                    spriteRenderer.sortingLayerName = scannedSortingLayer;

                    // Start a coroutine to restore the sorting layer after the delay
                    StartCoroutine(RestoreSortingLayerAfterDelay(spriteRenderer, scanDuration));
                }
            }
        }
    }

    IEnumerator RestoreSortingLayerAfterDelay(SpriteRenderer spriteRenderer, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Restore the original sorting layer for the sprite
        if (spriteRenderer != null && originalSortingLayers.ContainsKey(spriteRenderer.gameObject))
        {
            spriteRenderer.sortingLayerName = originalSortingLayers[spriteRenderer.gameObject];

            // Remove the object from the dictionary since we don't need to store it anymore
            originalSortingLayers.Remove(spriteRenderer.gameObject);
        }
    }

    void OnDrawGizmosSelected()
    {
        // Draw the scan radius around the player in the scene view for easier debugging
        Gizmos.color = Color.cyan;
        if (player != null)
        {
            Gizmos.DrawWireSphere(player.position, scanRadius);
        }
    }
}
