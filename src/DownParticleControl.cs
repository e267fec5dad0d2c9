using UnityEngine;
using System.Collections;

/// <summary>
/// C plays the particle and sound after delayBeforeStart, then stops the particle after duration;
/// the sound is not stopped.
/// </summary>
public class DownParticleControl : MonoBehaviour
{
    public ParticleSystem Particle;
    public float duration = 2.5f;
    public float delayBeforeStart = 0.5f;
    public AudioClip particleSound; // 파티클 재생 시 재생할 소리 (오디오 클립)

    private bool isPlaying = false;
    private AudioSource audioSource;

    // 초기화 메소드
    void Start()
    {
        // 파티클 시스템 초기화
        Particle.Stop();

        // AudioSource 컴포넌트 추가 및 설정
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = particleSound;
    }

    // 키 입력을 감지하여 파티클을 재생하는 메서드
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C) && !isPlaying)
        {
            PlayParticle();
        }
    }

    // 파티클을 재생하는 메서드
    void PlayParticle()
    {
        // Set before the delay so presses during the wait are ignored too; total lockout is
        // delayBeforeStart plus duration, 3 s by default.
        isPlaying = true;
        StartCoroutine(DelayAndPlayParticle());
    }

    // 일정 시간 후에 파티클을 재생하는 코루틴
    IEnumerator DelayAndPlayParticle()
    {
        // 일정 시간 대기
        yield return new WaitForSeconds(delayBeforeStart);

        // 파티클 시스템 재생
        Particle.Play();
        audioSource.Play(); // 소리 재생

        // 일정 시간 후에 파티클 비활성화
        StartCoroutine(DisableParticleAfterDuration());
    }

    // 일정 시간 후에 파티클을 비활성화하는 코루틴
    IEnumerator DisableParticleAfterDuration()
    {
        yield return new WaitForSeconds(duration);
        isPlaying = false;
        Particle.Stop();
    }
}
