/*
 * Motion state after a shot. Each physics step it pulls any ball above height 87 down by one unit.
 * Once the white ball and every target ball have stopped, it calls TurnToPlayer(0) and replaces
 * MainController's motion with a new ReadyMotion.
 */
using UnityEngine;

public class AfterMotion : MotionAbstract
{
    private GameObject cue;
    private GameObject whiteBall;
    private GameObject targetBalls;
    private Vector3 cueOffset;
    private Quaternion cueRotation;

    public AfterMotion(MainController main) {
        cue = main.cue;
        whiteBall = main.whiteBall;
        targetBalls = main.targetBalls;
    }

    public override void FixedUpdate(MainController main) {
        // Fix Balls Outside While Shooting
        if (whiteBall.transform.position.y > 87) {
            // Moves one unit per FixedUpdate rather than snapping, so a ball well above 87 needs
            // several steps to come back.
            whiteBall.transform.position += new Vector3(0, -1, 0);
        }
        // GetComponentsInChildren<Transform> includes targetBalls' own transform, so the parent
        // object is pulled down too.
        foreach (Transform target in targetBalls.GetComponentsInChildren<Transform>()) {
            if (target.position.y > 87) {
                target.position += new Vector3(0, -1, 0);
            }
        }

        // ReadyMotion when none of balls are moving
        if (whiteBall.GetComponent<Rigidbody>().velocity != Vector3.zero) {
            return;
        }
        // Unity's != on Vector3 uses a small tolerance, so this loop and the white-ball check
        // above treat near-zero velocity as stopped; the first moving ball ends the step early.
        foreach (Rigidbody rb in targetBalls.GetComponentsInChildren<Rigidbody>()) {
            if (rb.velocity != Vector3.zero) {
                return;
            }
        }
        main.TurnToPlayer(0);
        main.motion = new ReadyMotion(main);
    }

    public override void LateUpdate(MainController main) {
        Debug.Log("nothing");
    }
}
