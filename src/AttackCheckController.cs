/*
 * Calls Damage on the ObstacleController of any collider that enters this trigger; colliders
 * without one are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackCheckController : MonoBehaviour
{
  private void OnTriggerEnter2D(Collider2D other)
  {
    ObstacleController obstacle = other.gameObject.GetComponent<ObstacleController>();
    if (obstacle == null)
    {
      return;
    }
    obstacle.Damage();
  }
}
