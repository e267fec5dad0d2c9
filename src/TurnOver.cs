/*
 * Shows a fading end screen after the player's cycle reaches 6. Update latches cycleReached and
 * makes the button interactable. OnButtonClick, registered in Start, enables the hidden panel,
 * images and text and starts FadeOut. FadeOut stops every active audio source, waits one second,
 * plays DefeatSound and raises the shared alpha from zero to opaque over fadeDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using MyDice.Players;

public class TurnOver : MonoBehaviour
{
    public Player player;
    public Image panel; // A black rectangle to display upon defeat
    public Image buttonUI;
    public Image Defeat;
    public Text text;
    public Button button;
    public float fadeDuration = 1.0f; // Duration for the fade effect
    private float currentAlpha;
    private float targetAlpha = 1.0f; // Opaque
    private bool isFading;
    /// <summary>
    /// Latches once cycle has equalled 6 and is never cleared, so later cycle values do not undo
    /// it.
    /// </summary>
    private bool cycleReached;

    [Range(0f, 1f)]
    public float musicVolume = 0.3f;

    public AudioClip DefeatSound;
    private AudioSource audioSource;
    void Start()
    {
        panel.enabled = false;
        buttonUI.enabled = false;
        Defeat.enabled = false;
        text.enabled = false;
        button.interactable = false;

        Color panelColor = panel.color;
        panelColor.a = currentAlpha;
        panel.color = panelColor;

        Color ButtonUIColor = buttonUI.color;
        ButtonUIColor.a = currentAlpha;
        buttonUI.color = ButtonUIColor;

        Color DefeatColor = Defeat.color;
        DefeatColor.a = currentAlpha;
        Defeat.color = DefeatColor;

        Color textColor = text.color;
        textColor.a = currentAlpha;
        text.color = textColor;

        // AudioSource 추가
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = musicVolume; // 볼륨 설정

        // 버튼 클릭 이벤트에 OnButtonClick 메서드 추가
        button.onClick.AddListener(OnButtonClick);
    }

    private void Update()
    {
        // An equality test, so cycle must be exactly 6 on some frame for the button to unlock.
        if (player.cycle == 6 && !cycleReached)
        {
            cycleReached = true;
            button.interactable = true;
        }
    }

    public void OnButtonClick()
    {
        // Clicks before the cycle is reached or after fading has begun do nothing, so the fade
        // starts only once.
        if (cycleReached && !isFading)
        {
            panel.enabled = true;
            buttonUI.enabled = true;
            Defeat.enabled = true;
            text.enabled = true;
            button.interactable = true;

            isFading = true;
            StartCoroutine(FadeOut());
        }
    }

    System.Collections.IEnumerator FadeOut()
    {
        // 배경 음악 멈추기
        StopAllAudioSources();

        // 1초 후에 재생음악으로 변경
        yield return new WaitForSeconds(1f);

        // DefeatSound 재생
        if (DefeatSound != null)
        {
            audioSource.clip = DefeatSound;
            audioSource.Play();
        }
        else
        {
            Debug.LogError("DefeatSound is null! Please assign an audio clip.");
        }

        // With fadeDuration 1.0 at 60 frames per second, alpha grows about 0.017 per frame and
        // reaches 1 in about 60 frames; Clamp01 stops it exactly at 1 so the loop ends.
        while (currentAlpha < targetAlpha)
        {
            currentAlpha += Time.deltaTime / fadeDuration;
            currentAlpha = Mathf.Clamp01(currentAlpha);

            Color panelColor = panel.color;
            panelColor.a = currentAlpha;
            panel.color = panelColor;

            Color ButtonUIColor = buttonUI.color;
            ButtonUIColor.a = currentAlpha;
            buttonUI.color = ButtonUIColor;

            Color DefeatColor = Defeat.color;
            DefeatColor.a = currentAlpha;
            Defeat.color = DefeatColor;

            Color textColor = text.color;
            textColor.a = currentAlpha;
            text.color = textColor;

            yield return null;
        }
    }

    void StopAllAudioSources()
    {
        // Also stops this object's own source; DefeatSound is started later, after the wait, so it
        // is not cut off.
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
        foreach (AudioSource audioSource in allAudioSources)
        {
            audioSource.Stop();
        }
    }
}
