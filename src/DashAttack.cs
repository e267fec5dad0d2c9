/*
 * Dashes this object toward the nearest Enemy-tagged object and back. StartDashAttack picks the
 * target and records the start position and rotation, then runs Dash, which turns toward the
 * target, moves there at dashSpeed and returns at returnSpeed. Dash then restores the saved
 * position and rotation, and the isDashing flag blocks a new dash until the round trip ends.
 */
using UnityEngine;
using System.Collections;

public class DashAttack : MonoBehaviour
{
    public float dashSpeed = 6f; // 돌진 속도
    public float dashDuration = 0.5f; // 돌진 지속 시간
    public float returnSpeed = 6f; // 원래 자리로 돌아가는 속도

    private bool isDashing = false;
    private Vector3 dashDirection;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Quaternion originalRotation;

    // 돌진 공격을 실행하는 함수
    public void StartDashAttack()
    {
        // Calls during a dash are ignored, so the saved start position is not overwritten
        // mid-flight.
        if (!isDashing)
        {
            GameObject closestEnemy = FindClosestEnemy();
            if (closestEnemy != null)
            {
                dashDirection = (closestEnemy.transform.position - transform.position).normalized;
                startPosition = transform.position;
                // The target is captured once, so a moving enemy is not followed.
                targetPosition = closestEnemy.transform.position;
                originalRotation = transform.rotation;
                StartCoroutine(Dash());
            }
        }
    }

    // 가장 가까운 적을 찾는 함수
    GameObject FindClosestEnemy()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject closestEnemy = null;
        // Starting at infinity makes the first enemy the closest; with no enemies the method
        // returns null and no dash starts.
        float closestDistance = Mathf.Infinity;
        Vector3 currentPosition = transform.position;

        foreach (GameObject enemy in enemies)
        {
            float distance = Vector3.Distance(enemy.transform.position, currentPosition);
            if (distance < closestDistance)
            {
                closestEnemy = enemy;
                closestDistance = distance;
            }
        }

        return closestEnemy;
    }

    // 돌진 공격을 실행하는 코루틴
    IEnumerator Dash()
    {
        isDashing = true;

        // 적을 향해 회전
        transform.LookAt(targetPosition);

        // 단검 돌진 목표 지점으로 이동
        while (Vector3.Distance(transform.position, targetPosition) > 0.1f)
        {
            // Moves at most dashSpeed units per second, so with 6 a target 3 units away takes
            // about 0.5 s.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, dashSpeed * Time.deltaTime);
            yield return null;
        }

        transform.position = targetPosition;

        // 단검 후퇴 지점으로 이동
        while (Vector3.Distance(transform.position, startPosition) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, startPosition, returnSpeed * Time.deltaTime);
            yield return null;
        }

        transform.position = startPosition;
        transform.rotation = originalRotation; // 원래 회전 값으로 복귀
        isDashing = false;
    }
}
