// The host's part, done here in place of the Unity editor and player: it registers the prefabs,
// builds each scene when it loads with the values its scene file would hold, runs frames at 60 a
// second and turns keys into gamepad input. Tests use the same setup.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const int ObstaclesLayer = 8;
    public const float FrameTime = 1.0f / 60.0f;
    public static readonly Vector3[] SpawnerPositions = { new Vector3(-8.0f, 5.0f), new Vector3(8.0f, 5.0f), new Vector3(0.0f, -6.0f) };

    // Key: the stick axis it pushes, and which way. The scripts negate LeftY, so up is -1.
    static readonly Dictionary<char, (string axis, float value)> Sticks = new Dictionary<char, (string, float)>
    {
        ['w'] = ("Joy1_LeftY", -1.0f), ['s'] = ("Joy1_LeftY", 1.0f), ['a'] = ("Joy1_LeftX", -1.0f), ['d'] = ("Joy1_LeftX", 1.0f),
        ['i'] = ("Joy2_LeftY", -1.0f), ['k'] = ("Joy2_LeftY", 1.0f), ['j'] = ("Joy2_LeftX", -1.0f), ['l'] = ("Joy2_LeftX", 1.0f),
    };
    static readonly Dictionary<string, float> s_heldUntil = new Dictionary<string, float>();
    static readonly List<GameObject> s_building = new List<GameObject>();

    public static void Main(string[] args)
    {
        Setup();
        SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 0; ; frame++)
        {
            if (!Console.IsInputRedirected)
            {
                ReadKeys();
            }
            Engine.Step(FrameTime);
            if (frame % 60 == 0)
            {
                Console.WriteLine(Describe());
            }
            int wait = (int)((frame + 1) * FrameTime * 1000.0f - clock.ElapsedMilliseconds);
            Thread.Sleep(Math.Max(wait, 0));
        }
    }

    /// <summary>
    /// Clears the world, registers the prefabs and builds each scene as it loads.
    /// </summary>
    public static void Setup()
    {
        Engine.Reset();
        Engine.sceneNames = new[] { "Cutscene", "GameOver", "Arena" };
        foreach (ElementType element in Enum.GetValues(typeof(ElementType)))
        {
            GameObject bullet = new GameObject("Bullet" + element);
            bullet.AddComponent<SpriteRenderer>();
            BulletController controller = bullet.AddComponent<BulletController>();
            controller.speed = 8.0f;
            controller.timespan = 2.0f;
            bullet.GetComponent<CircleCollider2D>().radius = 0.2f;
            Engine.RegisterPrefab("Bullets/" + element, bullet);
        }
        // Blank: the warning particles' art is missing.
        Engine.RegisterPrefab("PS_BeforeShooting", new GameObject("PS_BeforeShooting"));
        Engine.RegisterPrefab("Enemies/Fire", Enemy(ElementType.Fire, MovementPattern.Follow, Behaviour.AlwaysGo));
        Engine.RegisterPrefab("Enemies/Water", Enemy(ElementType.Water, MovementPattern.Sine, Behaviour.GoAndWait));
        Engine.RegisterPrefab("Enemies/Nature", Enemy(ElementType.Nature, MovementPattern.Follow, Behaviour.GoAndWaitWhile));
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.buildIndex);
    }

    static GameObject Enemy(ElementType element, MovementPattern pattern, Behaviour behaviour)
    {
        GameObject enemy = new GameObject(element + "Enemy");
        enemy.AddComponent<Rigidbody2D>().drag = 5.0f;
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<SpriteRenderer>();
        EnemyAI ai = enemy.AddComponent<EnemyAI>();
        ai.enemyType = element;
        ai.MovementPattern = pattern;
        ai.Behaviour = behaviour;
        ai.ShootFrequency = 3.0f;
        ai.StopTime = 1.0f;
        ai.mask = new LayerMask { value = 1 << ObstaclesLayer };
        return enemy;
    }

    static void Build(int buildIndex)
    {
        switch (buildIndex)
        {
            case 0:
                Image background = Make("Background").AddComponent<Image>();
                GameObject caption = Make("Caption");
                Make("FirstLetter", Vector3.zero, caption.transform).AddComponent<Text>();
                Make("Sentence", Vector3.zero, caption.transform).AddComponent<Text>();
                GameObject cutscene = Make("Cutscene");
                cutscene.AddComponent<AudioSource>();
                CutsceneCaption captions = cutscene.AddComponent<CutsceneCaption>();
                captions.captionGameObject = caption;
                captions.CaptionFont = new Font();
                captions.FistLetterFont = new Font();
                captions.backgroundImage = background;
                captions.numberOfScenes = 3;
                break;
            case 1:
                Make("GameOver").AddComponent<GameOverScreen>();
                break;
            case 2:
                GameObject sword = Player("Sword", PlayerID.Sword, new Vector3(-2.0f, 0.0f));
                sword.tag = "Sword";
                GameObject shield = Player("Shield", PlayerID.Shield, new Vector3(2.0f, 0.0f));
                GameObject cameraObject = Make("Main Camera", new Vector3(0.0f, 0.0f, -10.0f));
                cameraObject.AddComponent<Camera>();
                CameraController camera = cameraObject.AddComponent<CameraController>();
                camera.swordPlayer = sword;
                camera.shieldPlayer = shield;
                camera.playersMinMaxDistance = new Vector2(2.0f, 12.0f);
                camera.cameraMinMaxZoomDistance = new Vector2(5.0f, 10.0f);
                Arena arena = Make("Arena").AddComponent<Arena>();
                arena.spawners = SpawnerPositions.Select(p => Make("Spawner", p).transform).ToArray();
                arena.enemy0 = Resources.Load<GameObject>("Enemies/Fire");
                arena.enemy1 = Resources.Load<GameObject>("Enemies/Water");
                arena.enemy2 = Resources.Load<GameObject>("Enemies/Nature");
                Obstacle(new Vector3(-4.0f, 2.0f), new Vector2(1.0f, 3.0f));
                Obstacle(new Vector3(4.0f, -2.0f), new Vector2(1.0f, 3.0f));
                Obstacle(new Vector3(0.0f, 3.5f), new Vector2(3.0f, 1.0f));
                break;
        }
        // As the scene wakes: every object's fields are set by now.
        foreach (GameObject gameObject in s_building)
        {
            gameObject.SetActive(true);
        }
        s_building.Clear();
    }

    static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.position = position;
        gameObject.transform.SetParent(parent);
        s_building.Add(gameObject);
        return gameObject;
    }

    static GameObject Player(string name, PlayerID id, Vector3 position)
    {
        GameObject player = Make(name, position);
        player.AddComponent<SpriteRenderer>();
        CharacterManager manager = player.AddComponent<CharacterManager>();
        manager.id = id;
        manager.spriteUp = new Sprite { name = name + "Up" };
        manager.spriteDown = new Sprite { name = name + "Down" };
        manager.spriteSide = new Sprite { name = name + "Side" };
        player.GetComponent<Rigidbody2D>().drag = 3.0f;
        return player;
    }

    static void Obstacle(Vector3 position, Vector2 size)
    {
        GameObject obstacle = Make("Obstacle", position);
        obstacle.tag = "Obstacles";
        obstacle.layer = ObstaclesLayer;
        obstacle.AddComponent<BoxCollider2D>().size = size;
    }

    // A terminal repeats a held key's presses, so each press holds its axis for a moment.
    static void ReadKeys()
    {
        while (Console.KeyAvailable)
        {
            ConsoleKeyInfo key = Console.ReadKey(true);
            Engine.PressKey(key.Key == ConsoleKey.Escape ? KeyCode.Escape : KeyCode.None);
            char pressed = char.ToLowerInvariant(key.KeyChar);
            if (pressed == 'e' || pressed == 'o')
            {
                Engine.PressButton(pressed == 'e' ? "Joy1_UseButton" : "Joy2_UseButton");
            }
            if (Sticks.TryGetValue(pressed, out var stick))
            {
                Engine.SetAxis(stick.axis, stick.value);
                s_heldUntil[stick.axis] = Time.time + 0.5f;
            }
        }
        foreach (string axis in s_heldUntil.Where(h => h.Value <= Time.time).Select(h => h.Key).ToList())
        {
            Engine.SetAxis(axis, 0.0f);
            s_heldUntil.Remove(axis);
        }
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public static string Describe()
    {
        AudioManager sound = Singleton<Toolbox>.instance.sound;
        Image fade = GameObject.FindObjectsOfType<Image>().First(i => i.name == "Fade");
        string line = $"{Time.time,5:F1}s {SceneManager.GetActiveScene().name} | music {Music(sound.musicSource)}";
        if (sound.secondaryMusicSource.isPlaying)
        {
            line += " -> " + Music(sound.secondaryMusicSource);
        }
        line += $" | fade {fade.color.a:F2} | ";
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 0:
                Text[] texts = GameObject.FindObjectsOfType<Text>();
                return line + "caption \"" + string.Concat(texts.Select(t => t.text)) + "\"";
            case 2:
                string players = string.Join(" ", GameObject.FindObjectsOfType<CharacterManager>().Select(p => p.name + " " + p.transform.position));
                string enemies = string.Join(" ", GameObject.FindObjectsOfType<EnemyAI>().Select(e => e.enemyType + " " + e.transform.position));
                string bullets = string.Join(" ", GameObject.FindObjectsOfType<BulletController>().Select(b => b.GetCharge() + " " + b.transform.position));
                float size = GameObject.FindObjectsOfType<Camera>()[0].orthographicSize;
                return line + $"{players} | camera {size:F2} | enemies {enemies} | bullets {bullets}";
            default:
                return line + "game over";
        }
    }

    static string Music(AudioSource source)
    {
        return $"{(source.clip == null ? "-" : source.clip.name)} {source.volume:F2}";
    }
}
