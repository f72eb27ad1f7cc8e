/*
 * Fires the animator's Worship trigger once, on the first frame; the flag blocks every later
 * firing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActorController : MonoBehaviour
{
  private Animator _animator;
  private bool _worshipStarted;

  private void Awake()
  {
    _animator = GetComponent<Animator>();
    _worshipStarted = false;
  }

  private void Update()
  {
    if(!_worshipStarted)
    {
      _animator.SetTrigger("Worship");
    }
    _worshipStarted = true;
  }
}
