/*
 * A shield that grows in when activated, blocks only arrows shot by the opposing player for
 * life_time seconds, then shrinks away. Each blocked arrow is destroyed with a particle effect, an
 * optional sound and a short opaque white flash of the sprite.
 */
using DG.Tweening;
using UnityEngine;

public class Bow_Shield_K : MonoBehaviour
{
    public float life_time;
    public bool is_active;

    public ParticleSystem collition_effect;
    public AudioClip[] impact_sounds;

    private SpriteRenderer spr;
    private Tween deactivation;

    public string PlayerName;

    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    public void Activate()
    {
        GetComponent<PolygonCollider2D>().enabled = true;
        transform.DOScale(1, .3f).SetEase(Ease.OutBack);
        is_active = true;

        // Deactivate is scheduled life_time seconds after the last call; a second activation
        // cancels the first timer.
        if (deactivation != null) deactivation.Kill();
        deactivation = DOVirtual.DelayedCall(life_time, () =>
        {
            Deactivate();
        });
    }

    public void Deactivate()
    {
        GetComponent<PolygonCollider2D>().enabled = false;
        is_active = false;
        transform.DOScale(0, .3f).SetEase(Ease.InBack);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // PlayerName is the owner of this shield; an arrow is blocked only when its shooter is the
        // other player.
        if (other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName() == "Two" && PlayerName == "One")//стрела кому летит в игрока
        {
            CollideWithArrow(other);
        }
        else if (other.transform.parent.GetComponent<Arrrow_Controller_K>().PlayerName() == "One" && PlayerName == "Two")
        {
            CollideWithArrow(other);
        }
    }

    private void CollideWithArrow(Collider2D other) //столкновение со стрелой
    {
        Instantiate(collition_effect, other.transform.position, other.transform.rotation);
        spr.color = new Color32(255, 255, 255, 255); //щит становится непрозрачным белым
        Destroy(other.transform.parent.gameObject); //удаляется объект, стрела. направленная в конкретного игрока
        // Invoke takes the method name as a string, so renaming Test would silently stop the color
        // reset.
        Invoke("Test", 0.2f);//возврат прозрачности через 0.2 секунды
        if(GlobalVariables.sound)
        {
            AudioSource.PlayClipAtPoint(impact_sounds[Random.Range(0, impact_sounds.Length)], Vector3.zero);
        }
    }

    private void Test()
    {
        spr.color = new Color32(255, 255, 255, 168);//возврат полупрозрачного цвета RGBA(255,255,255,168)
    }
}
