using System.Collections;
using UnityEngine;

/// <summary>
/// Turns to face the first "Enemy", then after a second eases back to the stored starting rotation.
/// </summary>
public class PlayerDirection : MonoBehaviour
{
    public float rotationSpeed = 720f; // 회전 속도 (도/초)
    private Quaternion originalRotation;

    void Start()
    {
        // 초기 방향 저장
        originalRotation = transform.rotation;
    }

    void Update()
    {
        // 특별한 조치가 필요하지 않으므로 여기서는 비워둡니다.
    }

    // 버튼 클릭 시 호출되는 메서드
    public void LookAtEnemyOnClick()
    {
        // Enemy 태그 적 찾기
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");

        if (enemy != null)
        {
            // 방향 계산
            Vector3 direction = (enemy.transform.position - transform.position).normalized;
            Quaternion lookRotation = Quaternion.LookRotation(direction, Vector3.up);

            // 객체의 방향 설정
            transform.rotation = lookRotation;

            // 1초 후 원래 방향으로 회전
            StopAllCoroutines();
            StartCoroutine(LookAtOriginalDirectionAfterDelay(1.0f));
        }
        else
        {
            Debug.LogWarning("No enemy found!");
        }
    }

    // 해당 방향으로 1초 흐른 뒤 원래 방향으로 회전하는 코루틴
    IEnumerator LookAtOriginalDirectionAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // 현재 방향에서 원래 방향으로 회전
        float elapsedTime = 0f;
        // Runs for about one second, whatever the rotation speed.
        while (elapsedTime < 1.0f)
        {
            // With rotationSpeed 720 the Lerp factor is above 1 at ordinary frame rates and is
            // clamped, so the return is effectively immediate.
            transform.rotation = Quaternion.Lerp(transform.rotation, originalRotation, rotationSpeed * Time.deltaTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }
}
