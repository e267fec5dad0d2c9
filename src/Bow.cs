using UnityEngine;
using System.Collections;

/// <summary>
/// Z shows the renderer for visibleDuration seconds. Pressing Z again while shown starts another
/// coroutine, and the earlier one hides it early.
/// </summary>
public class Bow : MonoBehaviour
{
    public float visibleDuration = 2f; // 객체가 보이는 시간 (초)
    private Renderer objectRenderer;

    void Start()
    {
        objectRenderer = GetComponent<Renderer>();
        objectRenderer.enabled = false; // 객체를 시작할 때 보이지 않도록 설정
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z)) // Z 키가 눌렸을 때
        {
            ShowTemporarily(); // 객체를 일시적으로 보여줌
        }
    }

    public void ShowTemporarily()
    {
        StartCoroutine(ShowTemporarilyCoroutine());
    }

    IEnumerator ShowTemporarilyCoroutine()
    {
        objectRenderer.enabled = true; // 객체를 화면에 보여줌
        yield return new WaitForSeconds(visibleDuration); // 2초 동안 대기
        objectRenderer.enabled = false; // 객체를 다시 숨김
    }
}
