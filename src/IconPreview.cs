/*
 * On Awake, creates one child UI object per sprite in icons, each with a RectTransform and an
 * Image showing that sprite.
 */
using UnityEngine;
using UnityEngine.UI;


public class IconPreview : MonoBehaviour
{
    public Sprite[] icons;
    /// <summary>
    /// After Awake, this holds only the last child created.
    /// </summary>
    GameObject icon = null;
    void Awake()
    {
        for (int x = 0; x < icons.Length; x++)
        {
            icon = new GameObject("icon" + x);
            icon.transform.SetParent(gameObject.transform);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();
            icon.GetComponent<Image>().sprite = icons[x];
        }
    }
    void Update()
    {

    }
}
