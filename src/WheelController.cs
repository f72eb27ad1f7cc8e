/*
 * Spins the wheel only during Play, and with the default values it spins faster as it moves right.
 * Outside Play it zeroes the wheel's linear velocity. Players touching it by trigger or collision
 * are killed, and colliding obstacles are killed, or destroyed if they have no ObstacleController.
 */
using UnityEngine;

public class WheelController : MonoBehaviour
{
  public float RotationalSpeed = -90f;
  public float SpeedIncreasePerX = -0.01f;
  public AudioClip DieSfx;

  private Rigidbody2D _rigidbody;
  private AudioSource _audio;

  private void Start()
  {
    _rigidbody = GetComponent<Rigidbody2D>();
    _audio = GetComponent<AudioSource>();
  }

  private void Update()
  {
    if(GameManager.instance.GameState != "Play")
    {
      _rigidbody.velocity = new Vector2();
      return;
    }
    // Angular velocity is in degrees per second: at x 100 the defaults give -90 + 100 × -0.01 =
    // -91.
    _rigidbody.angularVelocity = RotationalSpeed + transform.position.x * SpeedIncreasePerX;
  }

  public void OnTriggerEnter2D(Collider2D collision)
  {
    if(GameManager.instance.GameState != "Play")
    {
      return;
    }

    GameObject collider = collision.gameObject;

    if(collider.tag == "Player")
    {
      PlayerController player = collider.GetComponent<PlayerController>();
      player.KillPlayer();
      // Only the trigger path plays DieSfx.
      _audio.PlayOneShot(DieSfx);
    }

  }
  public void OnCollisionEnter2D(Collision2D collision)
  {
    if (GameManager.instance.GameState != "Play")
    {
      return;
    }
    
    GameObject collider = collision.gameObject;

    if (collider.tag == "Player")
    {
      PlayerController player = collider.GetComponent<PlayerController>();
      player.KillPlayer();
    }

    if (collision.gameObject.tag == "Obstacle")
    {
      ObstacleController obstacle = collision.gameObject.GetComponent<ObstacleController>();
      if(obstacle == null)
      {
        Destroy(collision.gameObject);
        return;
      }
      // The Kill coroutine runs on the wheel, not on the obstacle.
      StartCoroutine(obstacle.Kill());
    }
  }
}
