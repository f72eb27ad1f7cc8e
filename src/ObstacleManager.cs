/*
 * Spawns random obstacle prefabs ahead of the player at random gaps once the game is in Play. It
 * destroys tracked obstacles that end up DespawnDistance or more from the player's x, and drops
 * from the list any that were destroyed elsewhere and now read as null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleManager : MonoBehaviour
{
  public Transform PlayerTransform;
  public GameObject[] ObstaclePrefabs;
  public float MinDistanceBetweenObstacles = 5f;
  public float MaxDistanceBetweenObstacles = 10f;
  public float SpawnDistance = 20f;
  public float DespawnDistance = 30f;
  public float SpawnYOffset = -1f;
  public Transform ObstacleContainer;
  private List<GameObject> _obstacles;
  private Vector3 _nextPosition;

  private void Awake()
  {
    if (PlayerTransform == null)
    {
      PlayerTransform = GameObject.Find("Player").transform;
    }
    _obstacles = new List<GameObject>();
    if (ObstacleContainer == null)
    {
      ObstacleContainer = transform;
    }
  }

  private void Update()
  {
    if (PlayerTransform == null || GameManager.instance.GameState != "Play")
      return;

    // A zero vector marks that no spawn point has been chosen yet.
    if (_nextPosition == new Vector3())
    {
      _nextPosition = new Vector3(PlayerTransform.position.x + SpawnDistance + Random.Range(MinDistanceBetweenObstacles, MaxDistanceBetweenObstacles), SpawnYOffset, 0);
    }

    // Distance is measured in full 3D, so y and z differences count too, and at most one obstacle
    // spawns per frame. Example: with the player at x 0 and y -1, SpawnDistance 20 and a first gap
    // of 7 put the point at x 27, reached when the player gets to x 7.
    if ((_nextPosition - PlayerTransform.position).magnitude <= SpawnDistance)
    {
      int obstacleID = UnityEngine.Random.Range(0, ObstaclePrefabs.Length);
      GameObject obstacle = Instantiate(ObstaclePrefabs[obstacleID], _nextPosition, Quaternion.identity);
      if (obstacle != null)
      {
        int changeSide = Random.Range(-1, 1);
        changeSide = changeSide < 0 ? -1 : 1;
        obstacle.transform.localScale = new Vector3(changeSide * obstacle.transform.localScale.x, obstacle.transform.localScale.y, obstacle.transform.localScale.z);
        obstacle.transform.SetParent(ObstacleContainer);
        _obstacles.Add(obstacle);
      }
      _nextPosition += new Vector3(Random.Range(MinDistanceBetweenObstacles, MaxDistanceBetweenObstacles), 0, 0);
    }

    for (int i = 0; i < _obstacles.Count; i++)
    {
      GameObject currentObstacle = _obstacles[i];
      if (currentObstacle == null)
      {
        _obstacles.RemoveAt(i);
        i--;
        continue;
      }
      if (Mathf.Abs(currentObstacle.transform.position.x - PlayerTransform.position.x) >= DespawnDistance)
      {
        _obstacles.RemoveAt(i);
        i--;
        Destroy(currentObstacle);
      }
    }
  }
}
