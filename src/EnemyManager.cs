/*
 * Runs an enemy state machine: idle waits, then walks to a random point near its spawn x and goes
 * back to idle, while the player's distance switches it to chasing or attacking. Update applies
 * gravity and runs the current state, then lets CheckPlayerDistance override it, so distance
 * checks win over a state's own transitions. An attack sets a one-frame flag that turns
 * hitCollider on for hitTimer seconds, and the enemy is destroyed once PlayerHit triggers bring
 * stamina to 0.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {

    public enum EnemyStates {
        idle,
        idleWaking,
        searching,
        attacking
    }

    public float gravityForce;

    public float idleSpeed;
    public float runSpeed;
    public float idleWaitingTime;
    public float walkingRange;

    public float followDistance;
    public float maxFollowDistance;

    public float attackDistance;
    public float timeToAttack;

    public float hitTimer;
    public Collider hitCollider;

    public int stamina = 3;

    public Animator anim;

    float auxHitTime;

    float auxIdleWaitTime;

    float gravity;
    float startingXPosition;

    public EnemyStates state;

    CharacterController controller;

    CharacterController player;

    bool idleEnter;

    bool distanceDefine;
    float targetXPosition;

    bool attackEnter;
    float auxAttackTime;

    bool attack;

    void Awake() {
        startingXPosition = transform.position.x;
        controller = GetComponent<CharacterController>();
        // Needs a scene object named Player with a CharacterController, looked up once here.
        player = GameObject.Find("Player").GetComponent<CharacterController>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "PlayerHit") {
            stamina--;
        }
    }

    void CheckIdle() {
        if (!idleEnter) {
            auxIdleWaitTime = Time.time + idleWaitingTime;
            idleEnter = true;
        }
        if (Time.time >= auxIdleWaitTime) {
            state = EnemyStates.idleWaking;
            idleEnter = false;
        }
    }

    void IdleWalk() {
        if (!distanceDefine) {
            // Picks one target per walk within walkingRange of the spawn x, so a spawn of 4 with a
            // range of 2 gives a point from 2 to 6.
            targetXPosition = Random.Range(startingXPosition - walkingRange, startingXPosition + walkingRange);
            distanceDefine = true;
        }

        if(targetXPosition >= transform.position.x) {
            controller.Move(new Vector3(idleSpeed, 0, 0));
            transform.rotation = Quaternion.Euler(transform.rotation.x, 0, transform.rotation.z);
        }
        else if(targetXPosition <= transform.position.x) {
            controller.Move(new Vector3(-idleSpeed, 0, 0));
            transform.rotation = Quaternion.Euler(transform.rotation.x, 180, transform.rotation.z);
        }
        // Snaps exactly onto the target once it is within 0.05, then goes back to waiting.
        if (Mathf.Abs(transform.position.x - targetXPosition) <= 0.05f) {
            transform.position = new Vector3(targetXPosition, transform.position.y, transform.position.z);
            state = EnemyStates.idle;
            distanceDefine = false;
        }
    }

    void StatesControll() {
        switch (state) {
            case EnemyStates.idle:
                CheckIdle();
                    break;
            case EnemyStates.idleWaking:
                    IdleWalk();
                    break;
            case EnemyStates.searching:
                    Following();
                    break;
            case EnemyStates.attacking:
                    Attaking();
                    break;
            }
        
    }

    void Attaking() {
        // Arms the wind-up timer on entry, and again after each strike.
        if (!attackEnter) {
            auxAttackTime = Time.time + timeToAttack;
            attackEnter = true;
        }
        // Leaving attackDistance drops back to chasing, though the timer check below still runs
        // this frame.
        if(Vector3.Distance(transform.position, player.transform.position) > attackDistance) {
            state = EnemyStates.searching;
            attackEnter = false;
        }
        if (Time.time >= auxAttackTime) {
            // attack is true only on the frame the timer expires, and Hit uses it to switch the
            // collider on.
            attack = true;
            attackEnter = false;
            anim.SetTrigger("Hit");
        }
        else {
            attack = false;
        }
        
    }

    void Following() {
        if (player.transform.position.x < transform.position.x) {
            controller.Move(new Vector3(-runSpeed, 0, 0));
            transform.rotation = Quaternion.Euler(transform.rotation.x, 180, transform.rotation.z);
        }
        else if (player.transform.position.x > transform.position.x) {
            controller.Move(new Vector3(runSpeed, 0, 0));
            transform.rotation = Quaternion.Euler(transform.rotation.x, 0, transform.rotation.z);
        }
        // Gives up beyond maxFollowDistance, but CheckPlayerDistance runs next in the same frame
        // and restarts the chase if the gap is within followDistance. With 5 and 8, a gap of 9
        // ends the chase and a gap of 6 continues it.
        if(Mathf.Abs(transform.position.x - player.transform.position.x) >= maxFollowDistance) {
            state = EnemyStates.idle;
        }
    }

    void Hit(bool hitting) {
        if (hitting && !hitCollider.enabled) {
            hitCollider.enabled = true;
            auxHitTime = Time.time + hitTimer; 
        }
        if(Time.time >= auxHitTime) {
            hitCollider.enabled = false;
        }
        
    }

    void GravityControll() {
        if (controller.isGrounded) {
            gravity = 0;
        }
        // Resets on the ground and then subtracts gravityForce every frame, so a grounded enemy
        // still moves down by gravityForce and stays in contact.
        gravity -= gravityForce;
    }

    void CheckPlayerDistance() {
        // The attack range uses the full 3D distance, but the follow range uses only the x gap.
        if(Vector3.Distance(transform.position, player.transform.position) <= attackDistance) {
            state = EnemyStates.attacking;
        }
        else if(Mathf.Abs(transform.position.x - player.transform.position.x) <= followDistance && state != EnemyStates.searching){
            state = EnemyStates.searching;
        }
    }
    void Update() {
        GravityControll();
        StatesControll();
        CheckPlayerDistance();
        controller.Move(new Vector3(0, gravity, 0));
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        Hit(attack);
        if(stamina == 0) {
            Destroy(gameObject);
        }
    }
}
