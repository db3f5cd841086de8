// Stand-in for TriLib.AssetLoaderAsync (TriLib model loader): loads a model file (or the first model of a zip) and
// hands the GameObject to onAssetLoaded, or the exception to onError, on the next frame of the engine loop as TriLib
// does from its loading thread. The stand-in reads on the caller's thread, so no thread is handed back.
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using UnityEngine;

namespace TriLib
{
    public class AssetLoaderAsync : AssetLoaderBase, IDisposable
    {
        /// <summary>
        /// onProgress and basePath are never used here, while TriLib reports loading progress
        /// through onProgress.
        /// </summary>
        public Thread LoadFromFile(string filename, AssetLoaderOptions options, GameObject wrapperGameObject, Action<GameObject> onAssetLoaded, string basePath, Action<float> onProgress, Action<Exception> onError)
        {
            Load(() =>
            {
                using (FileStream stream = File.OpenRead(filename))
                {
                    return LoadModel(filename, stream, Path.GetExtension(filename).ToLowerInvariant(), options);
                }
            }, wrapperGameObject, onAssetLoaded, onError);
            return null;
        }

        public Thread LoadFromFileWithTextures(string filename, AssetLoaderOptions options, GameObject wrapperGameObject, Action<GameObject> onAssetLoaded, string basePath, Action<float> onProgress, Action<Exception> onError)
        {
            Load(() =>
            {
                using (ZipArchive zip = ZipFile.OpenRead(filename))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string ext = Path.GetExtension(entry.Name).ToLowerInvariant();
                        if (ext == ".obj" || ext == ".fbx" || ext == ".gltf" || ext == ".glb")
                        {
                            using (Stream stream = entry.Open())
                            {
                                return LoadModel(entry.Name, stream, ext, options);
                            }
                        }
                    }
                }
                throw new MissingFieldException("no model file in " + filename);
            }, wrapperGameObject, onAssetLoaded, onError);
            return null;
        }

        private void Load(Func<GameObject> read, GameObject wrapperGameObject, Action<GameObject> onAssetLoaded, Action<Exception> onError)
        {
            GameObject loaded;
            try
            {
                loaded = read();
            }
            catch (Exception e)
            {
                if (onError != null) UnityHost.Post(() => onError(e));
                return;
            }
            if (wrapperGameObject != null)
            {
                loaded.transform.SetParent(wrapperGameObject.transform, false);
            }
            if (onAssetLoaded != null) UnityHost.Post(() => onAssetLoaded(loaded));
        }

        public void Dispose()
        {
        }
    }
}
