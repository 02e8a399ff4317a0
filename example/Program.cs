// Plays the engine's part for the game's scripts: builds the level in code and runs one frame for each line of keys read.
using System;
using System.Linq;
using UnityEngine;

public static class Program {

    // Values are per frame at 60 frames a second, times in seconds.
    public static void Build(bool boss) {
        // Reset empties the static scene, clock, input and ignored layer pairs, so a second Build,
        // as in the camera test, starts from nothing and objects found before it are no longer in
        // the scene.
        Engine.Reset();
        // The player starts at the origin on layer 9 and the enemies on layer 8; Engine.Step skips
        // a trigger pair whose layers were given to Physics.IgnoreLayerCollision.
        var player = new GameObject("Player") { tag = "Player", layer = 9 };
        player.AddComponent<CharacterController>();
        CharacterManager character = player.AddComponent<CharacterManager>();
        character.force = 0.01f;
        character.jumpForce = 0.25f;
        character.moveForce = 0.01f;
        character.maxMoveSpeed = 0.1f;
        character.breakForce = 0.02f;
        character.hitTimer = 0.29f;
        character.hitBackForce = 0.15f;
        character.anim = player.AddComponent<Animator>();
        character.hitTrigger = Box("PlayerHit", player, 0.8f);

        // Ten units either side of the player, beyond the maxFollowDistance of 8 that Enemy sets.
        Enemy("Enemy 1", 10);
        Enemy("Enemy 2", -10);

        GameObject bossObject = Point("Boss", 25).gameObject;
        BossControll bossControll = bossObject.AddComponent<BossControll>();
        bossControll.attackTime = 3;
        bossControll.anim = bossObject.AddComponent<Animator>();
        // At local x = -1 the boss's box sits one unit left of x = 25, on the side where the
        // player starts.
        bossControll.hitCollision = Box("EnemyHit", bossObject, -1);
        bossControll.spawnPoints = new[] { Point("Spawn Left", 22), Point("Spawn Right", 28) };
        bossControll.minionsToSpawn = Enemy("Minion", 0);
        // Switched off before any frame runs, the template and its box child are skipped by
        // Engine.Step, Find and FindObjectsOfType, so it never gets Awake or Update; only its
        // active copies play.
        bossControll.minionsToSpawn.SetActive(false);

        CameraControll camera = Point("Main Camera", 0, 1.8f, -9).gameObject.AddComponent<CameraControll>();
        camera.character = character;
        camera.camMomentumSpeed = 0.1f;
        camera.offSetY = 0.2f;
        camera.offSetZ = -1;
        camera.bossCamPosition = Point("Boss View", 25, 3, -12);
        // The only setting that differs between the two builds.
        camera.isBoss = boss;
    }

    static GameObject Enemy(string name, float x) {
        GameObject enemy = Point(name, x).gameObject;
        enemy.layer = 8;
        enemy.AddComponent<CharacterController>();
        EnemyManager manager = enemy.AddComponent<EnemyManager>();
        manager.gravityForce = 0.01f;
        manager.idleSpeed = 0.02f;
        manager.runSpeed = 0.05f;
        manager.idleWaitingTime = 1;
        manager.walkingRange = 2;
        manager.followDistance = 5;
        manager.maxFollowDistance = 8;
        manager.attackDistance = 1.5f;
        manager.timeToAttack = 1;
        manager.hitTimer = 0.29f;
        manager.anim = enemy.AddComponent<Animator>();
        manager.hitCollider = Box("EnemyHit", enemy, 0.8f);
        return enemy;
    }

    /// <summary>A closed trigger box in front of its owner, on layer 0.</summary>
    static Collider Box(string tag, GameObject owner, float x) {
        var box = new GameObject(tag) { tag = tag };
        box.transform.parent = owner.transform;
        box.transform.localPosition = new Vector3(x, 0, 0);
        Collider collider = box.AddComponent<Collider>();
        collider.isTrigger = true;
        // Engine.Step leaves disabled colliders out of the overlap test, so a box can only hit
        // after a script enables it.
        collider.enabled = false;
        return collider;
    }

    static Transform Point(string name, float x, float y = 0, float z = 0) {
        var point = new GameObject(name);
        point.transform.position = new Vector3(x, y, z);
        return point.transform;
    }

    /// <summary>One frame, then the event of the boss's Hit clip.</summary>
    public static void Frame(params KeyCode[] held) {
        Engine.Step(1 / 60f, held);
        Animator boss = GameObject.Find("Boss").GetComponent<Animator>();
        // The stub Animator only stores values, so the clip's event is fired here: Hit is cleared
        // first, then ActivateHit runs once on the frame the flag is seen.
        if (boss.GetBool("Hit")) {
            boss.ResetTrigger("Hit");
            boss.GetComponent<BossControll>().ActivateHit();
        }
    }

    static void Main(string[] args) {
        Build(args.Contains("boss"));
        CharacterManager player = GameObject.Find("Player").GetComponent<CharacterManager>();
        BossControll boss = GameObject.Find("Boss").GetComponent<BossControll>();
        Transform camera = GameObject.Find("Main Camera").transform;
        for (string line; (line = Console.ReadLine()) != null;) {
            // One line is one frame of 1/60 s; its words are KeyCode names, matched
            // case-sensitively, and an unknown word makes Enum.Parse throw. An empty line holds no
            // key, and "D Space" holds both.
            Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray());
            string enemies = string.Concat(UnityEngine.Object.FindObjectsOfType<EnemyManager>().Select(e =>
                $" | {e.gameObject.name} {e.state} x {e.transform.position.x:F2} stamina {e.stamina} hit {e.hitCollider.enabled}"));
            Console.WriteLine($"{Time.time:F2}s | player {player.transform.position} {(player.lookingLeft ? "left" : "right")} hit {player.hitTrigger.enabled} immune {player.inmune}"
                + $"{enemies} | boss hit {boss.hitCollision.enabled} | camera {camera.position}");
        }
    }
}
