/*
 * Extension methods that test whether a RectTransform shows on screen through a given camera. Each
 * of its four world-space corners is projected to screen pixels and counted if it falls inside the
 * screen rectangle. "Fully visible" needs all four corners inside, and "visible" needs at least
 * one. Every count is also logged with the nameGame of an OpenUrl component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RendererExtensions
{
    private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        // Screen rectangle in pixels with its origin at the bottom-left, matching what
        // WorldToScreenPoint returns.
        Rect screenBound = new Rect(0f, 0f, Screen.width, Screen.height);
        //getting canvas corners in world space
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space
            // Rect.Contains with a Vector3 tests only x and y, so the corner's depth from the
            // camera does not matter.
            if (screenBound.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
            {
                visibleCorners++;
            }
        }
        Debug.Log(visibleCorners + "  " + rectTransform.GetComponent<OpenUrl>().nameGame);
        return visibleCorners;
    }

    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
            return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
    }

    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
    {
        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }
}
