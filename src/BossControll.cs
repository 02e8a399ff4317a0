/*
 * Drives a timed boss attack: each cycle waits attackTime seconds, then fires the Hit trigger and
 * spawns one minion at every spawn point, while the hit collider stays off from Awake until
 * ActivateHit is called.
 */
using UnityEngine;


public class BossControll : MonoBehaviour {
    public float attackTime;
    public Collider hitCollision;
    public Animator anim;

    public GameObject minionsToSpawn;
    public Transform[] spawnPoints;

    float auxTimeAttack;
    bool activateBoss;
    bool attackEnter;

    void Awake() {
        hitCollision.enabled = false;
    }

    void AttackAndSpawn() {
        // Arms the timer at the start of a cycle; clearing attackEnter after spawning makes the
        // next frame arm a new cycle.
        if (!attackEnter) {
            auxTimeAttack = Time.time + attackTime;
            attackEnter = true;
        }
        if (Time.time >= auxTimeAttack && attackEnter) {
            anim.SetTrigger("Hit");
            foreach (Transform spawnpoint in spawnPoints) {
                Instantiate(minionsToSpawn, spawnpoint.position, Quaternion.identity);
            }
            attackEnter = false;
        }
    }

    public void ActivateHit() {
        hitCollision.enabled = true;
    }

    void Update() {
        AttackAndSpawn();
    }
}
