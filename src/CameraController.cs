/*
 * Positions the camera by game state. In the menu it sits at MenuPosition, and after start it pans
 * right toward ReadyPosition. During play it follows the player with a vertical shake and never
 * goes further left than LeftLimit past the left border. GameManager polls CameraReady to leave
 * the pan, and the player's death freezes the follow.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
  public Transform ChaseTarget;
  public float CameraSpeed = 3f;
  public Vector3 Offset;
  public float LeftLimit = 5f;
  public Vector3 ReadyPosition;
  public Vector3 MenuPosition;
  public float CameraShake = 0.05f;
  public Transform LeftBorderTransform;

  private void Start()
  {
    if (ChaseTarget == null)
    {
      ChaseTarget = GameObject.Find("Player").transform;
    }

    if(LeftBorderTransform == null)
    {
      LeftBorderTransform = GameObject.Find("Wheel").transform;
    }

    transform.position = MenuPosition;
  }

  public bool GoToReadyPosition(float dt)
  {
    transform.position += new Vector3(dt * CameraSpeed, 0,0);
    if( Mathf.Abs(transform.position.x - ReadyPosition.x) < 0.5f)
    {
      return true;
    }
    return false;
  }

  private void Update()
  {
    if(GameManager.instance.GameState == "WaitingForReadyCamera")
    {
      GoToReadyPosition(Time.deltaTime);
      return;
    }
    if(GameManager.instance.GameState == "Menu")
    {
      transform.position = MenuPosition;
      return;
    }
    if (ChaseTarget == null || ChaseTarget.GetComponent<PlayerController>().IsDead())
    {
      return;
    }

    // Shake grows as the player nears the border: with LeftLimit 5 and CameraShake 0.05, a player
    // 10 units from the border gives a factor of 0.5 and an offset within ±0.025.
    float shakeAmount = (Random.Range(-CameraShake, CameraShake)) * (LeftLimit /Mathf.Abs(ChaseTarget.position.x - LeftBorderTransform.position.x));

    if(GameManager.instance.GameState != "Play")
    {
      shakeAmount = 0;
    }

    Vector3 camShake = new Vector3(0,shakeAmount,0);
    Vector3 localOffset = Offset + camShake;
    Vector3 newPosition = ChaseTarget.position + localOffset;
    // Outside Play the camera's x is pinned to the border plus LeftLimit, so before the game
    // starts it doesn't track the player's x.
    if(newPosition.x - LeftLimit < LeftBorderTransform.position.x || GameManager.instance.GameState != "Play")
    {
      newPosition = new Vector3(LeftBorderTransform.position.x + LeftLimit, newPosition.y, newPosition.z);
    }
    transform.position = newPosition;
  }
  public void SetCameraY(float y)
  {
    transform.position = new Vector3(transform.position.x, y, transform.position.z);
  }

  public bool CameraReady()
  {
    return transform.position.x >= ReadyPosition.x;
  }
}
