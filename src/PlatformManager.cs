/*
 * Keeps a strip of ground around the player, one column per whole x within GenerationRange. Each
 * column is a surface tile at a jittered height over FillerRowCount filler tiles stacked one unit
 * apart beneath it. Tiles four or more units behind the wheel are destroyed, and generation stops
 * once the player is dead.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
  public GameObject[] GroundTilePrefabs;
  public GameObject[] FillerTilePrefabs;
  public Transform PlayerTransform;
  public Transform WheelTransform;
  public Transform PlatformTileContainer;
  public float MinTileY = -2;
  public float MaxTileY = -2;
  public float TileYTreshold = 0.1f;
  public int GenerationRange = 20;
  public float FillerRowCount = 3;

  private List<GameObject> _tiles;

  private void Start()
  {
    if (PlayerTransform == null)
    {
      PlayerTransform = GameObject.Find("Player").transform;
    }
    if (WheelTransform == null)
    {
      WheelTransform = GameObject.Find("Wheel").transform;
    }
    _tiles = new List<GameObject>();
  }

  private void Update()
  {
    if (PlayerTransform == null || PlayerTransform.gameObject.GetComponent<PlayerController>().IsDead())
      return;
    for(int i = -GenerationRange; i <= GenerationRange; i++)
    {
      Vector3 spawnPosition = PlayerTransform.position + new Vector3(i, 0);
      // With the default Min and Max of -2 and TileYTreshold 0.1, surface heights fall between
      // -2.1 and -1.9.
      spawnPosition.y = Random.Range(MinTileY, MaxTileY) + Random.Range(-TileYTreshold, TileYTreshold);
      // Flooring snaps columns to whole x: a player at 3.6 with i of -20 gives -16.4, floored to
      // -17.
      spawnPosition.x = Mathf.Floor(spawnPosition.x);
      // Only x is compared, so the filler tiles that share a column's x also mark it as filled.
      if (_tiles.Exists(m => System.Math.Abs(m.transform.position.x - spawnPosition.x) < 0.9))
        continue;
      int tileID = UnityEngine.Random.Range(0, GroundTilePrefabs.Length);
      GameObject tile = Instantiate(GroundTilePrefabs[tileID], spawnPosition, Quaternion.identity);
      if(tile == null)
      {
        return;
      }
      // Integer Random.Range excludes its maximum and gives -1 or 0, which maps to a mirrored or a
      // normal tile.
      int changeSide = Random.Range(-1,1);
      changeSide = changeSide < 0 ? -1 : 1;
      tile.transform.localScale = new Vector3(changeSide, 1, 1);
      if (PlatformTileContainer != null)
      {
        tile.transform.SetParent(PlatformTileContainer);
      }
      _tiles.Add(tile);
      for (int j = 0; j < FillerRowCount; j++)
      {
        GameObject fillerTile = FillerTilePrefabs[UnityEngine.Random.Range(0, FillerTilePrefabs.Length)];
        // With FillerRowCount 3, fillers go 1, 2 and 3 units below the surface tile.
        Vector3 fillerSpawnPosition = spawnPosition + new Vector3(0,-(j+1));
        int changeSide2 = Random.Range(-1,1);
        changeSide2 = changeSide2 < 0 ? -1 : 1;
        int changeSide3 = Random.Range(-1,1);
        changeSide3 = changeSide3 < 0 ? -1 : 1;
        GameObject tile2 = Instantiate(fillerTile, fillerSpawnPosition, Quaternion.identity);
        if(tile2 != null)
        {
          tile2.transform.localScale = new Vector3(changeSide2, changeSide3, 1);
          if (PlatformTileContainer != null)
          {
            tile2.transform.SetParent(PlatformTileContainer);
          }
          _tiles.Add(tile2);
        }
      }
    }

    for (int i = 0; i < _tiles.Count; i++)
    {
      GameObject tile = _tiles[i];
      if((tile.transform.position.x + 4) <= WheelTransform.position.x )
      {
        _tiles.RemoveAt(i);
        Destroy(tile);
        i--;
      }
    }

  }
}
