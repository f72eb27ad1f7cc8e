/*
 * Keeps one reachable instance and stores a score in PlayerPrefs under highscore only if it beats
 * the stored one, which defaults to 0.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{

  public static ScoreManager instance;

  private void Awake()
  {
    if (instance != this)
    {
      Destroy(instance);
    }

    if (instance == null)
    {
      instance = this;
    }
  }

  private void Update()
  {
    
  }

	public void StoreHighscore(int newscore)
  {
    int oldScore = PlayerPrefs.GetInt("highscore", 0);
    if(newscore > oldScore)
    {
      PlayerPrefs.SetInt("highscore", newscore);
    }
  }
}
