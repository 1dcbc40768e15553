/*
 * Records a pin's pose at Start and plays an impact sound scaled by speed when a ball or pin hits
 * it. The pin counts as knocked down once it drops or tilts away from that recorded pose.
 */
using UnityEngine;

public class PinController : MonoBehaviour
{
    private Vector3 startPosition;
    private Quaternion startRotation;

    /// <summary>
    /// IsKnockedDown and ResetPin both measure against this pose, which is captured only once.
    /// </summary>
    private void Start()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ball" || collision.gameObject.tag == "Pin")
        {
            float velocityMagnitude = collision.relativeVelocity.magnitude;

            // Play impact sound
            PlayImpactSound(velocityMagnitude);
        }
    }

    /// <summary>
    /// Relative speed is divided by 75 and clamped, so a hit at 30 plays at 0.4 and a very soft hit
    /// still plays at 0.1.
    /// </summary>
    private void PlayImpactSound(float velocityMagnitude)
    {
        // Normalise volume to fit
        float normalisedVolume = Mathf.Clamp(velocityMagnitude / 75f, 0.1f, 1f);

        SoundManager.Instance.PlayRandomEffectWithVolume(normalisedVolume);
    }

    public bool IsKnockedDown()
    {
        // Either test alone is enough: a drop of more than 0.1 units or a tilt of more than 45
        // degrees.
        return transform.position.y < startPosition.y - 0.1f || Quaternion.Angle(transform.rotation, startRotation) > 45f;
    }

    public void DeactivatePin()
    {
        gameObject.SetActive(false);
    }

    public void ResetPin()
    {
        transform.position = startPosition;
        transform.rotation = startRotation;
        gameObject.SetActive(true);
    }
}
