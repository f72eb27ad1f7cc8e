/*
 * Tests drive the game the way a player would, sending typed commands through Program.Run. Each
 * command returns a status text that the tests search, and they also check object positions,
 * layers and PlayerPrefs. The constructor gives every test a fresh start: empty saved prefs in a
 * temp file, a cleared quit flag, and the opening scene in Menu. ToPlay takes that scene through
 * to the Play state, and Spawn adds obstacle prefabs by index. Parallel runs are off because the
 * tests share static state: GameManager.instance, Engine.Objects, PlayerPrefs and the console
 * streams.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test opens the start's own scene and plays it with typed commands, as the program does.
/// </summary>
public class GameTests
{
  /// <summary>
  /// Output of Program.Open, kept so the first test can inspect what the opening frame reported.
  /// </summary>
  private readonly string _opening;

  public GameTests()
  {
    // Prefs go to a temp file, and DeleteAll clears it so the high score starts at 0, as the first
    // test expects.
    PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "wheel-game-tests", "playerprefs.txt");
    PlayerPrefs.DeleteAll();
    // Earlier tests can set the quit flag, and StartPansTheCameraToReady asserts it stays false,
    // so it is reset here.
    Application.Quitting = false;
    _opening = Program.Open();
  }

  private static string Run(string command) => Program.Run(command);
  private static GameObject Find(string name) => GameObject.Find(name);
  private static Vector3 At(string name) => Find(name).transform.position;
  /// <summary>
  /// Reads the static GameManager instance, one reason the tests cannot run side by side.
  /// </summary>
  private static string State => GameManager.instance.GameState;

  /// <summary>
  /// Walks from the menu to Play: the camera pan, a move left to the starter, then three strikes on
  /// it.
  /// </summary>
  private static void ToPlay()
  {
    Run("start 120");
    Run("left 60");
    // The first two strikes only hit the starter; the third breaks it, and that event is reported
    // by the Wheel.
    Assert.Contains("GameStarter plays hit", Run("z 30") + Run("z 30"));
    Assert.Contains("Wheel plays break", Run("z 30"));
    Assert.Equal("Ready", State);
    Assert.Contains(" Play |", Run("100"));
  }

  /// <summary>
  /// Clones a prefab from ObstacleManager's list; by the clone names, index 0 is a Crate and 1 a
  /// NakedMan.
  /// </summary>
  private static GameObject Spawn(int prefab, float x, float y)
  {
    GameObject original = Find("ObstacleManager").GetComponent<ObstacleManager>().ObstaclePrefabs[prefab];
    return Object.Instantiate(original, new Vector3(x, y), Quaternion.identity);
  }

  [Fact]
  public void OpensInTheMenuWithTheSavedHighScore()
  {
    Assert.Contains("s Menu |", _opening);
    Assert.Contains("Score: 0 | HighScore: 0 | shown: menu, title, made-by", _opening);
    Assert.Contains("Worshipper triggers Worship x3", _opening);
    Assert.Equal(-9, At("Main Camera").x);
    // This is set after opening, yet the next status shows 42, so the displayed high score reads
    // PlayerPrefs on each frame.
    PlayerPrefs.SetInt("highscore", 42);
    string later = Run("10");
    Assert.Contains("HighScore: 42", later);
    Assert.DoesNotContain("Worship", later);
  }

  [Fact]
  public void StartPansTheCameraToReadyAndHidesTheMenu()
  {
    Assert.Contains("WaitingForReadyCamera | player", Run("start"));
    Assert.Contains("shown: none", Run("50"));
    Assert.Equal("WaitingForReadyCamera", State);
    Run("60");
    Assert.Equal("Ready", State);
    Assert.True(At("Main Camera").x >= -3);
    Run("quit");
    Assert.False(Application.Quitting);
  }

  [Fact]
  public void StrikingTheStarterDownStartsPlayAndTheWheelRolls()
  {
    Run("right 300");
    Assert.Equal(10, At("Player").x, 2);
    Run("left 300");
    ToPlay();
    Assert.Null(Find("GameStarter"));
    Vector3 wheel = At("Wheel");
    // Spin depends on position; a wheel at x = -10 should spin at -90 + 0.1 = -89.9.
    Assert.Equal(-90 + wheel.x * -0.01f, Find("Wheel").GetComponent<Rigidbody2D>().angularVelocity, 3);
    Run("20");
    Assert.InRange(At("Wheel").x - wheel.x, 0.8, 1);
  }

  [Fact]
  public void ArrowsRunTurnAndJumpFromTheGroundOnly()
  {
    Rigidbody2D body = Find("Player").GetComponent<Rigidbody2D>();
    Assert.Contains("Player plays step x8", Run("right 50"));
    // Speed builds over time: 5 after 50 steps of right, capped at 10 after 100 more.
    Assert.Equal(5, body.velocity.x, 2);
    Run("right 100");
    Assert.Equal(10, body.velocity.x);
    Run("left");
    Assert.Equal(-1, Find("Player").transform.localScale.x);
    Run("100");
    Assert.Equal(0, body.velocity.x);
    Assert.Contains("Player plays jump", Run("up"));
    Run("10");
    // A second up while airborne gives no jump sound, so jumping needs ground contact.
    Assert.DoesNotContain("jump", Run("up 5"));
    Assert.True(At("Player").y > 0);
  }

  [Fact]
  public void StrikesWearACrateDownAndHarmNothingElse()
  {
    Run("10");
        Assert.Contains("swing", Run("z 10"));
    // The swing has a cooldown: no further swing within the next 20 steps, even with an up in
    // between.
    Assert.DoesNotContain("swing", Run("z 20") + Run("up") + Run("z"));
    Run("60");
    Spawn(0, At("Player").x + 1.2f, -1);
    Assert.Contains("Crate(Clone) triggers Damage, Crate(Clone) plays hit", Run("z 30"));
    Run("z 30");
    string last = Run("z 30");
    Assert.Contains("Wheel plays break", last);
    Assert.DoesNotContain("Crate(Clone) plays hit", last);
    // After the third hit the crate moves to KilledLayer and an explosion appears; both are gone
    // 80 steps later.
    Assert.Equal(Program.KilledLayer, Find("Crate(Clone)").layer);
    Assert.NotNull(Find("Explosion(Clone)"));
    Run("80");
    Assert.Null(Find("Crate(Clone)"));
    Assert.Null(Find("Explosion(Clone)"));
  }

  [Fact]
  public void NakedMenFallChaseHopCratesAndAreStunned()
  {
    float player = At("Player").x;
    Spawn(0, player + 4, -1);
    GameObject man = Spawn(1, player + 12, -1);
    Assert.True(man.transform.position.y >= 0);
    string chase = Run("200");
    Assert.Contains("NakedMan(Clone) plays hop", chase);
    Assert.Equal(-1, man.transform.localScale.x);
    // The man stops facing left, 0.9 to 1.5 units ahead of the player.
    Assert.InRange(man.transform.position.x, player + 0.9f, player + 1.5f);
    Assert.Contains("NakedMan(Clone) triggers Stunned", Run("z 30"));
    Assert.Equal(Program.KilledLayer, man.layer);
    Assert.Contains("NakedMan(Clone) triggers Awake", Run("130"));
    Assert.Equal(Program.NakedManLayer, man.layer);
  }

  [Fact]
  public void ObstaclesAppearAheadAndGoWhenFarAway()
  {
    ToPlay();
    Run("right 100");
    GameObject[] obstacles = Engine.Objects.Where(o => o.tag == "Obstacle").ToArray();
    Assert.NotEmpty(obstacles);
    Assert.All(obstacles, o => Assert.InRange(o.transform.position.x, At("Player").x, At("Player").x + 20));
    // Obstacles may be mirrored, but their scale magnitude stays 1.
    Assert.All(obstacles, o => Assert.Equal(1, System.Math.Abs(o.transform.localScale.x)));
    Find("Player").transform.position += new Vector3(50, 0);
    Run("");
    Assert.All(obstacles, o => Assert.True(o == null));
  }

  [Fact]
  public void GroundFillsTheColumnsAroundThePlayerUpToTheWheel()
  {
    GameObject[] ground = Engine.Objects.Where(o => o.name == "Ground(Clone)").ToArray();
    // Ground covers the 32 columns from x = -11 to 20 near y = -2, with 96 fillers, three per
    // column.
    Assert.Equal(Enumerable.Range(-11, 32).Select(x => (float)x), ground.Select(o => o.transform.position.x).OrderBy(x => x));
    Assert.All(ground, o => Assert.InRange(o.transform.position.y, -2.1f, -1.9f));
    Assert.Equal(96, Engine.Objects.Count(o => o.name == "Filler(Clone)"));
    Run("right 300");
    Assert.Equal(30, Engine.Objects.Max(o => o.name == "Ground(Clone)" ? o.transform.position.x : 0));
  }

  [Fact]
  public void CameraFollowsInPlayButNeverShowsLeftOfTheWheel()
  {
    ToPlay();
    Run("");
    Assert.Equal(At("Player").x + 3, At("Main Camera").x, 3);
    // The vertical lag may be at most 0.05 * 5 / 2.5 = 0.1 from the player's y + 1.6.
    Assert.InRange(At("Main Camera").y - At("Player").y - 1.6f, -0.05f * 5 / 2.5f, 0.05f * 5 / 2.5f);
    Run("100");
    // After 100 steps the camera is held at the wheel's x + 5 instead of leading the player.
    Assert.Equal(At("Wheel").x + 5, At("Main Camera").x, 3);
  }

  [Fact]
  public void TheWheelKillsAndOnlyAHigherScoreIsSaved()
  {
    PlayerPrefs.SetInt("highscore", 1000);
    ToPlay();
    string death = Run("100");
    // Score is the player's x truncated to an int, so dying near x = -3 shows -3.
    Assert.Contains("Score: -3 | HighScore: 1000", death);
    Assert.Contains("Player triggers Dead", death);
    Assert.Equal(1000, PlayerPrefs.GetInt("highscore", 0));
    Assert.Contains("player gone", Run("100"));
    Assert.Contains("shown: restart", Run("50"));

    Run("restart 2");
    PlayerPrefs.SetInt("highscore", 5);
    ToPlay();
    string running = Run("right 150");
    int score = (int)At("Player").x;
    Assert.True(score > 5);
    Assert.Contains($"Score: {score} | HighScore: {score}", running);
    // The higher score is displayed while running but is only stored once the player dies.
    Assert.Equal(5, PlayerPrefs.GetInt("highscore", 0));
    Find("Wheel").transform.position = At("Player") + new Vector3(3, 2);
    Assert.Contains("Player triggers Dead", Run(""));
    Assert.Equal((int)At("Player").x, PlayerPrefs.GetInt("highscore", 0));
  }

  [Fact]
  public void RestartReloadsQuitEndsAndPClearsTheHighScore()
  {
    PlayerPrefs.SetInt("highscore", 5);
    ToPlay();
    Run("300");
    Assert.Equal("unknown command: restarts", Run("restarts"));
    GameObject player = Find("Player");
    Assert.Contains("HighScore: 5 | shown: menu", Run("restart"));
    Assert.Equal("Menu", State);
    Assert.Contains("HighScore: 0", Run("p 2"));
    // Restart reloads the scene, so Player is a new object.
    Assert.NotEqual(Find("Player"), player);

    // Main reads commands from stdin, reports the unknown one and quits; the line count of 5 shows
    // that the "right" after quit gives no output.
    System.Console.SetIn(new StringReader("fly\nquit\nright\n"));
    StringWriter output = new StringWriter();
    System.Console.SetOut(output);
    Program.Main();
    string[] lines = output.ToString().Split('\n');
    Assert.Equal("unknown command: fly", lines[2]);
    Assert.Equal(5, lines.Length);
    Assert.True(Application.Quitting);
  }
}
