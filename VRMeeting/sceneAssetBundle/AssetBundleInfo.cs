/*
 * Describes downloadable scene asset bundles as parallel arrays: entry i of url, assetName,
 * assetHash, assetCrc and assetSize all belong to the same bundle. Lookups scan assetName, or url,
 * for an exact match and read the same index from another array. They return "" or 0 when nothing
 * matches or the scanned array is null. JsonHelper wraps arrays in an object with an Items field
 * so that JsonUtility, which cannot read or write a top-level array, can handle them.
 */
using System;
using UnityEngine;

namespace VRMeeting.sceneAssetBundle
{
	 //store Assetbundle info
    public class SceneAssetBundleInfo
	 {
        public string[] url { get; set;}
		  public string[] assetName { get; set;}

		  public string[] assetHash { get; set;}

		  public string[] assetCrc { get; set;}
		  public string[] assetSize { get; set;}

		/// <summary>
		/// Recomputed on every read. It returns the first asset name containing "res_" anywhere in
		/// it, or "" if there is none.
		/// </summary>
		public string commonResName {get {return GetCommonResourceName();}}

		string GetCommonResourceName()
		{
			if(assetName != null)
			{
				for(int i = 0; i < assetName.Length; i ++)
				{
					if(assetName[i].Contains("res_"))
					{
						return assetName[i];
					}
				}
			}
			return "";
		}

		/// <summary>
		/// The other arrays must be at least as long as assetName; a shorter one throws
		/// IndexOutOfRangeException on a match past its end.
		/// </summary>
		public string GetURL(string sName)
		 {
			 if(assetName != null)
			 {
			 	for(int i = 0; i < assetName.Length; i ++)
			 	{
			 		if(assetName[i] == sName)
			 		{
			 			return url[i];
			 		}
			 	}
			 }
			 return "";
		 }

		public string GetAssetName(string sURL)
		{
			if(url != null)
			 {
				 for(int i = 0; i < url.Length; i ++)
				 {
					 if(url[i] == sURL)
					 {
						return assetName[i];
					 }
				 }
			 }
			 return "";
		}

		 public string GetHash(string sName)
		 {
			 if(assetName != null)
			 {
				 for(int i = 0; i < assetName.Length; i ++)
				 {
					 if(assetName[i] == sName)
					 {
						 return assetHash[i];
					 }
				 }
			 }
			 return "";
		 }

		 public string GetCrc(string sName)
		 {
			 if(assetName != null)
			 {
				 for(int i = 0; i < assetName.Length; i ++)
				 {
					 if(assetName[i] == sName)
					 {
						 return assetCrc[i];
					 }
				 }
			 }
			 return "";
		 }

		 public float GetSize(string sName)
		 {
			 if(assetName != null)
			 {
				 for(int i = 0; i < assetName.Length; i ++)
				 {
			
					 if(assetName[i] == sName)
					 {
							 // float.Parse uses the current culture and throws FormatException on
							 // text that is not a number. For example, "12.5" gives 12.5.
							 return float.Parse(assetSize[i]);
					 }
				 }
			 }
			 return 0;
		 }		 
    }
    [System.Serializable]
    public class BundleData
    {
        public string[] SceneName;
        public string AssetBundleName = "";
        public string Hash = "";
        public string Crc = "";
        public string Size = "";
    }

    // data loader
    public static class JsonHelper
    {
        /// <summary>
        /// The JSON must have the form {"Items":[...]}. If the Items key is missing, the result is
        /// null.
        /// </summary>
        public static T[] FromJson<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.Items;
        }

        public static string ToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper);
        }

        public static string ToJson<T>(T[] array, bool prettyPrint)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper, prettyPrint);
        }

        [Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }
    }
}
