/*
 * Moves the player with acceleration and drag, jumps from the ground, and runs timed attacks that
 * enable the AttackCheck hitbox. Death stores the reached x as a highscore, tells GameManager to
 * end the game, stops all input and removes the player after DeathTime. Other scripts read IsDead
 * to stop following or generating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
  public Transform GroundCheck;
  public LayerMask GroundLayer;
  public Transform AttackCheck;
  public LayerMask AttackLayer;
  public AudioClip JumpSfx;
  public AudioClip AttackSfx;
  public AudioClip WalkSfx;
  public float MaxHorizontalVelocity = 10f;
  public float RunningAcceleration = 5f;
  public float SlowDownFactor = 5f;
  public float JumpVelocity = 10f;
  public float AttackTime = 0.5f;
  public float MaxXWhenNotInPlay = 10f;
  public float DeathTime = 2f;
  private Rigidbody2D _rigidbody;
  private Animator _animator;
  private bool _isTouchingGround;
  private bool _isAttacking;
  private bool _dead;
  private AudioSource _audio;
  public float walkSfxTime = 0.1f;
  private float walkSfxCooldown;

  private void Awake()
  {
    _rigidbody = GetComponent<Rigidbody2D>();
    _animator = GetComponent<Animator>();
    _audio = GetComponent<AudioSource>();
    // The hitbox starts off and is on only during the first half of an attack.
    AttackCheck.gameObject.SetActive(false);
    walkSfxCooldown = walkSfxTime;
    _dead = false;
  }

  private void Update ()
  {
    if(_dead)
    {
      return;
    }
    if (GameManager.instance.GameState != "Play")
    {
      // Outside Play, input still works, but x is clamped to MaxXWhenNotInPlay.
      if(transform.position.x > MaxXWhenNotInPlay)
      {
        transform.position = new Vector3(MaxXWhenNotInPlay, transform.position.y, transform.position.z);
      }
    }

    float horizontalMovementDirection = Input.GetAxisRaw("Horizontal");
    float verticalMovementDirection = Input.GetAxisRaw("Vertical");
    float velocity = _rigidbody.velocity.x;
    RaycastHit2D hit = Physics2D.Linecast(transform.position, GroundCheck.position, GroundLayer);
    _isTouchingGround = hit.transform != null;

    if (Mathf.Abs(horizontalMovementDirection) > float.Epsilon)
    {
        velocity += horizontalMovementDirection * RunningAcceleration * Time.deltaTime;
        // Example: RunningAcceleration 5, a 0.02 s frame and a velocity of 9.95 give 10.05, which
        // is clamped to 10 in the pressed direction.
        if (Mathf.Abs(velocity) >= MaxHorizontalVelocity)
        {
          velocity = horizontalMovementDirection * MaxHorizontalVelocity;
        }
      _animator.SetBool("Running", true);
      transform.localScale = new Vector3(System.Math.Sign(horizontalMovementDirection),1,1);
      // The step-sound timer runs only while a direction is held, and the sound plays only on the
      // ground.
      walkSfxCooldown -= Time.deltaTime;

      if(walkSfxCooldown < 0)
      {
        if(_isTouchingGround)
        {
          _audio.PlayOneShot(WalkSfx);
        }
        walkSfxCooldown = walkSfxTime;
      }
    }
    else
    {
      int vSign = System.Math.Sign(velocity);
      velocity += -vSign * SlowDownFactor * Time.deltaTime;
      // Stops at zero rather than reversing: 0.05 minus 5 times 0.02 is -0.05, and that sign flip
      // sets the velocity to 0.
      if (System.Math.Sign(velocity) != vSign)
      {
        velocity = 0;
      }
      _animator.SetBool("Running", false);
    }
    _rigidbody.velocity = new Vector2(velocity, _rigidbody.velocity.y);

    // Holding up while grounded reapplies JumpVelocity on each such frame.
    if (verticalMovementDirection > float.Epsilon && _isTouchingGround)
    {
      _audio.PlayOneShot(JumpSfx);
      _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, JumpVelocity);
    }

    if (Input.GetKeyDown("z") && !_isAttacking)
    {
      // Attacks need near-zero vertical speed, which keeps them to the ground or the peak of a
      // jump.
      if (Mathf.Abs(_rigidbody.velocity.y) < 1)
      {
        StartCoroutine(Attacking());
      }
    }
  }
  private IEnumerator Attacking()
  {
    _audio.PlayOneShot(AttackSfx);
    _isAttacking = true;
    _animator.SetTrigger("Attack");
    AttackCheck.gameObject.SetActive(true);
    // With AttackTime 0.5, the hitbox is live for 0.25 s, and another attack must wait 0.25 s
    // more.
    yield return new WaitForSeconds(AttackTime/2);
    AttackCheck.gameObject.SetActive(false);
    yield return new WaitForSeconds(AttackTime/2);
    _isAttacking = false;
  }

  public void KillPlayer()
  {
    ScoreManager.instance.StoreHighscore((int)transform.position.x);
    GameManager.instance.TheEnd();
    StartCoroutine(DeathDelay());
  }
  private IEnumerator DeathDelay()
  {
    _animator.SetTrigger("Dead");
    _dead = true;
    yield return new WaitForSeconds(DeathTime);
    Destroy(gameObject);
  }

  public bool IsDead()
  {
    return _dead;
  }
}
