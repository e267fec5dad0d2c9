using UnityEngine;

/// <summary>
/// C throws this object toward the enemy, plays the hit sound on arrival, hides it and returns it
/// to where the throw began.
/// </summary>
public class ThrowPotion : MonoBehaviour
{
    public Transform player;
    public Transform enemy; // 적 객체의 위치
    public float speed = 10f; // 객체 이동 속도
    public AudioClip throwSound; // 던지는 소리 오디오 클립
    public AudioClip hitSound; // 피격 소리 오디오 클립

    private Vector3 originalPosition;
    private bool isThrowing = false;
    private Renderer objectRenderer;
    private AudioSource audioSource;

    void Start()
    {
        objectRenderer = GetComponent<Renderer>();
        audioSource = gameObject.AddComponent<AudioSource>();
        objectRenderer.enabled = false; // 객체를 시작할 때 보이지 않도록 설정
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C) && !isThrowing) // C 키가 눌렸을 때
        {
            StartThrow(); // 객체를 던짐
        }

        if (isThrowing)
        {
            // 원래 위치에서 적 객체의 위치로 물체를 이동시킴
            transform.position = Vector3.MoveTowards(transform.position, enemy.position, speed * Time.deltaTime);

            // 물체가 적 객체의 위치에 도달했는지 확인
            if (Vector3.Distance(transform.position, enemy.position) < 0.1f)
            {
                EndThrow();
            }
        }
    }

    private void StartThrow()
    {
        originalPosition = transform.position; // 원래 위치 저장
        objectRenderer.enabled = true; // 객체를 화면에 보여줌
        audioSource.clip = throwSound;
        audioSource.Play();
        isThrowing = true;
    }

    private void EndThrow()
    {
        // 적 객체에 닿았을 때 물체를 숨기고 원래 위치로 돌아감
        audioSource.clip = hitSound;
        audioSource.Play();
        objectRenderer.enabled = false; // 객체를 다시 숨김
        transform.position = originalPosition; // 원래 위치로 돌아감
        isThrowing = false;
    }
}
