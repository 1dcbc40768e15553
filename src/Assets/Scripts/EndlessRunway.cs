/*
 * Scrolls the main texture vertically over time so the surface appears to move endlessly.
 */
using UnityEngine;

public class EndlessRunway : MonoBehaviour
{
    public float scrollSpeed = 0.1f;
    private Material runwayMaterial;

    private void Start()
    {
        runwayMaterial = GetComponent<Renderer>().material;
    }

    /// <summary>
    /// Repeat wraps the offset into [0, 1): at speed 0.1 and time 12 it gives 0.2.
    /// </summary>
    private void Update()
    {
        // Calculate the new offset
        float offset = Mathf.Repeat(Time.time * scrollSpeed, 1f);

        // Apply the offset
        Vector2 newOffset = new Vector2(0, offset);
        runwayMaterial.SetTextureOffset("_MainTex", newOffset);
    }
}
