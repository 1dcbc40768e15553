using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ErosionEffect : MonoBehaviour
{
    public float scrollSpeedX = 0.5f;
    public float scrollSpeedY = 0.5f;

    private Image image;
    private Material material;

    void Awake()
    {
        image = GetComponent<Image>();

        if (image.material == null)
        {
            // Create a new material instance based on the default UI shader
            material = new Material(Shader.Find("UI/Default"));
            image.material = material;
        }
        else
        {
            // An assigned material is changed in place, so every Image sharing it scrolls as well.
            material = image.material;
        }
    }

    void Update()
    {
        // Calculate the time-based offset for scrolling
        float offsetX = Time.time * scrollSpeedX;
        float offsetY = Time.time * scrollSpeedY;

        // Apply the offset to the main texture
        material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }
}
