/*
 * Shatters any object carrying DestructBlock as soon as this object collides with it, whatever the
 * block's hit points.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyBlock : MonoBehaviour
{
    private List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.GetComponent<DestructBlock>() != null)
        {
            SpriteSlicer2D.ExplodeSprite(other.gameObject, Random.Range(2, 6), Random.Range(40, 100), true, ref m_SlicedSpriteInfo, -1);
            for (int i = 0; i < m_SlicedSpriteInfo.Count; i++)
            {
                for (int j = 0; j < m_SlicedSpriteInfo[i].ChildObjects.Count; j++)
                {
                    // Each fragment read back from the slice list gets a FadeAndDestroy component
                    // and is moved to the No_collide layer.
                    m_SlicedSpriteInfo[i].ChildObjects[j].AddComponent<FadeAndDestroy>();
                    m_SlicedSpriteInfo[i].ChildObjects[j].layer = LayerMask.NameToLayer("No_collide");
                }
            }

            // Cleared so the reused list holds only the next explosion's pieces.
            m_SlicedSpriteInfo.Clear();
        }
    }
}
