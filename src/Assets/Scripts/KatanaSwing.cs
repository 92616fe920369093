using UnityEngine;

public class KatanaSwing : MonoBehaviour
{
    public float swingAngle = 45f;    // Angle in degrees for the swing
    public float swingSpeed = 300f;   // Speed of the swing
    public bool isSwinging = false;
    private Quaternion originalRotation;
    private Quaternion targetRotation; // Target rotation to interpolate toward
    private bool swingingBack = false;
    private float returnProgress = 0f;

    void Start()
    {
        // Store the original rotation of the katana
        originalRotation = transform.localRotation;
        // Define the target rotation by swinging in the desired direction (e.g., 45 degrees to the right)
        targetRotation = originalRotation * Quaternion.Euler(0, 0, -swingAngle); // Swing to the right
    }

    void Update()
    {
        // Detect mouse click to start swing
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) // 0 for left mouse, 1 for right mouse
        {
            if (!isSwinging && (!swingingBack || returnProgress >= 0.70f))
            {
                isSwinging = true;
                swingingBack = false;
            }
        }

        // Perform the swing using RotateTowards
        if (isSwinging)
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetRotation, swingSpeed * Time.deltaTime);

            // Check if the katana has reached the swing target and stop swinging
            if (Quaternion.Angle(transform.localRotation, targetRotation) < 0.1f)
            {
                isSwinging = false;
                swingingBack = true;
                returnProgress = 0f;
            }
        }
        // Return to the original position
        else if (swingingBack)
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, originalRotation, swingSpeed * Time.deltaTime);

            float totalAngle = Quaternion.Angle(targetRotation, originalRotation);
            float remaining = Quaternion.Angle(transform.localRotation, originalRotation);

            returnProgress = 1f - (remaining / totalAngle);

            if (Quaternion.Angle(transform.localRotation, originalRotation) < 0.1f)
            {
                swingingBack = false; // Stop swinging back when the katana is back
                returnProgress = 1f;
            }
        }
    }

    public void RotateKatana(float angle)
    {
        // Handle the mouse-based rotation (when clicking without swinging)
        transform.localRotation = originalRotation * Quaternion.Euler(0, 0, angle);
    }
}
