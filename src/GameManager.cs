/*
 * Holds the shared GameState string that the other scripts poll. StartGame moves it from Menu to
 * WaitingForReadyCamera, and it becomes Ready once the camera passes ReadyPosition. It becomes
 * Play once GameStarter is gone, and TheEnd RestartTime seconds after the player's death, when the
 * restart panel appears. During play it kills a player who falls behind the wheel's x.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
  public static GameManager instance;
  public GameObject PlayerObject;
  public GameObject Wheel;
  public CameraController Camera;
  public Transform MainCameraTransform;
  public GameObject GameStarter;
  public UIController UI;
  public string GameState;
  public float RestartTime = 2;
  private bool _gameStarting;

  private void Awake()
  {
    _gameStarting = false;
    if(instance != this)
    {
      Destroy(instance);
    }
    
    if(instance == null)
    {
     instance = this;
    }
    GameState = "Menu";
    if(Camera == null)
    {
      Camera = GameObject.Find("Main Camera").GetComponent<CameraController>();
      
    }
  }

  private void Update()
  {
    // Checked every frame, so once the camera is past ReadyPosition the state is forced to "Ready"
    // each frame, the end state aside, unless a later line overrides it.
    if(Camera.CameraReady() && GameState != "TheEnd")
    {
      GameState = "Ready";
    }
    if(Input.GetKeyDown("p"))
    {
      PlayerPrefs.DeleteAll();
    }
    // A destroyed GameStarter compares equal to null, so from then on this runs every frame and
    // overrides the Ready set above.
    if(GameStarter == null && GameState != "TheEnd")
    {
      GameState = "Play";
    }
    if(PlayerObject == null || PlayerObject.GetComponent<PlayerController>().IsDead())
    {
      Camera.SetCameraY(0.7149997f);
    }
    if (PlayerObject == null || GameState != "Play")
      return;
    if(PlayerObject.transform.position.x < Wheel.transform.position.x)
    {
      PlayerObject.GetComponent<PlayerController>().KillPlayer();
    }
  }

  public void StartGame()
  {
    GameState = "WaitingForReadyCamera";
  }

  public void TheEnd()
  {
    StartCoroutine(RestartDelay());
  }

  private IEnumerator RestartDelay()
  { 
    yield return new WaitForSeconds(RestartTime);
    GameState = "TheEnd";
    UI.SetRestartPanelActive();
  }
}
