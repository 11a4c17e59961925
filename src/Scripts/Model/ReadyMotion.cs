/*
 * Waiting state before a shot: construction shows the cue again, and each hook only calls the
 * empty base version, so the state does nothing per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyMotion : MotionAbstract
{
    private GameObject cue;

    // Distance between cue and a whiteBall during motion
    private Vector3 distance;

    public ReadyMotion(MainController main) {
        cue = main.cue;
        cue.SetActive(true);
    }

    public override void Update(MainController main) {
        base.Update(main);
    }

    public override void FixedUpdate(MainController main) {
        base.FixedUpdate(main);
    }

    public override void LateUpdate(MainController main) {
        base.LateUpdate(main);
    }
}
