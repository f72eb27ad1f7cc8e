/*
 * Shows the menu panel and images only in the Menu state and updates the score and highscore texts
 * every frame. It offers button handlers that start the game, quit, or reload the scene, and
 * GameManager shows the restart panel when the game ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
  public Transform PlayerTransform;
  public Text ScoreText;
  public Text HighscoreText;
  public GameObject TheWheeImage;
  public GameObject MadeByImage;
  public GameObject MenuPanel;
  public GameObject RestartPanel;

  private void Awake()
  {
    if (PlayerTransform == null)
    {
      PlayerTransform = GameObject.Find("Player").transform;
    }
    RestartPanel.SetActive(false);
  }

	private void Update()
  {
    MenuPanel.SetActive(GameManager.instance.GameState == "Menu");
    TheWheeImage.SetActive(GameManager.instance.GameState == "Menu");
    MadeByImage.SetActive(GameManager.instance.GameState == "Menu");
    // After the player is destroyed, the texts keep their last values.
    if (PlayerTransform == null)
      return;
    int score = (int)PlayerTransform.position.x;
    // Score is the player's truncated x during Play and 0 otherwise.
    if(GameManager.instance.GameState != "Play")
    {
      score = 0;
    }
    ScoreText.text = string.Format("Score: {0}", score);
    int highscore = PlayerPrefs.GetInt("highscore", 0);
    // Shows the live score as the highscore while it beats the stored one.
    if(score > highscore)
    {
      highscore = score;
    }
    HighscoreText.text = string.Format("HighScore: {0}", highscore);
  }

  public void StartGame()
  {
    GameManager.instance.StartGame();
  }

  public void Quit()
  {
    Application.Quit();
  }
  public void Restart()
  {
    UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
  }
  public void SetRestartPanelActive()
  {
    RestartPanel.SetActive(true);
  }
}
