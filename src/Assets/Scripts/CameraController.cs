using UnityEngine;

public class CameraController : MonoBehaviour
{
    // Keyboard
    public float keyboardRotationSpeed = 20f;
    public float keyboardMovementSpeed = 4f;
    public float movementRange = 1.75f;

    private float initialYRotation;
    private float currentYRotation; // Tracks the current rotation over time

    private void Start()
    {
        // Hide and lock mouse cursor to the game window
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // The ±5 degree limit is measured from this starting yaw.
        initialYRotation = transform.rotation.eulerAngles.y;
        currentYRotation = initialYRotation;
    }

    private void Update()
    {
        // Rotation - Left (Q) and Right (E)
        if (Input.GetKey(KeyCode.Q))
        {
            // Yaw is accumulated here instead of being read back from eulerAngles. eulerAngles
            // wraps to 0–360, which would break the clamp.
            currentYRotation -= keyboardRotationSpeed * Time.deltaTime; // Update rotation
        }
        if (Input.GetKey(KeyCode.E))
        {
            currentYRotation += keyboardRotationSpeed * Time.deltaTime; // Update rotation
        }

        // Clamp the rotation to ensure it stays within ±5 degrees of the initial rotation
        currentYRotation = Mathf.Clamp(currentYRotation, initialYRotation - 5f, initialYRotation + 5f);
        transform.rotation = Quaternion.Euler(0, currentYRotation, 0);

        // Movement - Left (A) and Right (D)
        Vector3 leftDirection = Quaternion.Euler(0, -90, 0) * transform.forward;
        Vector3 rightDirection = Quaternion.Euler(0, 90, 0) * transform.forward;

        if (Input.GetKey(KeyCode.A))
        {
            transform.Translate(leftDirection * keyboardMovementSpeed * Time.deltaTime, Space.World);
            // The position is clamped only after a move, so the starting spot is not forced into
            // range until A or D is pressed.
            ClampPosition();
        }
        if (Input.GetKey(KeyCode.D))
        {
            transform.Translate(rightDirection * keyboardMovementSpeed * Time.deltaTime, Space.World);
            ClampPosition();
        }
    }

    private void ClampPosition()
    {
        Vector3 clampedPosition = transform.position;

        clampedPosition.x = Mathf.Clamp(clampedPosition.x, -movementRange, movementRange);
        // z is forced to -5 on every move. x is clamped in world space whatever the yaw.
        clampedPosition.z = -5f; // Keep constant distance from the pins

        transform.position = clampedPosition;
    }
}
