/*
 * Handles a fireball and its child hitbox. The child destroys an Arrow-tagged collider's parent
 * and the whole fireball, spawning the controller's explosion. The controller explodes once on
 * touching a Player, with isStack guarding against repeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fireball_child : MonoBehaviour
{
  public FireballController fireball_controller;

    void OnTriggerEnter2D(Collider2D other)
    {
      if (other.tag == "Arrow")
      {
        CollideWithArrow(other);
      }
      else
      return;
    }

    void CollideWithArrow(Collider2D other)
    {
      // The parent of the arrow's collider is what gets destroyed, so that collider needs a
      // parent.
      Destroy(other.transform.parent.gameObject);
      Instantiate(fireball_controller.explosion, transform.position, transform.rotation);
      Destroy(fireball_controller.gameObject);
    }
}
public class FireballController : MonoBehaviour {

  bool isStack;

  public float damage;

  public GameObject explosion;
    // Use this for initialization
    void Start () {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
      if (isStack)
      return;

      if (other.tag == "Player")
      {
        CollideWithPlayer(other);
      }
      else
      return;
    }

    void CollideWithPlayer(Collider2D other)
    {
        isStack = true;
        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
    }

}
