using UnityEngine;

/// <summary>
/// Plays one of two clips on a single source; a new request cuts off the one playing.
/// </summary>
public class ButtonSound : MonoBehaviour
{
    public AudioClip DoorOpenSound; // 버튼의 Up 애니메이션 클릭 시 재생할 소리
    public AudioClip DoorBellSound; // 버튼의 Down 애니메이션 클릭 시 재생할 소리
    private AudioSource audioSource; // 소리를 재생하기 위한 오디오 소스 컴포넌트

    void Start()
    {
        // AudioSource 컴포넌트 추가
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayDoorOpenSoundSound()
    {
        PlaySound(DoorOpenSound);
    }

    public void PlayDoorBellSoundSound()
    {
        PlaySound(DoorBellSound);
    }

    void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
