using UnityEngine;
using System.Collections;

/// <summary>
/// Moves this object from its position to the first "Enemy", plays throw and hit sounds, hides it,
/// then moves it back.
/// </summary>
public class ArrowShoot : MonoBehaviour
{
    public GameObject daggerPrefab; // 단검 게임 오브젝트 프리팹을 연결
    public float daggerSpeed = 10f; // 단검의 속도 조절
    public float visibilityDuration = 2f; // 단검 보이는 시간 조절
    public AudioClip throwSound; // 던지는 소리 오디오 클립
    public AudioClip hitSound; // 피격 소리 오디오 클립

    private Vector3 initialPosition; // 단검의 처음 위치
    private Vector3 throwStartPosition;
    private Vector3 throwTargetPosition;
    /// <summary>
    /// Guards the whole sequence so a second Z press mid-throw is ignored.
    /// </summary>
    private bool isThrowing;
    private Renderer[] renderers;
    private AudioSource throwAudioSource;
    private AudioSource hitAudioSource;

    void Start()
    {
        // 렌더러 저장
        renderers = GetComponentsInChildren<Renderer>();

        // 오디오 소스 설정
        throwAudioSource = gameObject.AddComponent<AudioSource>();
        throwAudioSource.clip = throwSound;

        hitAudioSource = gameObject.AddComponent<AudioSource>();
        hitAudioSource.clip = hitSound;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z) && !isThrowing)
        {
            StartThrow();
        }
    }

    public void StartThrow()
    {
        if (!isThrowing)
        {
            StartCoroutine(ThrowDaggerSequence());
        }
    }

    IEnumerator ThrowDaggerSequence()
    {
        isThrowing = true;
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");

        if (enemy != null)
        {
            SetDaggerVisibility(true);
            initialPosition = transform.position;
            throwTargetPosition = enemy.transform.position;

            // 단검을 날리는 시퀀스 실행
            yield return StartCoroutine(ThrowDaggerCoroutine());

            // 단검 숨기기
            SetDaggerVisibility(false);

            // 단검을 다시 원점으로 이동
            yield return StartCoroutine(ReturnToStartPosition());

            isThrowing = false;
        }
        else
        {
            Debug.LogWarning("No enemy found!");
            isThrowing = false;
        }
    }

    IEnumerator ThrowDaggerCoroutine()
    {
        // 던지는 소리 재생
        throwAudioSource.Play();

        // 두 점 사이 거리 계산
        float distance = Vector3.Distance(transform.position, throwTargetPosition);
        // Duration follows distance: 5 units at speed 10 takes 0.5 s. Zero speed would give an
        // infinite or NaN duration.
        float duration = distance / daggerSpeed;
        float elapsedTime = 0f;

        // 단검을 날리는 시퀀스 실행
        while (elapsedTime < duration)
        {
            // t never reaches 1 inside the loop, so the position is set exactly to the target
            // afterwards.
            float t = elapsedTime / duration;
            transform.position = Vector3.Lerp(initialPosition, throwTargetPosition, t);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // 피격 소리 재생
        hitAudioSource.Play();

        // 단검이 최종 위치에 도달하면 위치를 고정
        transform.position = throwTargetPosition;
    }

    IEnumerator ReturnToStartPosition()
    {
        // 두 점 사이 거리 계산
        float distance = Vector3.Distance(transform.position, initialPosition);
        float duration = distance / daggerSpeed;
        float elapsedTime = 0f;

        // 단검을 다시 원점으로 이동
        while (elapsedTime < duration)
        {
            // Lerps from the current position each frame, so the motion eases out rather than
            // moving at constant speed; the final assignment snaps it home.
            transform.position = Vector3.Lerp(transform.position, initialPosition, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.position = initialPosition;
    }

    void SetDaggerVisibility(bool isVisible)
    {
        foreach (Renderer renderer in renderers)
        {
            renderer.enabled = isVisible;
        }
    }
}
