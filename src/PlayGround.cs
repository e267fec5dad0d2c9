using UnityEngine;
using UnityEngine.SceneManagement; // SceneManager를 사용하기 위해 필요

/// <summary>
/// Space loads the "Loading" scene, which must be in the build settings.
/// </summary>
public class PlayGround : MonoBehaviour
{
    private void Update()
    {
        // 스페이스바가 눌렸는지 확인
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Loading 씬으로 이동
            SceneManager.LoadScene("Loading");
        }
    }
}
