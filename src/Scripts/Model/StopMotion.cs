/*
 * Motion state that only logs when constructed and keeps the base class's empty hooks.
 */
using UnityEngine;

public class StopMotion : MotionAbstract
{
    public StopMotion(MainController main) {
        Debug.Log("Motion Stopped");
    }
}
