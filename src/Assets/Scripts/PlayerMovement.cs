using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    public float moveSpeed = 10f;          // Maximum player speed
    public float groundDeceleration = 5f; // Deceleration rate when grounded
    public float airDeceleration = 2f;    // Deceleration rate in the air
    public float jumpForce = 5f;
    public float wallSlideSpeed = 2f;
    public float wallJumpForce = 7f;
    public float coyoteTime = 0.2f;       // Time allowed after leaving the ground to jump
    public float wallCoyoteTime = 0.2f;  // Time allowed after leaving the wall to wall jump
    public float wallJumpDisableTime = 0.2f; // Time input lock after wall jump
    public bool enableDoubleJump = true;
    public float dashDistance = 5f;
    public float dashTime = 0.2f;
    public float dashCooldown = 1f;
    private bool canDash = true;
    private bool isDashing = false;
    private bool isFacingRight = true;
    private bool isGrounded = true;
    private float jumpBufferTime = 0.2f;
    public float scanCooldown = 1.3f;
    private float currentSpeed = 0f;       // Tracks the player's current speed

    private bool isTouchingWall = false;
    private bool isWallSliding = false;
    private bool hasDoubleJumped = false;
    private float coyoteTimeCounter = 0f; // Tracks time since leaving the ground
    private float wallCoyoteTimeCounter = 0f; // Tracks time since leaving the wall
    private bool jumpBuffered = false;    // Tracks if the jump input is buffered

    private float disableWallInputCounter = 0f; // Tracks input disable time after wall jump
    private bool isTouchingWallWithNoInput = false;

    private Rigidbody2D rb;
    private int wallDirection;

    public Slider dashCooldownSlider;
    private float cooldownTimer = 0f;
    private bool currentlyScanning=false;

    private float scanTimeLeft = 0;

    ScanEffectManager scanEffectManager;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        scanEffectManager = FindObjectOfType<ScanEffectManager>();

        // Initialize the slider's max value and set its initial value to full cooldown time
        if (dashCooldownSlider != null)
        {
            // The slider runs from 0 to dashCooldown; a full slider means the dash is ready.
            dashCooldownSlider.maxValue = dashCooldown;
            dashCooldownSlider.value = dashCooldown;
            
        }
    }

    void Update()
    {
        if (currentlyScanning)
        {
            // Counts down in real time because StartScan lowers Time.timeScale to 0.2; with scaled
            // time a 1.3 s scan would last 6.5 real seconds.
            if ((scanTimeLeft -= Time.unscaledDeltaTime )<= 0)
            {
                scanTimeLeft = 0;
                EndScan();
            }
        }


        // Skipped while dashing so it cannot overwrite the velocity the Dash coroutine sets each
        // frame. Jump buffer and coyote counters are frozen meanwhile.
        if (!isDashing)
        {
            HandleMovement();        // Handle player movement logic
        }

        // EndScan sets scanTimeLeft to exactly 0, so a new scan can start only after the previous
        // one has ended.
        if(Input.GetButton("Scan") && !currentlyScanning && scanTimeLeft == 0)
        {
            StartScan();
        }
        if (Input.GetMouseButtonDown(1) && canDash && !isDashing) 
        {
            StartCoroutine(Dash());
        }

        if (!canDash)
        {
            // Uses scaled time, so the dash cooldown also runs five times slower in real time
            // during a scan. The cooldown is counted from the start of the dash, so it includes
            // the dash itself.
            cooldownTimer += Time.deltaTime;

            if (dashCooldownSlider != null)
            {
                dashCooldownSlider.value = cooldownTimer;  // Update slider while waiting for cooldown
            }

            if (cooldownTimer >= dashCooldown)
            {
                canDash = true;
                cooldownTimer = 0f;

                // Reset the slider value to max when the cooldown is done
                if (dashCooldownSlider != null)
                {
                    dashCooldownSlider.value = dashCooldown;  // Set back to full when the dash is ready
                }
            }
        }
    }

    void StartScan()
    {
        currentlyScanning = true;
        scanTimeLeft = scanCooldown;
        Time.timeScale = 0.2f;
        // Keeps physics stepping at the same real-time rate while slowed: 0.2 * 0.02 = 0.004 game
        // seconds per step, still 50 steps per real second.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        if (scanEffectManager != null)
        {
            scanEffectManager.TriggerScanEffect();
        }
    }

    void EndScan()
    {
        currentlyScanning = false;
        Time.timeScale = 1f;
        // Both values must be restored together, or physics keeps stepping at the slowed interval.
        Time.fixedDeltaTime = 0.02f;
    }

    void HandleMovement()
    {
        // Flip the player based on current speed direction
        if (currentSpeed > 0 && !isFacingRight)
        {
            Flip();
        }
        else if (currentSpeed < 0 && isFacingRight)
        {
            Flip();
        }

        // Disable input for a short time after a wall jump
        if (disableWallInputCounter > 0)
        {
            disableWallInputCounter -= Time.deltaTime;
        }

        // Get input but ignore horizontal input if it matches wallDirection and disableWallInputCounter is active
        float moveInput = Input.GetAxisRaw("Horizontal");
        // GetAxisRaw gives -1, 0 or 1 here, so it compares directly with wallDirection (+1 for a
        // wall on the right, -1 on the left).
        if (disableWallInputCounter > 0 && moveInput == wallDirection)
        {
            moveInput = 0; // Ignore input temporarily after wall jump
        }

        // Adjust horizontal speed over time
        if (moveInput != 0)
        {
            // Set speed directly from input
            currentSpeed = moveInput * moveSpeed;
        }
        else
        {
            // Gradually decelerate when no input, or use airDeceleration when in air
            float deceleration = isGrounded ? groundDeceleration : airDeceleration;
            // MoveTowards never passes 0. For example, 10 units/s with groundDeceleration 5 takes
            // 2 s to stop.
            currentSpeed = Mathf.MoveTowards(currentSpeed, 0, deceleration * Time.deltaTime); // Gradual slowdown
        }

        // Apply horizontal movement
        if (!isTouchingWallWithNoInput)
        {
            rb.linearVelocity = new Vector2(currentSpeed, rb.linearVelocity.y);
        }
        else
        {
            // Holding no input against a wall zeroes horizontal speed, so no leftover momentum
            // pushes into it.
            currentSpeed = 0;
            rb.linearVelocity = new Vector2(currentSpeed, rb.linearVelocity.y);
        }


        // Jump buffering: allow jump input to register slightly before landing
        if (Input.GetKeyDown(KeyCode.Space))
        {
            jumpBuffered = true;
            // Pressing again while buffered restarts the full 0.2 s window.
            jumpBufferTime = 0.2f;  // Each press gets the whole buffer time
        }

        // Jump buffer timer: reduce the buffer time if not jumped yet
        if (jumpBuffered)
        {
            jumpBufferTime -= Time.deltaTime;
            if (jumpBufferTime <= 0)
            {
                jumpBuffered = false;
                jumpBufferTime = 0.2f;  // Reset buffer time
            }
        }

        // Coyote time: allow the player to jump for a short time after leaving the ground
        if (isGrounded)
        {
            coyoteTimeCounter = coyoteTime;
        }
        else
        {
            coyoteTimeCounter -= Time.deltaTime;
        }

        // Wall coyote time: allow the player to jump for a short time after leaving the wall
        if (isTouchingWall)
        {
            wallCoyoteTimeCounter = wallCoyoteTime;
        }
        else
        {
            wallCoyoteTimeCounter -= Time.deltaTime;
        }

        // Wall slide: slow down fall when holding into the wall
        if (isTouchingWall && !isGrounded && moveInput == wallDirection)
        {
            isWallSliding = true;
            isTouchingWallWithNoInput = false;
            rb.linearVelocity = new Vector2(rb.linearVelocity.x, -wallSlideSpeed); // Wall slide speed
        }
        // Stop sliding if the player touches the wall but releases input
        else if (isTouchingWall && !isGrounded && moveInput == 0)
        {
            isTouchingWallWithNoInput = true;
            isWallSliding = false;
        }
        else
        {
            isTouchingWallWithNoInput = false;
            isWallSliding = false;
            // No special movement when not sliding
        }

        // Handle jumping: normal jump, wall jump, or double jump
        if (jumpBuffered)
        {
            // Checked before the normal jump, so an airborne player near a wall always wall-jumps
            // rather than using ground coyote time.
            if (!isGrounded && (isWallSliding || wallCoyoteTimeCounter > 0))
            {
                // Wall jump (using coyote time for wall if recently left the wall), pushing away from the wall
                currentSpeed = -wallDirection * wallJumpForce;
                rb.linearVelocity = new Vector2(currentSpeed, jumpForce);
                jumpBuffered = false;
                isTouchingWall = false;  // Prevent immediate re-sticking to the same wall
                wallCoyoteTimeCounter = 0; // Prevent reuse of coyote time after a wall jump
                // Only input pushing back toward the wall is ignored; input away from it still
                // applies.
                disableWallInputCounter = wallJumpDisableTime; // Disable horizontal input temporarily
            }
            else if (coyoteTimeCounter > 0 || isGrounded)
            {
                // Normal jump within coyote time or if grounded
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpForce);
                jumpBuffered = false;
                // Cleared at once so the next frame does not refill the coyote counter before the
                // collision exit arrives.
                isGrounded = false;
                coyoteTimeCounter = 0; // Prevent a second normal jump within coyote time
            }
            else if (!isGrounded && enableDoubleJump && !hasDoubleJumped)
            {
                // Double jump if the double jump is enabled and hasn't been used yet
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpForce);
                jumpBuffered = false;
                hasDoubleJumped = true; // Mark that the double jump has been used
            }
        }
    }

    IEnumerator Dash()
    {
        canDash = false;
        isDashing = true;

        // Determine the dash direction based on WASD combination
        Vector2 dashDirection = Vector2.zero;

        // Check for combined inputs first (diagonal dash)
        if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A)) // Up-left dash
        {
            // These diagonals are about 30 degrees from horizontal and close to unit length (0.86²
            // + 0.5² ≈ 0.99).
            dashDirection = new Vector2(-0.86f, 0.5f); // Up-left
        }
        else if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D)) // Up-right dash
        {
            dashDirection = new Vector2(0.86f, 0.5f); // Up-right
        }
        else if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.A)) // Down-left dash
        {
            dashDirection = new Vector2(-0.86f, -0.5f); // Down-left
        }
        else if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.D)) // Down-right dash
        {
            dashDirection = new Vector2(0.86f, -0.5f); // Down-right
        }
        else
        {
        // If only one WASD key is pressed
            if (Input.GetKey(KeyCode.W)) // Up
            {
                // Later checks override earlier ones: S wins over W, and A wins over D.
                dashDirection.y = 1;
            }
            if (Input.GetKey(KeyCode.S)) // Down
            {
                dashDirection.y = -1;
            }
            if (Input.GetKey(KeyCode.D)) // Right
            {
                dashDirection.x = 1;
            }
            if (Input.GetKey(KeyCode.A)) // Left
            {
                dashDirection.x = -1;
            }

            // If no key is pressed, dash forward in the facing direction
            if (dashDirection == Vector2.zero)
            {
                dashDirection.x = isFacingRight ? 1 : -1;
            }
            else
            {
                dashDirection.Normalize();
            }
        }

        // Calculate dash speed based on distance and time
        float dashSpeed = dashDistance / dashTime;
        float elapsedTime = 0f;

        // Apply dash movement in the direction chosen
        while (elapsedTime < dashTime)
        {
            rb.linearVelocity = dashDirection * dashSpeed;  // Dash in the given direction
            // Scaled time keeps the dash distance in game units unchanged during a scan.
            elapsedTime += Time.deltaTime;
            yield return null; // Wait for the next frame
        }

        // Stop movement after the dash is finished
        rb.linearVelocity = Vector2.zero;
        isDashing = false;

        // Do not reset canDash here because the cooldown is handled in Update()
        if (dashCooldownSlider != null)
        {
            dashCooldownSlider.value = 0;  // Reset slider when the dash ends
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Check for ground (platform) by tag and edge collider
        if (collision.collider.CompareTag("Ground") && collision.collider is EdgeCollider2D)
        {
            isGrounded = true;
            hasDoubleJumped = false; // Reset double jump when grounded
        }

        // Check for wall collision
        if (collision.collider.CompareTag("Wall"))
        {
            isTouchingWall = true;

            // Detect wall direction
            float wallCenterX = collision.collider.bounds.center.x;

            // Compares the player's pivot with the wall's bounds center: a wall center to the
            // right gives 1.
            wallDirection = (transform.position.x > wallCenterX) ? -1 : 1; // Left or right wall
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        // Set grounded to false when the player leaves the platform
        if (collision.collider.CompareTag("Ground"))
        {
            isGrounded = false;
        }

        // Set wall touching state to false when leaving the wall
        if (collision.collider.CompareTag("Wall"))
        {
            isTouchingWall = false;
        }
    }

    void Flip()
    {
        // Flip the player sprite horizontally
        isFacingRight = !isFacingRight;

        // Flip the main object's scale
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;

        // Iterate through child objects to flip their scale separately
        foreach (Transform child in transform)
        {
            // Each child's own x scale is negated as well, on top of the parent's flip.
            Vector3 childScale = child.localScale;
            childScale.x *= -1;
            child.localScale = childScale;
        }
    }
}
