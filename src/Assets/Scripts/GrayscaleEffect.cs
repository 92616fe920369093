using UnityEngine;

[ExecuteInEditMode]
public class GrayscaleEffect : MonoBehaviour
{
    public Material grayscaleMaterial;

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (grayscaleMaterial != null)
        {
            // Apply the grayscale material to the rendered image
            Graphics.Blit(src, dest, grayscaleMaterial);
        }
        else
        {
            // If the material is null, just pass the image through unchanged
            Graphics.Blit(src, dest);
        }
    }
}
