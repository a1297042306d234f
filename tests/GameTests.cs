/*
 * Runs the game on the stub engine and checks its scenes, music, players, enemies and bullets.
 * Tests that need the world start from Program.Setup, either directly or through Load, which also
 * seeds Random and loads a scene by build index. Time then moves in whole engine frames through
 * Run or Engine.Step, and input is faked with Engine.PressKey and Engine.SetAxis. Results are read
 * back through FindObjectsOfType, the Toolbox singleton's sound and transition managers, and the
 * active build index, which the tests treat as 0 for the cutscene, 1 for the game-over screen and
 * 2 for the arena.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's world is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// This is where the sword starts in the arena; the movement and follow tests measure against
    /// it.
    /// </summary>
    static readonly Vector3 SwordStart = new Vector3(-2.0f, 0.0f);

    // Loads the scene as the example does; the arena without its spawns where asked.
    static void Load(int scene, bool spawns = true)
    {
        Program.Setup();
        // The seed is set after Setup and before the scene loads, so everything the scene draws
        // from Random repeats from run to run.
        Random.InitState(7);
        SceneManager.LoadScene(scene);
        if (!spawns)
        {
            // Removing the Arena object removes the enemy spawning, so these tests place their own
            // enemies with Spawn.
            Object.Destroy(Find<Arena>().gameObject);
        }
    }

    static void Run(float seconds)
    {
        // Seconds are counted as frames at 60 per second, with at least one frame: Run(0.0f) steps
        // one frame, Run(0.5f) steps 30, and Run(1.5f) steps 90.
        for (int frame = 0; frame < Mathf.Clamp(seconds * 60.0f, 1.0f, 1e6f); frame++)
        {
            Engine.Step(Program.FrameTime);
        }
    }

    static T Find<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    static T Find<T>(string name) where T : Object
    {
        // A component reports its game object's name, so this finds, for example, the Image on the
        // object named Fade.
        return Object.FindObjectsOfType<T>().FirstOrDefault(o => o.name == name);
    }

    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    /// <summary>
    /// Tests treat an alpha of 1 as fully black and 0 as fully clear.
    /// </summary>
    static float FadeAlpha { get { return Find<Image>("Fade").color.a; } }

    static AudioManager Sound { get { return Singleton<Toolbox>.instance.sound; } }

    static GameObject Spawn(string prefab, Vector3 position)
    {
        return Object.Instantiate(Resources.Load<GameObject>("Enemies/" + prefab), position, Quaternion.identity);
    }

    static BulletController Shoot(ElementType charge, Vector3 from, Vector3 direction, bool fromPlayer)
    {
        // The bullet prefab is picked from the Toolbox by charge. fromPlayer decides whether the
        // bullet can hurt enemies, as the lives test shows.
        BulletController bullet = Object.Instantiate(Singleton<Toolbox>.instance.GetBulletFromCharge(charge)).GetComponent<BulletController>();
        bullet.Shoot(from, direction, charge, fromPlayer);
        return bullet;
    }

    [Fact]
    public void CutsceneShowsCaptionsAndBackgroundsInOrderThenRaisesMusicAndFadesToArena()
    {
        // The captions are read from the copied Resources file, so the expected text follows
        // whatever that file holds.
        string[] lines = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources/Cutscene/Text/English.txt"));
        Load(0);
        List<string> shown = new List<string>();
        float loudest = 0.0f;
        Run(0.0f);
        // The screen is sampled once per frame until the scene changes. The 15-second limit stops
        // the loop if the cutscene never leaves.
        while (Scene == 0 && Time.time < 15.0f)
        {
            string screen = Find<Image>("Background").sprite.name + "|" + Find<Text>("FirstLetter").text + "|" + Find<Text>("Sentence").text;
            // Only changes are recorded, so a screen that stays up for many frames appears once.
            if (shown.LastOrDefault() != screen)
            {
                shown.Add(screen);
            }
            // Clamping between the running maximum and 1 keeps the loudest volume seen so far. For
            // example, with loudest at 0.4, a volume of 0.3 leaves it at 0.4 and a volume of 0.8
            // raises it to 0.8.
            loudest = Mathf.Clamp(Sound.musicSource.volume, loudest, 1.0f);
            Run(0.0f);
        }
        // A caption starting with "." is shown whole, without a large first letter.
        Assert.Equal(new[] { "1|W|" + lines[0].Substring(1), "2|O|" + lines[1].Substring(1), "3||" + lines[2] }, shown);
        Assert.Equal(1.0f, loudest);
        // The loop stops once the scene changes, and these extra frames let the fade into the
        // arena finish.
        Run(1.5f);
        Assert.Equal(2, Scene);
        Assert.Equal(0.0f, FadeAlpha);
        Assert.Equal("InGameSong", Sound.musicSource.clip.name);
    }

    [Fact]
    public void EscapeSkipsTheCutsceneToTheArena()
    {
        Load(0);
        Run(0.5f);
        Engine.PressKey(KeyCode.Escape);
        Run(1.1f);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void GameOverScreenPlaysItsSongAndFadesToTheCutsceneAfter15Seconds()
    {
        Load(1);
        // At 14.5 seconds the screen is still short of its 15-second limit; one more second
        // crosses it.
        Run(14.5f);
        Assert.Equal("GameOverSong", Sound.musicSource.clip.name);
        Assert.Equal(1, Scene);
        Run(1.0f);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void GameOverScreenIgnoresAKeyInItsFirstTwoSecondsThenFadesOnOne()
    {
        Load(1);
        // The key at 1.5 seconds falls inside the first two seconds and is ignored. The second
        // press, at 2.5 seconds, starts the fade that ends in scene 0.
        Run(1.5f);
        Engine.PressKey(KeyCode.None);
        Run(1.0f);
        Assert.Equal(1, Scene);
        Engine.PressKey(KeyCode.None);
        Run(0.5f);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void ArenaSpawnsEachElementAtItsOwnSpawner()
    {
        Load(2);
        HashSet<EnemyAI> seen = new HashSet<EnemyAI>();
        for (int frame = 0; frame < 30 * 60; frame++)
        {
            Run(0.0f);
            // seen.Add returns true only the first time an enemy is seen, so each enemy's position
            // is checked on the frame it appears.
            foreach (EnemyAI enemy in Object.FindObjectsOfType<EnemyAI>().Where(seen.Add))
            {
                Assert.Equal(Program.SpawnerPositions[(int)enemy.enemyType], enemy.transform.position);
            }
        }
        Assert.Equal(3, seen.Select(e => e.enemyType).Distinct().Count());
    }

    [Fact]
    public void EnemyFollowsTheSwordAndFiresAColouredBulletWithItsSound()
    {
        Load(2, false);
        GameObject enemy = Spawn("Fire", new Vector3(-2.0f, -6.0f));
        // Frames are stepped until the enemy's first bullet exists, with a 3.5-second limit.
        while (Find<BulletController>() == null && Time.time < 3.5f)
        {
            Run(0.0f);
        }
        Assert.Equal(Color.red, Find<BulletController>().GetComponent<SpriteRenderer>().color);
        Assert.Equal(ElementType.Fire, Find<BulletController>().GetCharge());
        Assert.NotNull(Find<AudioSource>("SoundEffect SFX005_Goblin_Attack"));
        // This tops game time up to about 3 seconds. If time has already passed 3, the negative
        // length still steps one frame.
        Run(3.0f - Time.time);
        Assert.True((enemy.transform.position - SwordStart).magnitude < 4.0f);
    }

    [Fact]
    public void BulletLivesItsTimespanOrUntilItHitsAnObstacle()
    {
        Load(2, false);
        BulletController free = Shoot(ElementType.Water, new Vector3(0.0f, -8.0f), new Vector3(0.0f, -1.0f), true);
        // This bullet heads right from (-7, 2) into the obstacle at (-4, 2).
        BulletController blocked = Shoot(ElementType.Water, new Vector3(-7.0f, 2.0f), new Vector3(1.0f, 0.0f), true);
        Assert.Equal(Color.cyan, free.GetComponent<SpriteRenderer>().color);
        Run(0.5f);
        // The stub's == treats a destroyed object as null, so this holds once the bullet has been
        // destroyed.
        Assert.True(blocked == null);
        Run(1.4f);
        Assert.True(free != null);
        // With the earlier steps, the free bullet is alive at 1.9 seconds and gone at 2.1, so its
        // timespan lies between the two.
        Run(0.2f);
        Assert.True(free == null);
    }

    [Fact]
    public void PlayerIsMovedAndTurnedByItsStick()
    {
        Load(2, false);
        CharacterManager sword = Find<CharacterManager>("Sword");
        Engine.SetAxis("Joy1_LeftX", 1.0f);
        Run(0.5f);
        Assert.True(sword.transform.position.x > SwordStart.x + 0.5f);
        Assert.Equal(180.0f, sword.transform.eulerAngles.y);
        Assert.Same(sword.spriteSide, sword.GetComponent<SpriteRenderer>().sprite);
        Engine.SetAxis("Joy1_LeftX", 0.0f);
        // Axes stay set until they are changed, so X is zeroed first. A Y of -1 counts as up for
        // the choice of sprite.
        Engine.SetAxis("Joy1_LeftY", -1.0f);
        Run(0.1f);
        Assert.Same(sword.spriteUp, sword.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void PlayerAtMaxDistanceMovesOnlyTowardsItsPartner()
    {
        Load(2, false);
        Transform sword = Find<CharacterManager>("Sword").transform;
        sword.position = new Vector3(-10.0f, 0.0f);
        // This frame lets the game see the moved sword before any input is given.
        Run(0.0f);
        Engine.SetAxis("Joy1_LeftX", -1.0f);
        Run(0.5f);
        // Pushing away from the partner at the limit leaves x exactly where it was.
        Assert.Equal(-10.0f, sword.position.x);
        Engine.SetAxis("Joy1_LeftX", 1.0f);
        Run(0.5f);
        Assert.True(sword.position.x > -9.5f);
        // The partner lies about 10 degrees right of up, the stick about 10 degrees left of it.
        sword.position = new Vector3(0.0f, -12.0f);
        Engine.SetAxis("Joy1_LeftX", 0.0f);
        Run(0.0f);
        // The stick (-0.2, -1) points atan(0.2), about 11.3 degrees, off up. It still has a share
        // towards the partner, so the sword may move and its y rises.
        Engine.SetAxis("Joy1_LeftX", -0.2f);
        Engine.SetAxis("Joy1_LeftY", -1.0f);
        Run(0.5f);
        Assert.True(sword.position.y > -11.5f);
    }

    [Fact]
    public void CameraStaysAtThePlayersMidpointAndZoomsWithTheirDistance()
    {
        Load(2, false);
        Find<CharacterManager>("Sword").transform.position = new Vector3(-2.5f, 2.0f);
        Find<CharacterManager>("Shield").transform.position = new Vector3(4.5f, 2.0f);
        Run(0.0f);
        // The camera sits at the midpoint ((-2.5 + 4.5) / 2, 2) = (1, 2) and keeps its z of -10.
        Assert.Equal(new Vector3(1.0f, 2.0f, -10.0f), Find<Camera>().transform.position);
        Assert.Equal(7.5f, Find<Camera>().orthographicSize, 3);
        Assert.Same(Find<CameraController>(), Singleton<Toolbox>.instance.mainCamera);
        // The in-game song already playing goes on when the arena loads again.
        Run(0.5f);
        SceneManager.LoadScene(2);
        Run(0.0f);
        Assert.Equal("InGameSong", Sound.musicSource.clip.name);
        Assert.False(Sound.secondaryMusicSource.isPlaying);
    }

    [Fact]
    public void MusicCrossfadesHalfwayThenHandsTheTrackToTheMainSource()
    {
        Program.Setup();
        Sound.PlayMusic("Audio/CutSceneSong", true, 1.0f);
        Sound.TransitionTo("Audio/InGameSong", 0.25f, 0.75f, true);
        Engine.Step(0.125f);
        // Halfway through the 0.25-second transition, the incoming track has half its 0.75 target
        // (0.375) and the outgoing one half its 1.0 (0.5).
        Assert.Equal(0.375f, Sound.secondaryMusicSource.volume, 3);
        Assert.Equal(0.5f, Sound.musicSource.volume, 3);
        Engine.Step(0.125f);
        Assert.Equal("InGameSong", Sound.musicSource.clip.name);
        Assert.Equal(0.75f, Sound.musicSource.volume, 3);
        // At the end, the track moves to the main source at the 0.75 target and keeps the 0.25
        // seconds it has already played, and the secondary source is emptied.
        Assert.Equal(0.25f, Sound.musicSource.time, 3);
        Assert.True(Sound.musicSource.isPlaying && Sound.musicSource.loop);
        Assert.Null(Sound.secondaryMusicSource.clip);
    }

    [Fact]
    public void AudioGainClampsItsTargetAndRefusesAZeroTime()
    {
        Program.Setup();
        Sound.PlayMusic("Audio/InGameSong", true, 0.5f);
        Sound.AudioGain(0.0f, 0.0f);
        Engine.Step(0.1f);
        // A zero time leaves the volume unchanged.
        Assert.Equal(0.5f, Sound.musicSource.volume);
        Sound.AudioGain(3.0f, -0.2f);
        Engine.Step(0.1f);
        // The target of 3 is held to 1 and the time of -0.2 acts as a 0.2-second ramp: 0.5 + (1 -
        // 0.5) × 0.1 / 0.2 = 0.75.
        Assert.Equal(0.75f, Sound.musicSource.volume, 3);
        Engine.Step(0.2f);
        Assert.Equal(1.0f, Sound.musicSource.volume);
    }

    [Fact]
    public void OneShotSoundRemovesItselfAfterItsClip()
    {
        Program.Setup();
        AudioManager.PlaySound("Audio/Sounds/SFX005_Slime_Attack", 0.65f);
        Run(0.4f);
        // The one-shot source is named "SoundEffect " plus its clip's name; it is still there at
        // 0.4 seconds and gone by 0.6.
        Assert.Equal(0.65f, Find<AudioSource>("SoundEffect SFX005_Slime_Attack").volume);
        Run(0.2f);
        Assert.Null(Find<AudioSource>("SoundEffect SFX005_Slime_Attack"));
    }

    [Fact]
    public void MapRemapsLinearlyWithoutClamping()
    {
        Assert.Equal(150.0f, 5.0f.Map(0.0f, 10.0f, 100.0f, 200.0f));
        // An input of 15 lies past the 0 to 10 range and maps past 200, to 250, rather than being
        // held at 200.
        Assert.Equal(250.0f, 15.0f.Map(0.0f, 10.0f, 100.0f, 200.0f));
    }

    [Fact]
    public void FadePingPongLoadsItsSceneWhenBlackThenFadesBack()
    {
        Program.Setup();
        float alphaAtLoad = -1.0f;
        // The handler records the fade's alpha at the moment the scene loads, to show the load
        // happens while the screen is fully black.
        SceneManager.sceneLoaded += (scene, mode) => alphaAtLoad = FadeAlpha;
        TransitionManager transition = Singleton<Toolbox>.instance.transition;
        transition.m_action = 2;
        transition.FadePingPong(1.0f, 0.0f, 0.5f);
        Run(0.25f);
        // With one decimal of precision, a quarter second into the 0.5-second fade gives about
        // half alpha.
        Assert.Equal(0.5f, FadeAlpha, 1);
        Run(0.4f);
        Assert.Equal(2, Scene);
        Assert.Equal(1.0f, alphaAtLoad);
        Run(0.5f);
        Assert.Equal(0.0f, FadeAlpha);
    }

    [Fact]
    public void ChargesInteractFollowsTheElementCycle()
    {
        ElementType[] beats = { ElementType.Nature, ElementType.Fire, ElementType.Water }; // Fire beats Nature, ...
        foreach (ElementType attack in beats.Distinct())
        {
            // beats holds, at each element's enum index, the element it beats. The beater is the
            // element whose entry is attack.
            ElementType beaten = beats[(int)attack];
            ElementType beater = beats.First(e => beats[(int)e] == attack);
            Assert.Equal(ChargeInteraction.Strong, Toolbox.ChargesInteract(attack, beaten));
            Assert.Equal(ChargeInteraction.Neutral, Toolbox.ChargesInteract(attack, attack));
            Assert.Equal(ChargeInteraction.Weak, Toolbox.ChargesInteract(attack, beater));
        }
    }

    [Fact]
    public void EnemyLosesLivesOnlyToPlayerBulletsByElement()
    {
        Load(2, false);
        GameObject enemy = Spawn("Fire", new Vector3(6.0f, -7.0f));
        GameObject other = Spawn("Fire", new Vector3(-8.0f, -7.0f));
        void Hit(GameObject target, ElementType charge, bool fromPlayer)
        {
            // The bullet is made at the target's own position, so it overlaps the target at once
            // and the hit lands within the few frames of Run(0.05f).
            Shoot(charge, target.transform.position, Vector3.zero, fromPlayer);
            Run(0.05f);
        }
        Hit(enemy, ElementType.Nature, true);
        Hit(enemy, ElementType.Nature, true);
        Hit(enemy, ElementType.Nature, true);
        // An enemy's bullet of the winning element does no harm; only the player's Water bullet
        // after it destroys the enemy.
        Hit(enemy, ElementType.Water, false);
        Assert.True(enemy != null);
        Hit(enemy, ElementType.Water, true);
        Assert.True(enemy == null);
        Hit(other, ElementType.Fire, true);
        Hit(other, ElementType.Fire, true);
        Assert.True(other != null);
        Hit(other, ElementType.Fire, true);
        Assert.True(other == null);
    }

    [Fact]
    public void WaitWhileEnemyHoldsStillForStopTimeWhileAWaitEnemyKeepsMoving()
    {
        Load(2, false);
        Transform waitWhile = Spawn("Nature", new Vector3(-8.0f, -8.0f)).transform;
        GameObject waiting = Spawn("Fire", new Vector3(8.0f, -8.0f));
        waiting.GetComponent<EnemyAI>().Behaviour = Behaviour.GoAndWait;
        Vector3[] Moved(float seconds)
        {
            Vector3[] before = { waitWhile.position, waiting.transform.position };
            Run(seconds);
            // Returns how far each enemy moved during the given seconds, with the WaitWhile enemy
            // first.
            return new[] { waitWhile.position - before[0], waiting.transform.position - before[1] };
        }
        Assert.True(Moved(1.0f)[0].magnitude > 0.5f);
        Run(0.5f);
        // From 1.5 to 2 seconds, the Nature enemy holds still while the GoAndWait enemy keeps
        // moving. From 2 to 3 seconds, the Nature enemy moves again.
        Vector3[] waitingMoves = Moved(0.5f);
        Assert.True(waitingMoves[0].magnitude < 0.05f);
        Assert.True(waitingMoves[1].magnitude > 0.3f);
        Assert.True(Moved(1.0f)[0].magnitude > 0.3f);
    }

    [Fact]
    public void SineEnemyWavesAcrossItsHeadingOnly()
    {
        Load(2, false);
        Rigidbody2D body = Spawn("Water", new Vector3(8.0f, -8.0f)).GetComponent<Rigidbody2D>();
        List<Vector2> velocities = new List<Vector2>();
        for (int frame = 0; frame < 15; frame++)
        {
            Run(0.0f);
            velocities.Add(body.velocity);
        }
        // Across 15 frames, the speed along x stays the same while y varies, so the wave runs only
        // across the heading.
        Assert.Single(velocities.Select(v => Mathf.Abs(v.x)).Distinct());
        Assert.True(velocities.Max(v => v.y) - velocities.Min(v => v.y) > 0.01f);
    }

    [Fact]
    public void DodgeHeadsAwayFromAnObstacleOnTheRight()
    {
        Load(2, false);
        // The obstacle at (-4, 2) lies between these enemies and the sword.
        Rigidbody2D[] bodies = Enumerable.Range(0, 10).Select(i => Spawn("Fire", new Vector3(-8.0f, 2.0f)).GetComponent<Rigidbody2D>()).ToArray();
        Run(0.05f);
        // Each body must not be heading right into the obstacle and must already be moving faster
        // than 2.
        Assert.All(bodies, body => Assert.True(body.velocity.x <= 1e-4f && body.velocity.magnitude > 2.0f));
    }
}
