using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game's scene in code, registers it under its name so that a restart can
/// load it again, and runs frames from typed commands, one command a line.
/// </summary>
public static class Program
{
  public const string SceneName = "Game";
  public const int GroundLayer = 8;
  public const int CrateLayer = 9;
  public const int NakedManLayer = 11;
  public const int KilledLayer = 12;
  private static readonly string[] Arrows = { "left", "right", "up", "down" };
  private static readonly string[] Keys = { "z", "p" };
  private static Dictionary<string, (GameObject button, System.Action click)> _buttons;
  private static GameObject _player;
  private static GameObject _wheel;
  private static Transform _camera;
  private static UIController _ui;

  public static void Main()
  {
    System.Console.WriteLine(Open());
    string line;
    while (!Application.Quitting && (line = System.Console.ReadLine()) != null)
    {
      System.Console.WriteLine(Run(line));
    }
  }

  /// <summary>
  /// Loads the scene and runs its first frame.
  /// </summary>
  public static string Open()
  {
    Engine.Scenes[SceneName] = Build;
    SceneManager.LoadScene(SceneName);
    return Run("");
  }

  /// <summary>
  /// Runs one command: arrows held throughout, z and p pressed in the first frame, a button
  /// clicked first if its panel is shown, for the number of frames given (1 if none).
  /// </summary>
  public static string Run(string line)
  {
    string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    string unknown = words.FirstOrDefault(w => !Arrows.Contains(w) && !Keys.Contains(w) && !_buttons.ContainsKey(w) && !uint.TryParse(w, out _));
    if (unknown != null)
    {
      return "unknown command: " + unknown;
    }
    uint frames = words.Where(w => uint.TryParse(w, out _)).Select(uint.Parse).DefaultIfEmpty(1u).Last();
    foreach (string word in words.Where(w => _buttons.ContainsKey(w)))
    {
      if (_buttons[word].button.activeInHierarchy)
      {
        _buttons[word].click();
      }
    }
    Input.Held.UnionWith(words.Intersect(Arrows));
    Input.Down.UnionWith(words.Intersect(Keys));
    Engine.Log.Clear();
    for (int i = 0; i < frames; i++)
    {
      Engine.Step();
    }
    Input.Held.Clear();
    return Status();
  }

  private static string Status()
  {
    var panels = new[] { ("menu", _ui.MenuPanel), ("title", _ui.TheWheeImage), ("made-by", _ui.MadeByImage), ("restart", _ui.RestartPanel) };
    string shown = string.Join(", ", panels.Where(p => p.Item2.activeInHierarchy).Select(p => p.Item1));
    string status = string.Format("{0:F2}s {1} | player {2} | wheel {3} spin {4:F1} | camera {5} | {6} | {7} | shown: {8} | ground tiles {9}, obstacles {10}",
      Time.time, GameManager.instance.GameState, _player == null ? "gone" : At(_player.transform), At(_wheel.transform),
      _wheel.GetComponent<Rigidbody2D>().angularVelocity, At(_camera), _ui.ScoreText.text, _ui.HighscoreText.text,
      shown == "" ? "none" : shown, Engine.Objects.Count(o => o.name == "Ground(Clone)"), Engine.Objects.Count(o => o.tag == "Obstacle"));
    IEnumerable<string> events = Engine.Log.GroupBy(e => e).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
    return Engine.Log.Count == 0 ? status : status + "\n  " + string.Join(", ", events);
  }

  private static string At(Transform transform)
  {
    return string.Format("({0:F2}, {1:F2})", transform.position.x, transform.position.y);
  }

