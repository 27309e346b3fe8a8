/*
 * Keeps three loaded prefabs and the found canvas in static fields, and every public call ends in
 * the shared Spawn. Initialize and GetCanvas must both have run before any text is made, because
 * Spawn instantiates the loaded prefab and parents it to the stored canvas. A canvas from an
 * unloaded scene is destroyed, so GetCanvas has to be called again once a new scene brings its
 * own.
 */
using UnityEngine;

/*
 * Makes the floating texts (FloatingText prefabs from Resources) under the scene's "Canvas":
 * "+1" and headshot texts at a place in the world, money texts at the canvas' money counter, "WINNER!".
 */
public static class FloatingTextController
{
    private static FloatingText popupText;
    private static FloatingText headshotText;
    private static FloatingText moneyText;
    private static GameObject canvas;

    public static void Initialize()
    {
        popupText = Resources.Load<FloatingText>("Prefabs/FloatingText/PopupText");
        headshotText = Resources.Load<FloatingText>("Prefabs/FloatingText/HeadshotText");
        moneyText = Resources.Load<FloatingText>("Prefabs/FloatingText/MoneyText");
    }

    public static void GetCanvas()
    {
        canvas = GameObject.Find("Canvas");
    }

    public static void CreateFloatingText(string text, Vector2 pos)
    {
        Spawn(popupText, text, pos);
    }

    public static void CreateFloatingHeadshot(string text, Vector2 pos)
    {
        Spawn(headshotText, text, pos);
    }

    public static void FloatingMoneyText(string text)
    {
        // The spawn point is the position of the canvas transform itself, with no offset.
        Spawn(moneyText, text, canvas.transform.position);
    }

    public static void FloatingText(string text, Transform pos)
    {
        Spawn(popupText, text, pos.position);
    }

    private static void Spawn(FloatingText prefab, string text, Vector2 pos)
    {
        FloatingText instance = Object.Instantiate(prefab);
        // With worldPositionStays false the prefab keeps its own local scale and rotation under
        // the canvas, and the next line then sets only its world position.
        instance.transform.SetParent(canvas.transform, false);
        instance.transform.position = pos;
        instance.SetText(text);
    }
}
