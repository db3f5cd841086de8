/*
 * Loads numeric tables from Resources in a coroutine and keeps them in a static cache keyed by
 * path. Each path is read and parsed once per process, and later calls hand back the same array
 * without waiting a frame. Callers therefore share one array per path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace LanneVo.MachineLearning
{
    /// <summary>Reads the value tables of the elbow estimation model (text assets of numbers) once, ahead of the first avatar.</summary>
    public static class ModelIOUtils
    {
        private static readonly Dictionary<string, float[]> cache = new Dictionary<string, float[]>();

        /// <summary>Loads the numbers of a Resources text asset (separated by spaces, commas or lines), caches them by
        /// path and hands them to onLoaded; a missing asset gives an empty table.</summary>
        public static IEnumerator ReadValuesFromResourceAsync(Action<float[]> onLoaded, string resourcePath)
        {
            // A cache hit skips every yield, so the callback runs during the coroutine's first
            // step.
            if (!cache.TryGetValue(resourcePath, out float[] values))
            {
                var request = Resources.LoadAsync<TextAsset>(resourcePath);
                yield return request;
                var asset = request.asset as TextAsset;
                if (asset == null)
                {
                    Debug.LogWarning("[ModelIOUtils] No value table at " + resourcePath);
                    // The empty array is cached too, so the warning is logged once and later calls
                    // also get zero values.
                    values = new float[0];
                }
                else
                {
                    var parts = asset.text.Split(new[] { ' ', ',', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    values = new float[parts.Length];
                    for (int i = 0; i < parts.Length; i++)
                    {
                        // Invariant culture makes "0.5" parse as one half even where the decimal
                        // separator is a comma; a token that is not a number throws, and nothing
                        // is cached for that path.
                        values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
                    }
                }
                cache[resourcePath] = values;
            }
            onLoaded?.Invoke(values);
        }
    }
}
