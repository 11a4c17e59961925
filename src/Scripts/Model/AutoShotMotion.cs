using UnityEngine;

/// <summary>
/// One-step shot: applies the force in the first physics step, hides the cue and switches to
/// AfterMotion, so the force is added only once.
/// </summary>
public class AutoShotMotion : MotionAbstract
{
    private GameObject cue;
    private GameObject whiteBall;

    // Distance between cue and a whiteBall
    private const float MIN_DISTANCE = 200f;
    // Shot Force Magnification
    private const float SHOT_SPEED = 100f;
    // Cue moving speed for back and forth swing
    private const float MOVE_SPEED = 30f;

    // Shot Input Value
    private float power;
    // Shot Direction
    private Quaternion angle;

    public AutoShotMotion(MainController main, float direction, float shotPower) {
        cue = main.cue;
        whiteBall = main.whiteBall;

        // Input is capped at 100 and then scaled by 100. A shotPower of 50 gives a force of 5000,
        // and the maximum is 10000.
        if (shotPower > SHOT_SPEED) {
            shotPower = SHOT_SPEED;
        }
        power = shotPower * SHOT_SPEED;
        // direction is a yaw in degrees around the vertical axis, and 0 shoots along +Z.
        angle = Quaternion.AngleAxis(direction, Vector3.up);
    }

    public override void FixedUpdate(MainController main) {
        Vector3 direction = angle * Vector3.forward;
        whiteBall.GetComponent<Rigidbody>().AddForce(direction * power);
        cue.SetActive(false);
        main.motion = new AfterMotion(main);
    }
}
