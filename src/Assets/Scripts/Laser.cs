/*
 * Destroys the projectile when it collides with anything whose layer bit is set in
 * destroyOnLayers.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    [SerializeField]
    private LayerMask destroyOnLayers;
    void OnCollisionEnter2D(Collision2D collision) 
    {
        Debug.Log(collision.gameObject.layer.ToString());
        if ((1 << collision.gameObject.layer & destroyOnLayers) != 0)
        {
            Destroy(gameObject);
        }
    }
}
