/*
 * Moves a side-scrolling character with a CharacterController from keyboard input. Each frame,
 * Update runs jumping, horizontal movement and attack in turn, applies any pending knockback,
 * feeds the animator, then moves by moveSpeed and gravity as per-frame displacements. KnockBack
 * takes away control and sets immunity, and landing in Jumping gives both back.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour {

    public float force;
    public float jumpForce;
    public float moveForce;
    public float maxMoveSpeed;
    public float breakForce;

    public float hitTimer;
    public Collider hitTrigger;
    public float hitBackForce;

    public int enemiesKilled;
    public bool inmune;

    public Animator anim;

    float gravity;
    float moveSpeed;

    CharacterController controller;

    public bool lookingLeft;
    bool isjumping;
    bool goingDown;

    float hitTimeAux;

    public bool canControl = true;

    public int stamina = 4;

    bool hitted;


    void Awake() {
        
        controller = GetComponent<CharacterController>();
        // Turns off collisions between layers 8 and 9, and among objects on layer 8, for the whole
        // physics scene.
        Physics.IgnoreLayerCollision(8, 9);
        Physics.IgnoreLayerCollision(8, 8);
        

    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "EnemyHit" && !inmune) {
            // Only flags the hit, and Update applies the knockback later; inmune blocks further
            // hits until the next landing.
            hitted = true;
        }
    }

    void KnockBack() {
        anim.SetTrigger("Hit");
        gravity = hitBackForce;
        inmune = true;
        canControl = false;
        isjumping = true;
        // Pushes opposite to the facing direction; setting isjumping makes the next landing
        // restore control.
        if (!lookingLeft) {
            moveSpeed = -hitBackForce;
        }
        else {
            moveSpeed = hitBackForce;
        }
    }

    void MovingDirection(bool left, bool right) {
        if(left && canControl) {
            // Pushing along the current motion adds moveForce, while pushing against it uses
            // breakForce to turn around.
            if (controller.velocity.x <= 0) {
                moveSpeed -= moveForce;
            }
            else {
                moveSpeed -= breakForce;
            }
            transform.rotation = Quaternion.Euler(0, 180, 0);
            lookingLeft = true;
        }
        if(right && canControl) {
            if (controller.velocity.x >= 0) {
                moveSpeed += moveForce;
            }
            else {
                moveSpeed += breakForce;
            }
            transform.rotation = Quaternion.Euler(0, 0, 0);
            lookingLeft = false;
        }
        // Clamps to plus or minus maxMoveSpeed, so 0.25 with a max of 0.2 becomes 0.2.
        if(moveSpeed >= maxMoveSpeed || moveSpeed <= -maxMoveSpeed) {
            if (moveSpeed < 0) {
                moveSpeed = -maxMoveSpeed;
            }
            else if (moveSpeed > 0) {
                moveSpeed = maxMoveSpeed;
            }
        }
        // On the ground with no key held, speed decays by breakForce and snaps to 0 once it is
        // within 0.05 of zero.
        if(!left && !right && controller.isGrounded) {
            if(moveSpeed > 0.05f) {
                moveSpeed -= breakForce;
            }
            else if(moveSpeed < -0.05f) {
                moveSpeed += breakForce;
            }
            else {
                moveSpeed = 0;
            }
        }
    }

    void Jumping(bool jump) {

        // Zeroes gravity once at the apex so the fall starts from rest; goingDown stays set until
        // the next jump.
        if (controller.velocity.y <= 0 && !goingDown) {
            gravity = 0;
            goingDown = true;
        }
        if (controller.isGrounded) {
            gravity = 0;
        }

        if (controller.isGrounded && isjumping) {
            isjumping = false;
            canControl = true;
            inmune = false;
        }

        if (jump && !isjumping && canControl) {
            gravity = jumpForce;
            isjumping = true;
            goingDown = false;
        }

        // Applied every frame, even on the ground, so the controller keeps pressing down; a jump
        // rises jumpForce minus force on its first frame.
        gravity -= force;

        // A blocked or stopped controller drops any stored horizontal speed.
        if (controller.velocity.x == 0) {
            moveSpeed = 0;
        }
    }

    void Hit(bool hitting) {
        // While the trigger is enabled, new presses are ignored; it stays on for hitTimer seconds.
        if (hitting && canControl && !hitTrigger.enabled) {
            hitTrigger.enabled = true;
            hitTimeAux = Time.time + hitTimer;
            anim.SetTrigger("Attack");
            moveSpeed = 0;
        }
        if(Time.time >= hitTimeAux) {
            hitTrigger.enabled = false;
        }
    }
    

    void Update() {
        Jumping(Input.GetKeyDown(KeyCode.Space));
        MovingDirection((Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)),
            (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)));
        Hit(Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl));

        // KnockBack runs after MovingDirection, so its moveSpeed is used as is for this frame's
        // move and is clamped from the next frame if it exceeds maxMoveSpeed.
        if (hitted) {
            KnockBack();
            hitted = false;
        }
        // Gives the blend tree a normalised speed, so moveSpeed -0.1 with a max of 0.2 gives 0.5.
        anim.SetFloat("Blend", Mathf.Abs(moveSpeed) * 1 / maxMoveSpeed);
        anim.SetBool("Air", !controller.isGrounded);
        anim.SetFloat("JumpBlend", controller.velocity.y);
        controller.Move(new Vector3(moveSpeed , gravity, 0));
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
}
