/*
 * Makes Google Play Games the active Social platform as soon as this object awakes.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class GPGS_Init : MonoBehaviour {

    void Awake() {
        PlayGamesPlatform.Activate();    
    }

    // Use this for initialization
    void Start () {
	}
}
