/*
 * Cross-promotion module. On start it downloads the JSON list of the studio's other games from
 * UrlJson, a file in the form {"ads":[{...DataAds fields...}, ...]}, and adds one icon per game
 * under content, named by the game's package: the icon's OpenUrl gets the game's title and
 * package, and its Button opens the game's store page. Activate_PromoCanvas shows or hides the
 * promo canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Promo
{
    public class PromoModule : MonoBehaviour
    {
        public static PromoModule instance;

        [Serializable]
        public class RootObject
        {
            public List<DataAds> ads;
        }

        public string UrlJson;
        public GameObject promoCanvas;
        public RectTransform content;
        public GameObject iconPrefab;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            StartCoroutine(LoadAds());
        }

        IEnumerator LoadAds()
        {
            WWW www = new WWW(UrlJson);
            yield return www;
            if (www.error != null)
            {
                Debug.Log("ERROR: promo " + www.error);
                yield break;
            }
            foreach (DataAds ad in JsonUtility.FromJson<RootObject>(www.text).ads)
            {
                GameObject icon = Instantiate(iconPrefab, content);
                icon.name = ad.PackageName;
                OpenUrl openUrl = icon.GetComponent<OpenUrl>();
                openUrl.nameGame = ad.NameGame;
                openUrl.packageName = ad.PackageName;
                icon.GetComponent<Button>().onClick.AddListener(openUrl.Open);
            }
        }

        public void Activate_PromoCanvas(bool stat)
        {
            promoCanvas.SetActive(stat);
        }
    }
}
