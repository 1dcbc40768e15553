/*
 * Builds a six-pin triangle in front of a start transform, parents the pins to this object and
 * keeps them in a list that callers read through GetCurrentPins. ResetAllPins first destroys the
 * previous pins, then spawns new ones as kinematic, and only after every pin is placed turns
 * physics on and stands each one upright and active.
 */
using System.Collections.Generic;
using UnityEngine;

public class BowlingSetupController : MonoBehaviour
{
    public GameObject pinPrefab;
    public Transform pinStartPosition;
    public float pinSpacing = 75f;

    private Vector3 pinScale = new Vector3(0.5f, 0.5f, 0.5f);
    private List<GameObject> currentPins;

    /// <summary>
    /// The list is created here so that ClearCurrentPins and GetCurrentPins find it non-null even
    /// before the first reset.
    /// </summary>
    public BowlingSetupController()
    {
        currentPins = new List<GameObject>();
    }

    // Method to reset all pins
    public void ResetAllPins()
    {
        ClearCurrentPins();

        int totalPins = 6; // 6 pin configuration
        int createdPins = 0;

        // Rows 0, 1 and 2 hold row + 1 pins each, so the nested loops place 1 + 2 + 3 = 6 pins.
        for (int row = 0; row < 3; row++)
        {
            for (int i = 0; i <= row; i++)
            {
                // Each row is centred on the start position and pins sit 2 units apart: row 1
                // gives x of -1 and 1, and row 2 gives -2, 0 and 2, with z of 0, 2 and 4 for the
                // three rows.
                float xOffset = (i - row * 0.5f) * 2f; // Offset to center the row
                float zOffset = row * 2f;             // Increasing offset for each row

                Vector3 pinPosition = pinStartPosition.position + new Vector3(xOffset, 0, zOffset);
                GameObject pin = Instantiate(pinPrefab, pinPosition, Quaternion.identity, transform);

                pin.transform.localScale = pinScale;

                currentPins.Add(pin);

                Rigidbody rb = pin.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    rb.isKinematic = true;
                }

                createdPins++;
                if (createdPins >= totalPins) break;
            }

            if (createdPins >= totalPins) break;
        }

        // Enable physics on each pin and make it upright and active
        foreach (var pin in currentPins)
        {
            Rigidbody rb = pin.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = false;
            }

            pin.transform.rotation = Quaternion.identity;
            pin.SetActive(true);
        }
    }

    // Destroy any ready pin gameObjects
    private void ClearCurrentPins()
    {
        foreach (var pin in currentPins)
        {
            Destroy(pin);
        }
        // The list is emptied at once, but Unity only removes the destroyed objects at the end of
        // the frame.
        currentPins.Clear();
    }

    // Returns list of current pins
    public List<GameObject> GetCurrentPins()
    {
        // Callers get the live list rather than a copy, so its contents change at the next reset.
        return currentPins;
    }

}
