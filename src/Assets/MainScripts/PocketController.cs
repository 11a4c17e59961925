/*
 * Handles balls touching a pocket. A matching target ball is hidden and recorded in
 * MainController's shared flags, while the cue ball sets the foul flag and is stopped and moved
 * back to defaultPosition.
 */
using UnityEngine;

public class PocketController : MonoBehaviour
{
    public Vector3 defaultPosition = new Vector3(65, 86, 65);
    public GameObject whiteBall;
    public GameObject targetBalls;

    void OnCollisionEnter(Collision collision) {
        Transform[] balls = targetBalls.GetComponentsInChildren<Transform>();
        
        foreach (var target in balls) {
            if (target.name == collision.gameObject.name) {
                collision.gameObject.SetActive(false);
                // Matched target names must parse as integers, because the name is the ball's
                // index in ballsActive.
                int index = int.Parse(target.name);
                MainController.ballsActive[index] = 0;
                MainController.pocketed = true;
            }
        }
        if (whiteBall.transform.name == collision.gameObject.name) {
            MainController.fouled = true;
            whiteBall.GetComponent<Rigidbody>().Sleep();
            whiteBall.transform.position = defaultPosition;
        }
    }
}
