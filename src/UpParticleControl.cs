using UnityEngine;
using System.Collections;

/// <summary>
/// Public entry for a timed particle with sound; ignored while a previous run is still within
/// duration.
/// </summary>
public class UpParticleControl : MonoBehaviour
{
    public ParticleSystem Particle;
    public float duration = 3f;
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

    // 파티클을 재생하는 메서드
    public void PlayParticle()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            Particle.Play();
            audioSource.Play(); // 소리 재생
            StartCoroutine(DisableParticleAfterDuration());
        }
    }

    // 시간 지연 후 파티클을 비활성화하는 코루틴
    IEnumerator DisableParticleAfterDuration()
    {
        yield return new WaitForSeconds(duration);
        isPlaying = false;
        Particle.Stop();
    }
}
