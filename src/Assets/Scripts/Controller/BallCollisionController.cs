using UnityEngine;

/// <summary>
/// 수구가 타겟 공을 맞추는지 감지합니다.
/// </summary>
public class BallCollisionController : MonoBehaviour
{
    public GameObject mainCamera;
    public GameObject whiteBall;
    public GameObject targetBalls;

    /// <summary>
    /// Child names under targetBalls must parse as int, because a matching name is passed to
    /// int.Parse.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // 수구가 맞추는 경우
        if (collision.transform.tag == "Ball")
        {
            mainCamera.GetComponent<AudioSource>().Play();
        }

        // 다른 공과 부딪히는 경우, 칠 수 있는 공이 맞았는지 확인
        Transform[] balls = targetBalls.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren skips inactive children, so a pocketed ball is never matched.
        foreach (Transform ball in balls)
        {
            if (ball.name == collision.gameObject.name)
            {
                MainController.SetFirstHit(int.Parse(ball.name));
            }
        }
    }
}
