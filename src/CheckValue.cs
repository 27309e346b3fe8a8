/*
 * Downloads a remote JSON file with button-logging flags at most once a day, caches it in
 * persistentDataPath, and otherwise reads the cached copy. Awake works out the time left until the
 * next download from a PlayerPrefs timestamp, then starts the fetch on the first instance only.
 * Either way, the JSON ends in Processjson, which copies its flags into static fields read through
 * the getters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class CheckValue : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; a duplicate is destroyed at once and starts no fetch.
    /// </summary>
    public static CheckValue instance;

    [Serializable]
    public class fields
    {
        public bool SendLogPressButton1;
        public bool SendLogPressButton2;
        public bool SendLogPressButton3;
        public bool SendLogPressButton4;
    }

    [Serializable]
    public class RootObject
    {
        public List<fields> fields;
    }
    public RootObject myPlayerStatsList = new RootObject();
    public string UrlJson;
    static bool pressButton1;
    static bool pressButton2;
    static bool pressButton3;
    static bool pressButton4;
    /// <summary>
    /// targetTime is the next allowed download time, stored in PlayerPrefs as DateTime.ToBinary
    /// text; timeLeft is that time minus now.
    /// </summary>
    DateTime targetTime;
    TimeSpan timeLeft;
    long temp;

    public static bool _is_pressButton1
    {
        get
        {
            return pressButton1;
        }
    }
    public static bool _is_pressButton2
    { 
        get
        {
            return pressButton2;
        }

    }
    public static bool _is_pressButton4
    {
        get
        {
            return pressButton4;
        }
    }

    void Awake()
    {
        // With no stored timestamp, timeLeft is zero, so the first run always downloads.
        if (!PlayerPrefs.HasKey("DateCheckValue"))
            timeLeft = TimeSpan.Zero;
        else
        {
            temp = Convert.ToInt64(PlayerPrefs.GetString("DateCheckValue"));
            timeLeft = DateTime.FromBinary(temp) - DateTime.Now;
        }
        if (!instance)
        {
            instance = this;
            StartCoroutine(ConnectToDataBase());
        }
        else
            DestroyImmediate(gameObject);
    }

    IEnumerator ReadJson()
    {
        string url = "file://" + Application.persistentDataPath + "/CheckValue.json";
        WWW www = new WWW(url);
        yield return www;
        // A missing or unreadable cache leaves the flags unchanged, because errors and exceptions
        // are ignored.
        if (www.error == null)
        {
            try
            {
                byte[] data = www.bytes;
                Processjson(Encoding.Default.GetString(data));
            }
            catch { }
        }
    }
    // Обращение к json файлу с сервера
    public IEnumerator ConnectToDataBase(bool permit = false)
    {
        // timeLeft is computed only once, in Awake, so a retry after a failure still passes this
        // check.
        if (timeLeft <= TimeSpan.Zero || permit)
        {
            WWW www = new WWW(UrlJson);
            yield return www;
            if (www.error == null)
            {
                //Write this file in device memory
                string filepath = Application.persistentDataPath + "/CheckValue.json";
                if (!Directory.Exists(Path.GetDirectoryName(filepath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filepath));
                }
                try
                {
                    File.WriteAllBytes(filepath, www.bytes);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("Failed To Save Data to: " + filepath.Replace("/", "\\"));
                    Debug.LogWarning("Error: " + ex.Message);
                }
                StartCoroutine(ReadJson());
            }
            else
            {
                Debug.Log("ERROR: value" + www.error);
                // On failure it retries every 60 s; yield break skips the timestamp update, so the
                // next launch also tries again.
                yield return new WaitForSeconds(60);
                StartCoroutine(ConnectToDataBase());
                yield break;
            }
            // The next download is allowed one day after a successful fetch, e.g. a fetch at 10:00
            // allows the next one at 10:00 the following day.
            targetTime = DateTime.Now;
            targetTime = targetTime.AddDays(1);
            PlayerPrefs.SetString("DateCheckValue", targetTime.ToBinary().ToString());
        }
        else
            StartCoroutine(ReadJson());
    }

    public void Processjson(string json)
    {
        Debug.Log(json);
        JsonUtility.FromJsonOverwrite(json, myPlayerStatsList);
        // Each entry overwrites the flags, so with several entries the last one wins; an empty
        // list leaves them as they were.
        foreach (fields fields in myPlayerStatsList.fields)
        {
            pressButton1 = fields.SendLogPressButton1;
            pressButton2 = fields.SendLogPressButton2;
            pressButton3 = fields.SendLogPressButton3;
            pressButton4 = fields.SendLogPressButton4;
        }
    }
}
