/*
 * One promo icon: holds its game's title and package name; a tap opens the game's store page.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    public string nameGame;
    public string packageName;

    public void Open()
    {
        Application.OpenURL("market://details?id=" + packageName);
    }
}
