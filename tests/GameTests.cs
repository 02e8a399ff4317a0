/*
 * Each test drives the scene of Program.Build through Program.Frame, one 1/60 s frame per call,
 * and asserts on the player, the enemy at x = 10, the boss or the camera. xUnit makes a new
 * instance per test, so the constructor rebuilds the static scene every time. Run holds the same
 * keys for a number of frames; Until steps with no key held until its condition is true or the
 * frame limit is spent, then asserts the condition. A key counts as pressed only on a frame after
 * one without it, so tests put a frame without it between presses.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that the tests run one at a time on the engine's static scene.
public class GameTests {
    CharacterManager player;
    CharacterController body;
    EnemyManager enemy;

    public GameTests() {
        Program.Build(false);
        player = GameObject.Find("Player").GetComponent<CharacterManager>();
        body = player.GetComponent<CharacterController>();
        enemy = GameObject.Find("Enemy 1").GetComponent<EnemyManager>();
    }

    static void Run(int frames, params KeyCode[] held) {
        for (int i = 0; i < frames; i++) {
            Program.Frame(held);
        }
    }

    static void Until(Func<bool> done, int frames) {
        for (int i = 0; i < frames && !done(); i++) {
            Program.Frame();
        }
        Assert.True(done());
    }

    void FaceThePlayerInAttackRange() {
        // At x = 1.4 the enemy is inside its attackDistance of 1.5; the 180° turn about y carries
        // its box from local +0.8 to world 1.4 - 0.8 = 0.6, and |0.6| < 1 overlaps the player's
        // unit box at 0.
        enemy.transform.position = new Vector3(1.4f, 0, 0);
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
    }

    /// <summary>
    /// velocity is the last move divided by deltaTime, so this gives units per frame, the unit of
    /// moveForce and maxMoveSpeed: one frame of D is expected to give 0.01.
    /// </summary>
    float Speed() => body.velocity.x * Time.deltaTime;

    [Fact]
    public void RunningSpeedsUpToTheLimitTurnsBrakesAndStops() {
        Run(1, KeyCode.D);
        Assert.Equal(player.moveForce, Speed(), 4);
        Run(20, KeyCode.RightArrow);
        Assert.Equal(player.maxMoveSpeed, Speed(), 4);
        // On the first frame of the reverse key he is expected to turn at once yet only brake: 0.1
        // - 0.02 = 0.08, still moving right.
        Run(1, KeyCode.A);
        Assert.True(player.lookingLeft);
        Assert.True(player.hitTrigger.transform.position.x < player.transform.position.x);
        Assert.Equal(player.maxMoveSpeed - player.breakForce, Speed(), 4);
        Run(20, KeyCode.LeftArrow);
        Assert.Equal(-player.maxMoveSpeed, Speed(), 4);
        Run(10);
        Assert.Equal(0f, Speed());
    }

    [Fact]
    public void JumpingLiftsOnceAndLands() {
        Run(1);
        Run(1, KeyCode.Space);
        Run(1);
        Assert.True(player.transform.position.y > 0);
        Assert.True(player.anim.GetBool("Air"));
        Until(() => body.velocity.y < 0, 60);
        Run(1, KeyCode.Space);
        Assert.True(body.velocity.y < 0);
        Until(() => !player.anim.GetBool("Air"), 60);
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void StrikingOpensTheBoxOnceAndStops() {
        Run(10, KeyCode.D);
        Run(1, KeyCode.D, KeyCode.LeftControl);
        Assert.True(player.hitTrigger.enabled);
        Assert.True(player.anim.GetBool("Attack"));
        Assert.Equal(0f, Speed());
        player.anim.ResetTrigger("Attack");
        Run(1, KeyCode.RightControl);
        Assert.False(player.anim.GetBool("Attack"));
        // 20 frames are 0.33 s, past the hitTimer of 0.29 s, about 17.4 frames, after which the
        // box is expected shut.
        Run(20);
        Assert.False(player.hitTrigger.enabled);
    }

    [Fact]
    public void AnEnemyBlowKnocksThePlayerBackUntilHeLands() {
        FaceThePlayerInAttackRange();
        Until(() => player.inmune, 90);
        Assert.True(player.transform.position.x < 0 && player.transform.position.y > 0);
        Assert.False(player.canControl);
        Run(1, KeyCode.A);
        Assert.False(player.lookingLeft);

        // A blow while immune: the boss's open box put on him.
        BossControll boss = GameObject.Find("Boss").GetComponent<BossControll>();
        boss.ActivateHit();
        // Unturned, the boss's box at local x = -1 lands exactly on the player's x, and the two
        // have different root objects, so Step tests the pair.
        boss.transform.position = player.transform.position + new Vector3(1, 0, 0);
        player.anim.ResetTrigger("Hit");
        Run(2);
        Assert.False(player.anim.GetBool("Hit"));

        Until(() => !player.inmune, 90);
        Assert.True(player.canControl);
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void AnEnemyAloneFallsWaitsWalksWithinRangeAndStops() {
        enemy.transform.position = new Vector3(10, 3, 0);
        Run(50);
        Assert.Equal(EnemyManager.EnemyStates.idle, enemy.state);
        Assert.Equal(0f, enemy.transform.position.y);
        // The 50 frames plus up to 20 more reach at most 70 frames, about 1.17 s, so the 1 s wait
        // ends inside the window.
        Until(() => enemy.state == EnemyManager.EnemyStates.idleWaking, 20);
        Assert.True(Time.time >= enemy.idleWaitingTime);
        Until(() => enemy.state == EnemyManager.EnemyStates.idle, 150);
        float x = enemy.transform.position.x;
        Assert.InRange(x, 10 - enemy.walkingRange, 10 + enemy.walkingRange);
        Run(10);
        Assert.Equal(x, enemy.transform.position.x);
    }

    [Fact]
    public void AnEnemyChasesWithinFollowDistanceAndGivesUpBeyondTheMaximum() {
        enemy.transform.position = new Vector3(4, 0, 0);
        Run(10);
        Assert.Equal(EnemyManager.EnemyStates.searching, enemy.state);
        Assert.True(enemy.transform.position.x < 4);
        enemy.transform.position = new Vector3(enemy.maxFollowDistance + 1, 0, 0);
        Run(1);
        Assert.Equal(EnemyManager.EnemyStates.idle, enemy.state);
    }

    [Fact]
    public void AnEnemyInRangeAttacksAfterItsTimeAndSearchesWhenThePlayerLeaves() {
        FaceThePlayerInAttackRange();
        Run(1);
        Assert.Equal(EnemyManager.EnemyStates.attacking, enemy.state);
        player.transform.position = new Vector3(-5.5f, 0, 0);
        Run(30);
        Assert.Equal(EnemyManager.EnemyStates.searching, enemy.state);
        player.transform.position = enemy.transform.position - new Vector3(1.4f, 0, 0);
        Run(50);
        Assert.False(enemy.anim.GetBool("Hit") || enemy.hitCollider.enabled);
        Until(() => enemy.anim.GetBool("Hit"), 20);
        Assert.True(enemy.hitCollider.enabled);
        Run(20);
        Assert.False(enemy.hitCollider.enabled);
    }

    [Fact]
    public void EachStrikeCostsOneStaminaAndTheLastRemovesTheEnemy() {
        FaceThePlayerInAttackRange();
        // The expected 2 then 1 mean the enemy starts with 3; each Run(20) releases the key, so
        // the next LeftControl is a fresh press, and outlasts the 0.29 s the box stays open.
        for (int stamina = 2; stamina > 0; stamina--) {
            Run(1, KeyCode.LeftControl);
            Assert.Equal(stamina, enemy.stamina);
            Run(20);
        }
        Run(1, KeyCode.LeftControl);
        Run(1);
        Assert.Null(GameObject.Find("Enemy 1"));
    }

    [Fact]
    public void TheBossOpensItsBoxAndSpawnsMinionsThatRunTheirOwnStates() {
        BossControll boss = GameObject.Find("Boss").GetComponent<BossControll>();
        player.transform.position = new Vector3(20, 0, 0);
        boss.hitCollision.enabled = true;
        Run(1);
        Assert.False(boss.hitCollision.enabled);
        Until(() => GameObject.Find("Minion(Clone)") != null, (int)(boss.attackTime * 60) + 2);
        Assert.True(Time.time >= boss.attackTime);
        Assert.True(boss.hitCollision.enabled);
        EnemyManager[] minions = UnityEngine.Object.FindObjectsOfType<EnemyManager>().Where(e => e.gameObject.name == "Minion(Clone)").ToArray();
        // FindObjectsOfType keeps the order in which objects joined the scene, so the minions are
        // expected in spawn-point order, x = 22 then 28.
        Assert.Equal(boss.spawnPoints.Select(p => p.position.x), minions.Select(m => m.transform.position.x));
        Run(2);
        // From the player at x = 20, the minion at 22 is 2 units off, within followDistance 5, and
        // the one at 28 is 8 off, so it stays idle.
        Assert.Equal(EnemyManager.EnemyStates.searching, minions[0].state);
        Assert.Equal(EnemyManager.EnemyStates.idle, minions[1].state);
    }

    [Fact]
    public void TheCameraFollowsThePlayerOrEasesToTheBossView() {
        Transform camera = GameObject.Find("Main Camera").transform;
        Run(30, KeyCode.D);
        Assert.InRange(camera.position.x, 0.1f, player.transform.position.x);

        Program.Build(true);
        camera = GameObject.Find("Main Camera").transform;
        Vector3 view = GameObject.Find("Boss View").transform.position;
        float distance = Vector3.Distance(camera.position, view);
        // From (0, 1.8, -9) the view at (25, 3, -12) is √(625 + 1.44 + 9) ≈ 25.2 away; running
        // left takes the player away from it, so only the boss mode can bring the camera within
        // about 12.6.
        Run(30, KeyCode.A);
        Assert.True(Vector3.Distance(camera.position, view) < distance / 2);
    }
}
