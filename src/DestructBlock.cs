/*
 * A breakable block with hit points: Destructible subtracts each hit and, once hp_block reaches
 * zero or below, releases its first child and explodes the block's sprite into fragments.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestructBlock : MonoBehaviour
{
    public float hp_block;

    private List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();

    void Start()
    {

    }

    void Update()
    {

    }

    public void Destructible(float damage)
    {
        hp_block -= damage;
        if (hp_block <= 0)
        {
            // The first child is detached and, if it has a Rigidbody2D, switched to simulated, so
            // it remains as a separate physics object after the block breaks.
            if ((gameObject.transform)&&(gameObject.transform.childCount > 0)&&( gameObject.transform.GetChild(0).gameObject))
            {
                if (gameObject.transform.GetChild(0).gameObject.GetComponent<Rigidbody2D>())
                {
                    gameObject.transform.GetChild(0).gameObject.GetComponent<Rigidbody2D>().simulated=true;
                }
                gameObject.transform.GetChild(0).parent = null;
            }
            // The block's own body becomes dynamic before it is sliced.
            gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            SpriteSlicer2D.ExplodeSprite(gameObject, Random.Range(2, 6), Random.Range(40, 100), true, ref m_SlicedSpriteInfo, -1);
            for (int i = 0; i < m_SlicedSpriteInfo.Count; i++)
            {
                for (int j = 0; j < m_SlicedSpriteInfo[i].ChildObjects.Count; j++)
                {
                    m_SlicedSpriteInfo[i].ChildObjects[j].AddComponent<FadeAndDestroy>();
                    m_SlicedSpriteInfo[i].ChildObjects[j].layer = LayerMask.NameToLayer("No_collide");
                }
            }

            // Cleared so the list starts empty for the next call.
            m_SlicedSpriteInfo.Clear();
        }
    }
}
