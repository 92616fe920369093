using UnityEngine;

public class LightCone : MonoBehaviour
{
    [Header("Light Cone Settings")]
    public float detectionRadius = 10f;
    public float coneAngle = 45f;
    public int rayCount = 20;
    public LayerMask obstacleLayers; // Layers that block the cone, e.g., walls or objects

    void Update()
    {
        SimulateLightCone();
    }

    void SimulateLightCone()
    {
        float startAngle = -coneAngle;
        float angleStep = (coneAngle * 2) / (rayCount - 1);

        for (int i = 0; i < rayCount; i++)
        {
            float angle = startAngle + i * angleStep;
            Vector2 direction = Quaternion.Euler(0, 0, angle) * transform.right;

            RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, detectionRadius, obstacleLayers);

            if (hit.collider != null)
            {
                Debug.DrawLine(transform.position, hit.point, Color.red);

                // Simulate "lighting" the object or hiding it from view
                HandleHit(hit.collider.gameObject);
            }
            else
            {
                Debug.DrawLine(transform.position, transform.position + (Vector3)(direction * detectionRadius), Color.yellow);
            }
        }
    }

    private void HandleHit(GameObject hitObject)
    {
        // Logic for when the cone "hits" an object
        Debug.Log("Hit: " + hitObject.name);
    }

    void OnDrawGizmosSelected()
    {
        // Gizmos to visualize the cone in the Scene view
        Gizmos.color = new Color(1, 0, 0, 0.3f);
        Vector3 left = Quaternion.Euler(0, 0, -coneAngle) * transform.right * detectionRadius;
        Vector3 right = Quaternion.Euler(0, 0, coneAngle) * transform.right * detectionRadius;
        Gizmos.DrawLine(transform.position, transform.position + left);
        Gizmos.DrawLine(transform.position, transform.position + right);
    }
}
