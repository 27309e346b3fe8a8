/*
 * Holds one promotional ad entry parsed from JSON.
 */
using System;
using UnityEngine;

namespace Promo
{
    [Serializable]
    public class DataAds
    {
        public string PackageName;
        public string NameGame;
        public string NameImage;
        public string urlImage;
        public string iosID;
        public int VersionImage;

        /// <summary>
        /// Public field names must match the JSON keys for JsonUtility to fill them.
        /// </summary>
        public static DataAds CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<DataAds>(jsonString);
        }

    }
}
