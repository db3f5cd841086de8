/*
 * Keeps one child GameObject with a CustomUwcWindowTexture per captured window, keyed by window
 * id, and announces each addition and removal through UnityEvents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using uWindowCapture;

/// <summary>
/// Creates and removes a CustomUwcWindowTexture for each captured desktop window
/// </summary>
public class CustomUwcWindowTextureManager : MonoBehaviour
{
    public UnityEvent<CustomUwcWindowTexture> onWindowTextureAdded = new UnityEvent<CustomUwcWindowTexture>();
    public UnityEvent<CustomUwcWindowTexture> onWindowTextureRemoved = new UnityEvent<CustomUwcWindowTexture>();

    private Dictionary<int, CustomUwcWindowTexture> windowTextures = new Dictionary<int, CustomUwcWindowTexture>();

    public void AddWindowTexture(UwcWindow window)
    {
        // A window id already held is ignored, so no second texture or event is made.
        if (windowTextures.ContainsKey(window.id)) return;

        GameObject obj = new GameObject("Desktop " + window.id);
        obj.transform.SetParent(transform, false);
        CustomUwcWindowTexture windowTexture = obj.AddComponent<CustomUwcWindowTexture>();
        windowTexture.window = window;
        // The index is the count held before adding: the first window gets 0, the second 1.
        windowTexture.desktopIndex = windowTextures.Count;
        windowTextures.Add(window.id, windowTexture);
        onWindowTextureAdded.Invoke(windowTexture);
    }

    public void RemoveWindowTexture(UwcWindow window)
    {
        CustomUwcWindowTexture windowTexture;
        if (!windowTextures.TryGetValue(window.id, out windowTexture)) return;

        windowTextures.Remove(window.id);
        // Listeners are told before Destroy, so they still get a live object to unhook from.
        onWindowTextureRemoved.Invoke(windowTexture);
        Destroy(windowTexture.gameObject);
    }
}
