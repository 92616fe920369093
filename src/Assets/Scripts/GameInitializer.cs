/*
 * Requests a frame-rate cap of 1000 when the scene starts.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour
{
    void Start()
    {
        Application.targetFrameRate = 1000;
    }
}
