using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingDebugger : MonoBehaviour
{
    public Camera mainCamera;
    public PostProcessVolume postProcessVolume;

    void Start()
    {
        // Ensure the camera is assigned
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        // Check if the main camera has a post-processing layer
        var ppLayer = mainCamera.GetComponent<PostProcessLayer>();
        if (ppLayer == null)
        {
            Debug.LogError("PostProcessLayer is missing on the Main Camera!");
        }
        else
        {
            Debug.Log("PostProcessLayer is present on the Main Camera.");
        }

        // Validate the post-processing volume
        if (postProcessVolume == null)
        {
            Debug.LogError("PostProcessVolume is not assigned or missing in the scene!");
            return;
        }

        // Check if the post-processing volume is global
        if (!postProcessVolume.isGlobal)
        {
            Debug.LogWarning("PostProcessVolume is not set to Global. Make sure it covers the area you want.");
        }
        else
        {
            Debug.Log("PostProcessVolume is correctly assigned and global.");
        }
    }
}
