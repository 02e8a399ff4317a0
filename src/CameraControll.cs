/*
 * Eases the camera each frame toward the character, or toward a fixed boss point when isBoss is
 * set.
 */
using UnityEngine;

public class CameraControll : MonoBehaviour {
    public CharacterManager character;
    public float camMomentumSpeed;
    public bool followCharacter = true;
    public float offSetX;
    public float offSetY;
    public float offSetZ;

    public bool isBoss;

    public Transform bossCamPosition;


    void Update() {

        if (!isBoss) {
            // The offsets shift the start point, not the target, and t is a fixed per-frame
            // fraction, so with zero offsets 0.1 turns a 10-unit gap into 9.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x + offSetX, transform.position.y + offSetY, transform.position.z + offSetZ), character.transform.position, camMomentumSpeed);
        }
        else {
            transform.position = Vector3.Lerp(transform.position, bossCamPosition.position, camMomentumSpeed);
        }
    }
}
