using UnityEngine;

/// <summary>
/// 공 타격 시 효과음을 출력합니다.
/// </summary>
public class BallController : MonoBehaviour
{
    public GameObject mainCamera;

    /// <summary>
    /// Collisions with anything not tagged Ball make no sound.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // 공이 맞는 경우
        if (collision.transform.tag == "Ball")
        {
            mainCamera.GetComponent<AudioSource>().Play();
        }
    }
}
