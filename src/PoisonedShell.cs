/*
 * A shell that, on touching an Enemy, spawns a poison explosion, poisons that enemy's
 * E_criticalPoint and destroys itself; any other tag is ignored.
 */
using UnityEngine;

public class PoisonedShell : MonoBehaviour {

  public GameObject poison_explosion;

  // Use this for initialization
  void Start () {

  }

  void OnTriggerEnter2D(Collider2D other)
  {
    if (other.tag == "Enemy")
    {
      CollideWithEnemy(other);
    }
    else
    if (other.tag == "Player")
    {
      return;
    }
  }

  void CollideWithEnemy(Collider2D other)
  {
    Instantiate(poison_explosion, transform.position, transform.rotation);
    other.GetComponent<E_criticalPoint>().PoisonEnemy();
    Destroy(gameObject);
  }


}
