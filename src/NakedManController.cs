/*
 * Drives an enemy obstacle that runs toward the player's x and hops when a wall is ahead while it
 * is grounded. Each hit stuns it rather than hurting it. It spawns at a random height, and its
 * stun coroutine pauses the chase and swaps its layer for StunTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NakedManController : ObstacleController
{
  public Transform PlayerTransform;
  public Transform ObstacleCheck;
  public Transform GroundCheck;
  public LayerMask ObstacleLayerMask;
  public LayerMask GroundLayerMask;
  public LayerMask PLayerMask;
  public AudioClip stun;
  public AudioClip jump;

  public float MinSpawnY;
  public float MaxSpawnY = 10f;
  public float ChaseDistance = 1f;
  public float Velocity = 5f;
  public float JumpVelocity = 10f;
  public float StunTime = 3f;

  private Rigidbody2D _rigidbody;
  private bool _isStunned;

  private void Awake()
  {
    if (PlayerTransform == null)
    {
      PlayerTransform = GameObject.Find("Player").transform;
    }
    // With the default fields the spawn height lands anywhere between 0 and 10.
    transform.position = new Vector3(transform.position.x, Random.Range(MinSpawnY, MaxSpawnY), transform.position.z);
    _rigidbody = GetComponent<Rigidbody2D>();
    _animator = GetComponent<Animator>();
    _audio = GetComponent<AudioSource>();
  }

  private void Update()
  {
    if (PlayerTransform == null || _isStunned)
      return;

    float diff = PlayerTransform.position.x - transform.position.x;
    float velocity = 0;

    // Within 0.4 units of the player's x it stops and idles, so it doesn't keep flipping direction
    // across the player.
    if (Mathf.Abs(diff) >= 0.4)
    {
      int sign = System.Math.Sign(diff);
      transform.localScale = new Vector3(sign, 1, 1f);
      velocity = Velocity * sign;
      _animator.SetBool("Running", true);
    }
    else
    {
      _animator.SetBool("Running", false);
    }

    _rigidbody.velocity = new Vector2(velocity, _rigidbody.velocity.y);

    RaycastHit2D obstacleHit = Physics2D.Linecast(transform.position, ObstacleCheck.position, ObstacleLayerMask);
    RaycastHit2D groundHit = Physics2D.Linecast(transform.position, GroundCheck.position, GroundLayerMask);
    // Jumps only when both line casts hit, an obstacle ahead and ground below, so it can't jump
    // again in midair.
    if(obstacleHit.transform != null && groundHit.transform != null)
    {
      _audio.PlayOneShot(jump);
      _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, JumpVelocity);
    }
  }

  public void Stun()
  {
    _animator.SetBool("Running", false);
    _rigidbody.velocity = new Vector2(0, _rigidbody.velocity.y);
    StartCoroutine(StunWait());
  }

  private IEnumerator StunWait()
  {
    _isStunned = true;
    _audio.PlayOneShot(stun);
    _animator.SetTrigger("Stunned");
    gameObject.layer = 12;
    yield return new WaitForSeconds(StunTime);
    gameObject.layer = 11;
    _animator.SetTrigger("Awake");
    _isStunned = false;
  }

  /// <summary>
  /// Every hit stuns and none lowers health, so this enemy dies only through Kill, as the wheel
  /// calls it.
  /// </summary>
  public override void Damage()
  {
    Stun();
  }
}
