/*
 * Smoothly follows the player with the camera, keeping the followed point inside a min/max
 * rectangle, and draws that rectangle in the Scene view.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public Transform player;
    public Vector2 offset;
    /// <summary>
    /// Fraction of the remaining distance covered each frame: at 0.125, an 8-unit gap closes by 1
    /// unit this frame.
    /// </summary>
    public float smoothSpeed = 0.125f;
    public Vector2 minBounds;
    public Vector2 maxBounds;

    private Vector3 targetPosition;

    /// <summary>
    /// LateUpdate runs after every Update, so the player has already moved this frame; the camera
    /// keeps its own z.
    /// </summary>
    void LateUpdate()
    {
        if (player == null)
            return;

        // Compute the next desired position
        targetPosition = new Vector3(
            Mathf.Clamp(player.position.x + offset.x, minBounds.x, maxBounds.x),
            Mathf.Clamp(player.position.y + offset.y, minBounds.y, maxBounds.y),
            transform.position.z
        );

        // Update the camera's position
        transform.position = Vector3.Lerp(transform.position, targetPosition, smoothSpeed);
    }

    /// <summary>
    /// Draws the four edges of the clamp rectangle at z 0.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(minBounds.x, minBounds.y, 0), new Vector3(maxBounds.x, minBounds.y, 0));
        Gizmos.DrawLine(new Vector3(minBounds.x, maxBounds.y, 0), new Vector3(maxBounds.x, maxBounds.y, 0));
        Gizmos.DrawLine(new Vector3(minBounds.x, minBounds.y, 0), new Vector3(minBounds.x, maxBounds.y, 0));
        Gizmos.DrawLine(new Vector3(maxBounds.x, minBounds.y, 0), new Vector3(maxBounds.x, maxBounds.y, 0));
    }
}