  /// <summary>
  /// The scene: the player on the ground with the game starter and then the wheel to its left, the
  /// camera, the managers, the canvas, and the prefabs that the managers spawn.
  /// </summary>
  private static void Build()
  {
    Physics2D.gravity = new Vector2(0, -30);
    for (int layer = 0; layer < 32; layer++)
    {
      if (layer != GroundLayer)
      {
        Physics2D.IgnoreLayerCollision(KilledLayer, layer);
      }
    }
    GameObject explosion = Engine.Prefab(new GameObject("Explosion"));

    _player = Make("Player", 0, -0.9f);
    _player.tag = "Player";
    PlayerController player = _player.AddComponent<PlayerController>();
    _player.AddComponent<Rigidbody2D>();
    _player.AddComponent<BoxCollider2D>();
    _player.AddComponent<Animator>();
    _player.AddComponent<AudioSource>();
    player.GroundCheck = Make("GroundCheck", 0, -0.8f, _player).transform;
    player.AttackCheck = Make("AttackCheck", 0.7f, 0, _player).transform;
    player.AttackCheck.gameObject.AddComponent<AttackCheckController>();
    BoxCollider2D attackBox = player.AttackCheck.gameObject.AddComponent<BoxCollider2D>();
    attackBox.size = new Vector2(0.6f, 1);
    attackBox.isTrigger = true;
    player.GroundLayer = 1 << GroundLayer;
    player.JumpSfx = Clip("jump");
    player.AttackSfx = Clip("swing");
    player.WalkSfx = Clip("step");

    _wheel = Make("Wheel", -8, 0);
    _wheel.AddComponent<WheelController>().DieSfx = Clip("crush");
    _wheel.AddComponent<Rigidbody2D>();
    _wheel.AddComponent<CircleCollider2D>().radius = 1.5f;
    CircleCollider2D wheelTrigger = _wheel.AddComponent<CircleCollider2D>();
    wheelTrigger.radius = 1.6f;
    wheelTrigger.isTrigger = true;
    _wheel.AddComponent<AudioSource>();

    GameObject starter = Make("GameStarter", -4, -1);
    Obstacle<ObstacleController>(starter, CrateLayer, explosion);

    GameObject camera = Make("Main Camera", 0, 0);
    _camera = camera.transform;
    CameraController cameraController = camera.AddComponent<CameraController>();
    cameraController.Offset = new Vector3(3, 1.6f, -10);
    cameraController.ReadyPosition = new Vector3(_wheel.transform.position.x + cameraController.LeftLimit, 0.7f, -10);
    cameraController.MenuPosition = new Vector3(_wheel.transform.position.x - 1, 0.7f, -10);

    GameObject canvas = Make("Canvas", 0, 0);
    _ui = canvas.AddComponent<UIController>();
    _ui.ScoreText = Make("ScoreText", 0, 0, canvas).AddComponent<Text>();
    _ui.HighscoreText = Make("HighscoreText", 0, 0, canvas).AddComponent<Text>();
    _ui.TheWheeImage = Make("Title", 0, 0, canvas);
    _ui.MadeByImage = Make("MadeBy", 0, 0, canvas);
    _ui.MenuPanel = Make("MenuPanel", 0, 0, canvas);
    _ui.RestartPanel = Make("RestartPanel", 0, 0, canvas);
    _buttons = new Dictionary<string, (GameObject, System.Action)>
    {
      ["start"] = (Make("StartButton", 0, 0, _ui.MenuPanel), _ui.StartGame),
      ["quit"] = (Make("QuitButton", 0, 0, _ui.MenuPanel), _ui.Quit),
      ["restart"] = (Make("RestartButton", 0, 0, _ui.RestartPanel), _ui.Restart),
    };

    GameManager gameManager = Make("GameManager", 0, 0).AddComponent<GameManager>();
    gameManager.PlayerObject = _player;
    gameManager.Wheel = _wheel;
    gameManager.GameStarter = starter;
    gameManager.UI = _ui;
    Make("ScoreManager", 0, 0).AddComponent<ScoreManager>();

    GameObject ground = Engine.Prefab(Make("Ground", 0, 0));
    ground.layer = GroundLayer;
    ground.AddComponent<BoxCollider2D>();
    PlatformManager platformManager = Make("PlatformManager", 0, 0).AddComponent<PlatformManager>();
    platformManager.GroundTilePrefabs = new[] { ground };
    platformManager.FillerTilePrefabs = new[] { Engine.Prefab(Make("Filler", 0, 0)) };

    GameObject crate = Engine.Prefab(Make("Crate", 0, 0));
    crate.tag = "Obstacle";
    Obstacle<ObstacleController>(crate, CrateLayer, explosion);
    GameObject nakedMan = Engine.Prefab(Make("NakedMan", 0, 0));
    nakedMan.tag = "Obstacle";
    NakedManController nakedManController = Obstacle<NakedManController>(nakedMan, NakedManLayer, explosion);
    nakedMan.AddComponent<Rigidbody2D>();
    nakedManController.ObstacleCheck = Make("ObstacleCheck", 0.9f, 0, nakedMan).transform;
    nakedManController.GroundCheck = Make("GroundCheck", 0, -0.75f, nakedMan).transform;
    nakedManController.ObstacleLayerMask = 1 << CrateLayer;
    nakedManController.GroundLayerMask = 1 << GroundLayer;
    nakedManController.stun = Clip("stun");
    nakedManController.jump = Clip("hop");
    Make("ObstacleManager", 0, 0).AddComponent<ObstacleManager>().ObstaclePrefabs = new[] { crate, nakedMan };

    for (int i = 0; i < 3; i++)
    {
      Make("Worshipper", -14 + i, -1).AddComponent<ActorController>().gameObject.AddComponent<Animator>();
    }
    Make("MenuGround", -12, -2).AddComponent<MenuTiles>();
  }

  private static GameObject Make(string name, float x, float y, GameObject parent = null)
  {
    GameObject gameObject = new GameObject(name);
    gameObject.transform.SetParent(parent?.transform);
    gameObject.transform.localPosition = new Vector3(x, y);
    return gameObject;
  }

  /// <summary>
  /// Something the player can strike, with its collider, animator, sounds and explosion.
  /// </summary>
  private static T Obstacle<T>(GameObject gameObject, int layer, GameObject explosion) where T : ObstacleController, new()
  {
    gameObject.layer = layer;
    T obstacle = gameObject.AddComponent<T>();
    gameObject.AddComponent<BoxCollider2D>();
    gameObject.AddComponent<Animator>();
    gameObject.AddComponent<AudioSource>();
    obstacle.hit = Clip("hit");
    obstacle.die = Clip("break");
    obstacle.explostionParticle = explosion;
    return obstacle;
  }

  private static AudioClip Clip(string name)
  {
    return new AudioClip { name = name };
  }
}
