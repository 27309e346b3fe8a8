/*
 * On start, launches three poison shells, each 2.5 above and up to 1.2 sideways, then removes
 * itself after 4 s.
 */
using UnityEngine;

    public class PoisonBullets : MonoBehaviour {
      public Rigidbody2D poison_shell;

      private Transform tr;


        // Use this for initialization
        void Start () {
          tr = transform;
          Destroy(gameObject, 4f);
          for (int i = 0, vol = 3; i < vol; i++ )
          {
                Vector2 pos;
                pos = new Vector2(tr.position.x +Random.Range (-1.2f, 1.2f), tr.position.y+2.5f);
                Rigidbody2D s_shell = Instantiate(poison_shell, pos, tr.rotation);
                // Force follows the offset: (0.6, 2.5) becomes (180, 750).
                Vector2 force = pos - (Vector2)tr.position;
                s_shell.AddForce (force * 300f);
          }
        }
    }
