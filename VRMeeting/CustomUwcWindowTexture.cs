/*
 * Component pairing one captured window with its desktop index; both getters tolerate a missing
 * window, giving false and null.
 */
using UnityEngine;
using uWindowCapture;

/// <summary>
/// Texture of one captured desktop (monitor) window
/// </summary>
public class CustomUwcWindowTexture : MonoBehaviour
{
    public UwcWindow window;
    public int desktopIndex;

    public bool isValid
    {
        get { return window != null && window.isValid; }
    }

    public Texture getTexture
    {
        get { return window != null ? window.texture : null; }
    }
}
