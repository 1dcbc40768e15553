using UnityEngine;
using System.Collections;

/// <summary>
/// Rolls a launched ball. Once it slows below the stop threshold, it glides without physics to just
/// below the camera, reports to GameManager and destroys itself.
/// </summary>
public class BallController : MonoBehaviour
{
    private Rigidbody rb;
    private Vector3 endPosition; // The position where the ball will stop
    private bool isRetracting = false;
    private bool isLaunched = false;
    private Vector3 spin = Vector3.zero; // Spin direction and magnitude
    private float retractionSpeed = 128f; // Speed at which the ball retracts

    private void Awake()
    {
        // Initialize the Rigidbody component
        rb = GetComponent<Rigidbody>();

        if (rb == null)
        {
            Debug.LogError("Rigidbody component not found.");
        }
    }

    private void Update()
    {
        // isLaunched keeps a ball that has not been thrown yet from being retracted. isRetracting
        // stops the coroutine from being started again on every frame.
        if (isLaunched && !isRetracting && IsBallStopped(rb))
        {
            StartRetraction(); // Ensure retraction starts if the ball is stopped
        }
    }

    private void FixedUpdate()
    {
        if (spin != Vector3.zero)
        {
            // spin is held in the ball's local axes, so the push turns with the ball as it rolls.
            Vector3 spinForce = transform.TransformDirection(spin);
            // VelocityChange ignores mass and is applied on every physics step. A sideSpin of 2
            // adds 2 units/s of sideways speed per step.
            rb.AddForce(spinForce, ForceMode.VelocityChange); // Apply the spin as a continuous force
        }
    }

    // Rolls the ball in the specified direction with the specified power
    public void Launch(Vector3 direction, float power)
    {
        // Switches back on what StartRetraction turns off.
        GetComponent<Collider>().enabled = true;
        rb.isKinematic = false; // Ensure the Rigidbody is not kinematic
        rb.constraints = RigidbodyConstraints.None; // Remove constraints when the ball is thrown
        // The direction is normalised, so power alone sets the speed. GameManager passes 75 to
        // 100.
        rb.velocity = direction.normalized * power;
        isLaunched = true;
    }

    // Sets the spin that FixedUpdate applies while the ball rolls (negative: left, positive: right)
    public void SetSpin(float sideSpin)
    {
        spin = new Vector3(sideSpin, 0, 0);
    }

    public void StartRetraction()
    {
        if (!isRetracting)
        {
            // The target is one unit below wherever the camera is when retraction begins.
            endPosition = Camera.main.transform.position + new Vector3(0, -1f, 0);
            rb.isKinematic = true; // Make the Rigidbody kinematic during retraction
            GetComponent<Collider>().enabled = false; // Disable collider to prevent physics issues
            StartCoroutine(Coroutine_RetractBall());
        }
    }

    private IEnumerator Coroutine_RetractBall()
    {
        // StartCoroutine runs this body at once up to the first yield. A second StartRetraction in
        // the same frame already sees the flag.
        isRetracting = true;

        // Move the ball back to the original position
        while (Vector3.Distance(transform.position, endPosition) > 0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, endPosition, retractionSpeed * Time.deltaTime);
            yield return null;
        }

        // This is scaled time, so pausing the game also holds this 2 s wait.
        yield return new WaitForSeconds(2f);
        isRetracting = false;
        isLaunched = false;

        GameManager.Instance.HandleBallStopped();
        Destroy(this.gameObject);
    }

    // Determines whether the ball has stopped moving (i.e. come to a complete stop, or is moving very slowly)
    private bool IsBallStopped(Rigidbody ballRigidbody)
    {
        // Any speed under 8 counts as stopped. Launch speed is at least 75, so a fresh throw never
        // meets this.
        return ballRigidbody.velocity.magnitude < 8f &&
               ballRigidbody.angularVelocity.magnitude < 8f;
    }
}
