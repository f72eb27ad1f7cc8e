/*
 * Base obstacle that loses one health per Damage call and, at zero, runs Kill. Kill happens once:
 * it changes the layer, plays the death sound, the explosion and the Dead animation, then removes
 * the object after DeathTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleController : MonoBehaviour
{

  public int Health = 3;
  public GameObject explostionParticle;
  public float explostionTime = 1f;
  public float DeathTime = 2f;
  public bool killed = false;
  public AudioClip hit;
  public AudioClip die;

  private int _health;
  protected AudioSource _audio;
  protected Animator _animator;

  private void Awake()
  {
    _health = Health;
    _animator = GetComponent<Animator>();
    _audio = GetComponent<AudioSource>();
  }

  public IEnumerator Kill()
  {
    if(!killed)
    {
      killed = true;
      gameObject.layer = 12;
      // The sound plays on the wheel's AudioSource, so it isn't cut off when this object is
      // destroyed.
      GameObject.Find("Wheel").GetComponent<AudioSource>().PlayOneShot(die);
      PlayDestroyAnimation();
      yield return new WaitForSeconds(DeathTime);
      Destroy(this.gameObject);
    }
    yield return null;
  }

  private void PlayDestroyAnimation()
  {
    if (explostionParticle != null)
    {
      GameObject explosion = Instantiate(explostionParticle, transform.position, Quaternion.identity);
      Destroy(explosion, explostionTime);
    }
    if(_animator != null)
    {
      _animator.SetBool("Dead",true);
    }
  }

  public virtual void Damage()
  {
    if (_animator != null)
    {
      _animator.SetTrigger("Damage");
    }
    _health--;
    // With Health 3, the first two hits play the hit sound and the third starts Kill instead.
    if(_health == 0)
    {
      StartCoroutine(Kill());
      return;
    }
    _audio.PlayOneShot(hit);
  }
}
