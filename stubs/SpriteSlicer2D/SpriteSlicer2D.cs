// Stand-in for the SpriteSlicer2D asset (sprite cutting): splits a sprite's object into pieces that fly apart, and its FadeAndDestroy helper.
using System.Collections.Generic;
using UnityEngine;

public static class SpriteSlicer2D
{
    // Replaces `original` with `pieces` new objects (same sprite, placed where it was), each with a Rigidbody2D
    // pushed outward by `force`, and adds one SpriteSlicer2DSliceInfo listing them to `sliceInfo`.
    // The original is destroyed, or else deactivated. `layer` >= 0 gives the pieces that layer, -1 keeps the original's.
    public static void ExplodeSprite(GameObject original, int pieces, float force, bool destroyOriginal,
        ref List<SpriteSlicer2DSliceInfo> sliceInfo, int layer = -1)
    {
        if (!original) return;
        if (sliceInfo == null) sliceInfo = new List<SpriteSlicer2DSliceInfo>();
        Transform source = original.transform;
        SpriteRenderer sourceRenderer = original.GetComponent<SpriteRenderer>();
        Rigidbody2D sourceBody = original.GetComponent<Rigidbody2D>();
        var info = new SpriteSlicer2DSliceInfo { SlicedObject = original, SliceEnterWorldPosition = source.position, SliceExitWorldPosition = source.position };

        for (int i = 0; i < pieces; i++)
        {
            var piece = new GameObject(original.name + "_piece" + i);
            piece.layer = layer >= 0 ? layer : original.layer;
            piece.transform.parent = source.parent;
            piece.transform.position = source.position;
            piece.transform.rotation = source.rotation;
            piece.transform.localScale = source.localScale;

            SpriteRenderer renderer = piece.AddComponent<SpriteRenderer>();
            if (sourceRenderer)
            {
                renderer.sprite = sourceRenderer.sprite;
                renderer.color = sourceRenderer.color;
                renderer.sortingOrder = sourceRenderer.sortingOrder;
            }

            // Pieces leave evenly spread around a circle, on top of the original's own motion.
            float angle = 2f * Mathf.PI * i / pieces;
            Rigidbody2D body = piece.AddComponent<Rigidbody2D>();
            if (sourceBody) body.velocity = sourceBody.velocity;
            body.AddForce(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * force);

            info.ChildObjects.Add(piece);
        }
        sliceInfo.Add(info);

        if (destroyOriginal) Object.Destroy(original);
        else original.SetActive(false);
    }
}

// The slicer's fading helper: fades its object's sprite out and destroys the object after `fadeTime` seconds.
public class FadeAndDestroy : MonoBehaviour
{
    public float fadeTime = 1f;
    float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (renderer)
        {
            Color c = renderer.color;
            c.a = Mathf.Clamp01(1f - elapsed / fadeTime);
            renderer.color = c;
        }
        if (elapsed >= fadeTime) Destroy(gameObject);
    }
}
