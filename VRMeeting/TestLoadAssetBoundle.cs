/*
 * Loads one asset bundle from disk at startup and places one copy of a named prefab from it at the
 * world origin. If that name does not load, it tries the first asset listed in the bundle. If
 * nothing loads, it logs every asset name and unloads. It can also log the size of each texture
 * used by the prefab's materials. The bundle is always unloaded with false, so objects already
 * loaded or instantiated stay in memory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestLoadAssetBoundle : MonoBehaviour
{
    [SerializeField]
    private string bundlePath = "c://data//TestModel//demomodel2019_windows.ab";
    [SerializeField]
    private string objectName = "demomodel2019";

    [SerializeField]
    private bool dumpTextures;

    private AssetBundle assetBundle;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        var bundle = AssetBundle.LoadFromFileAsync(bundlePath);
        // Yielding the request suspends the coroutine until the file has been read.
        yield return bundle;

        assetBundle = bundle.assetBundle;

        GameObject go;
        {
            var loadRequest = assetBundle.LoadAssetAsync<GameObject>(objectName);
            yield return loadRequest;

            go = loadRequest.asset as GameObject;

            if (null == go)
            {
                string[] names = assetBundle.GetAllAssetNames();

                // The fallback runs only when objectName is not one of the listed names and the
                // bundle lists at least one. The listed entry is reduced to its bare file name, so
                // "assets/models/car.prefab" becomes "car".
                if (-1 == System.Array.IndexOf(names, objectName) && names.Length > 0)
                {
                    var firstObjectName = System.IO.Path.GetFileNameWithoutExtension(names[0]);
                    Debug.Log("Try to load asset using first object name: " + firstObjectName);

                    loadRequest = assetBundle.LoadAssetAsync<GameObject>(firstObjectName);
                    yield return loadRequest;

                    go = loadRequest.asset as GameObject;
                }
            }
        }

        if (null == go)
        {
            Debug.Log("Can not find object by name " + objectName);

            Debug.Log("Object names in assetbundle: ");
            var allNames = assetBundle.GetAllAssetNames();
            foreach (var n in allNames)
            {
                Debug.Log(n);
            }

            // Passing false unloads the bundle but keeps anything already loaded from it.
            assetBundle.Unload(false);
            yield break;
        }

        if (dumpTextures)
        {
            var textures = new List<Texture>();
            GetAllTexturesOfObject(go, textures);

            Debug.Log("Num Tetxures: " + textures.Count);

            // Sizes are summed as int and then divided as integers, so 3,500,000 bytes is logged
            // as 3MB.
            int totalTexureSize = 0;

            foreach (var t in textures)
            {
                var textureSize = VRMeeting.Menu.ModelViewingDevice.GetTextureSizeInBytes(t);
                totalTexureSize += textureSize;

                Debug.Log(t.name + " w=" + t.width + " format=" + t.graphicsFormat.ToString() + " mipmaps=" + t.mipmapCount + " size=" + textureSize);
            }

            Debug.Log("totalTextureSize=" + (totalTexureSize / (1024 * 1024)) + "MB");
        }

        // Cloning an inactive prefab gives an inactive copy, so the copy's own components do not
        // start until it is switched on below. The prefab is set active again straight after
        // cloning.
        go.SetActive(false);

        var instance = Instantiate(go, Vector3.zero, Quaternion.identity);
        go.SetActive(true);

        instance.SetActive(true);

        // Runs only after the copy exists. Because false is passed, the copy keeps its meshes and
        // textures.
        assetBundle.Unload(false);
    }

    /// <summary>
    /// Adds to textureList the main, normal and metallic maps of every material on the object and
    /// its children. A texture that is already in the list is not added again, and slots a shader
    /// lacks are skipped.
    /// </summary>
    private void GetAllTexturesOfObject(GameObject obj, List<Texture> textureList)
    {
        var renderers = obj.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            if (null != renderer)
            {
                Texture texture = null;
                foreach (var mat in renderer.sharedMaterials)
                {
                    if (mat.HasProperty("_MainTex"))
                    {
                        texture = mat.GetTexture("_MainTex");
                        if (null != texture && !textureList.Contains(texture))
                        {
                            textureList.Add(texture);
                        }
                    }

                    if (mat.HasProperty("_BumpMap"))
                    {
                        texture = mat.GetTexture("_BumpMap");
                        if (null != texture && !textureList.Contains(texture))
                        {
                            textureList.Add(texture);
                        }
                    }

                    if (mat.HasProperty("_MetallicGlossMap"))
                    {
                        texture = mat.GetTexture("_MetallicGlossMap");
                        if (null != texture && !textureList.Contains(texture))
                        {
                            textureList.Add(texture);
                        }
                    }
                }
            }
        }
    }
}
