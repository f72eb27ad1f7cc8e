using UnityEngine;
using UnityEngine.UI;

public class AttackCheckController : MonoBehaviour
{
  /// <summary>
  /// Anything entering the attack hitbox without an ObstacleController is ignored.
  /// </summary>
  private void OnTriggerEnter2D(Collider2D other)
  {
    GameObject other_gameobject = other.gameObject;
    ObstacleController obstacle = other_gameobject.GetComponent<ObstacleController>();
    if (obstacle == null)
    {
      return;
    }
    obstacle.Damage();
  }
}
