using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Raycast filter for the tutorial background. When backgroundAsButton is set, only sprite pixels
/// with alpha above 0.3 take clicks. Otherwise every point does.
/// </summary>
public class TutorialBackgroundClickController : MonoBehaviour, ICanvasRaycastFilter
{
    public bool backgroundAsButton;

    Texture2D _myTexture2D;
    bool _canClick;
    float _mouseDelay;
    // Use this for initialization
    void Start()
    {
        // Touches are reported as mouse input, so the same click handling works on touch devices.
        Input.simulateMouseWithTouches = true;
    }

    /// <summary>
    /// Copies the sprite texture through a temporary RenderTexture into a new Texture2D, so
    /// GetPixel works even if the source texture is not readable.
    /// </summary>
    void CreateTexture()
    {
        // Create a temporary RenderTexture of the same size as the texture
        RenderTexture tmp = RenderTexture.GetTemporary(
            GetComponent<Image>().sprite.texture.width,
            GetComponent<Image>().sprite.texture.height,
            0,
            RenderTextureFormat.Default,
            RenderTextureReadWrite.Linear);

        // Blit the pixels on texture to the RenderTexture
        Graphics.Blit(GetComponent<Image>().sprite.texture, tmp);
        // Backup the currently set RenderTexture
        RenderTexture previous = RenderTexture.active;
        // Set the current RenderTexture to the temporary one we created
        RenderTexture.active = tmp;
        // Create a new readable Texture2D to copy the pixels to it
        _myTexture2D = new Texture2D(GetComponent<Image>().sprite.texture.width, GetComponent<Image>().sprite.texture.height);
        // Copy the pixels from the RenderTexture to the new Texture
        _myTexture2D.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
        _myTexture2D.Apply();
        // Reset the active RenderTexture
        RenderTexture.active = previous;
        // Release the temporary RenderTexture
        RenderTexture.ReleaseTemporary(tmp);

        // "myTexture2D" now has the same pixels from "texture" and it's readable.
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (!backgroundAsButton) return true;
        // Built lazily on the first filtered raycast, and built again after CleanBackground drops
        // it.
        if (_myTexture2D == null) CreateTexture();


        // Assumes the image spans the whole screen. For example, a 512 px wide texture on a 1024
        // px screen maps x = 600 to pixel 300.
        float percentWidth = (float)_myTexture2D.width / Screen.width;
        float percentHeight = (float)_myTexture2D.height / Screen.height;

        Color pixelColor = _myTexture2D.GetPixel((int)(screenPoint.x * percentWidth), (int)(screenPoint.y * percentHeight));
        _canClick = !(pixelColor.a > 0.3f);
        return pixelColor.a > 0.3f;
    }

    public void CleanBackground()
    {
        _canClick = false;
        backgroundAsButton = false;
        Destroy(_myTexture2D);
        _myTexture2D = null;
    }
}
