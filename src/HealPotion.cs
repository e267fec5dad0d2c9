using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the target, tilts it to rotationAngle on X over rotationDuration with sound, waits, then
/// hides and restores it.
/// </summary>
public class HealPotion : MonoBehaviour
{
    public GameObject targetObject;
    public float rotationAngle = 75f; // 회전 각도
    public float rotationDuration = 1f; // 회전 시간
    public float visibilityDuration = 2f; // 객체가 보이는 시간
    public float delayBeforeHide = 0.1f; // 0.1초 동안 대기 후 숨기기
    public AudioClip rotationSound; // 회전할 때 재생할 소리

    private Quaternion originalRotation;
    private Renderer[] renderers;
    private AudioSource audioSource;

    void Start()
    {
        // 객체의 원래 회전 값 저장
        originalRotation = targetObject.transform.rotation;

        // 모든 하위 객체의 렌더러 저장
        renderers = targetObject.GetComponentsInChildren<Renderer>();

        // AudioSource 컴포넌트 추가
        audioSource = gameObject.AddComponent<AudioSource>();

        // 시작 시 객체를 숨김
        SetObjectVisibility(false);
    }

    public void ShowRotateAndHide()
    {
        // Not guarded, so overlapping calls run interleaved coroutines that write the same
        // rotation.
        StartCoroutine(ShowRotateAndHideCoroutine());
    }

    IEnumerator ShowRotateAndHideCoroutine()
    {
        // 객체를 나타나게 설정
        SetObjectVisibility(true);

        // 소리 재생
        audioSource.clip = rotationSound;
        audioSource.Play();

        // 객체를 특정 각도로 회전
        Quaternion startRotation = originalRotation;
        // Keeps the starting Y and Z Euler angles and replaces only X.
        Quaternion endRotation = Quaternion.Euler(rotationAngle, startRotation.eulerAngles.y, startRotation.eulerAngles.z);

        float elapsedTime = 0f;
        while (elapsedTime < rotationDuration)
        {
            targetObject.transform.rotation = Quaternion.Lerp(startRotation, endRotation, elapsedTime / rotationDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // 소리 정지
        audioSource.Stop();

        // 일정 시간 대기
        yield return new WaitForSeconds(visibilityDuration);

        // 숨기기 전 대기
        yield return new WaitForSeconds(delayBeforeHide);

        // 객체를 숨기고 원래 회전 값으로 되돌림
        SetObjectVisibility(false);
        targetObject.transform.rotation = originalRotation;
    }

    void SetObjectVisibility(bool isVisible)
    {
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = isVisible;
        }
    }
}
