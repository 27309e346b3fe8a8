/*
 * Gives a shield hit points that absorb damage and ends it in one of two ways. TakeHit subtracts
 * damage and plays a random impact clip until hp reaches zero. BreakShield then turns the shield
 * into a free physics body, detaches it from its parent and slices it into pieces that fade out
 * and stop colliding. BurnShield is the other ending: it spawns two prefab halves, each with a
 * fire effect, and hides the shield. Both endings set is_broken first, so later hits and a second
 * break do nothing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public partial class Shield_Controller_Viking : MonoBehaviour
{

    public float hp;
    /// <summary>
    /// Set by either ending; it is checked at the top of TakeHit, BreakShield and BurnShield so the
    /// shield can end only once.
    /// </summary>
    bool is_broken  = false;
    [Header("Shield_Broken")]
    //на 2 куска
    public GameObject part_1;
    public GameObject part_2;    

    public AudioClip[] impact_sounds;
    public AudioClip break_sound;
  

    List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
    public Vector3 sizeShield;

    void Awake()
    {
        sizeShield = transform.localScale;
    }

    void Start()
    {
        transform.localScale = sizeShield;
    }
    public void TakeHit(int damage_type, float damage)
    {
        if (is_broken)
            return;
        // hp can go negative; any hit that leaves it at or below zero breaks the shield, e.g. hp 5
        // and damage 7 gives -2 and breaks.
        hp -= damage;
        if (hp <= 0)
        {
           BreakShield();
        }
        else
        {
            if (GlobalVariables.sound)
                AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
        }
    }

    void BreakShield()
    {
        if (is_broken)
            return;      
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(break_sound, Vector3.zero);
        is_broken = true;
        //убираем статик  физику
         gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
         gameObject.GetComponent<Rigidbody2D>().simulated = true;

        //убираем все коллайдеры и ставим один нужный для дочернего объекта chopped left
         Destroy(gameObject.GetComponent<PolygonCollider2D>());
         // The freshly added collider is generated from the current sprite shape and replaces the
         // one destroyed above.
         gameObject.AddComponent<PolygonCollider2D>();

        //Убираем от родителя    
         gameObject.transform.parent = null;

        //волшебным образом нарезаем щит на кусочки и убираем физику
        SpriteSlicer2D.ExplodeSprite(gameObject, Random.Range(2, 6), 20, true, ref m_SlicedSpriteInfo);
        for (int s = 0; s < m_SlicedSpriteInfo.Count; s++)
        {
            // Make each child sliced pieces an independent object
            for (int c = 0; c < m_SlicedSpriteInfo[s].ChildObjects.Count; c++)
            {
                // Add Component to destroy and fade the child pieces that have been sliced with a delay
                m_SlicedSpriteInfo[s].ChildObjects[c].AddComponent<FadeAndDestroy>();
                //Отключаем коллайдеры 
                m_SlicedSpriteInfo[s].ChildObjects[c].layer = LayerMask.NameToLayer("No_collide");					  
            }
        }
        // Empties the reused list so it keeps no references to the pieces after they are
        // destroyed.
        m_SlicedSpriteInfo.Clear();        
    }
    void BurnShield()
    {
        if (is_broken)
            return;
        if (GlobalVariables.sound)
            AudioSource.PlayClipAtPoint(break_sound, Vector3.zero);
        is_broken = true;       

        // The two halves are placed 0.5 units left and right of the shield's centre, at its
        // rotation.
        Vector2 pos_part = new Vector2(transform.position.x-0.5f, transform.position.y);
        GameObject half = Instantiate(part_1, pos_part, transform.rotation);

        // The fire is parented to the half, so it moves and disappears with it.
        Instantiate(Effects.instance.small_fire, half.transform.position, half.transform.rotation, half.transform);

        pos_part = new Vector2(transform.position.x + 0.5f, transform.position.y);
        half= Instantiate(part_2, pos_part, transform.rotation);

        Instantiate(Effects.instance.small_fire, half.transform.position, half.transform.rotation, half.transform);

        // The shield is deactivated rather than destroyed; its halves are independent objects.
        gameObject.SetActive(false);
    }







}
