/*
 * Shows a defeat screen once any Player-tagged object's PS component has HP at or below zero.
 * Start hides the panel, images, text and button and zeroes their alpha. Update checks every
 * frame, enables them and starts FadeOut. FadeOut stops every active audio source, waits one
 * second, plays DefeatSound and raises the shared alpha to opaque over fadeDuration.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerHPZero : MonoBehaviour
{
    public PS player; // Reference to the player's PS script
    public Image panel; // A black rectangle to display upon defeat
    public Image buttonUI;
    public Image Defeat;
    public Text text;
    public Button button;
    public float fadeDuration = 1.0f; // Duration for the fade effect
    /// <summary>
    /// Starts at zero, so the elements begin fully transparent, and is only ever raised.
    /// </summary>
    private float currentAlpha;
    private float targetAlpha = 1.0f; // Opaque
    private bool isFading;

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
    }

    private void Update()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject playerObj in players)
        {
            PS playerScript = playerObj.GetComponent<PS>();

            // isFading is never reset, so the defeat sequence runs once even if several players
            // qualify or HP stays at zero.
            if (playerScript != null && playerScript.HP <= 0 && !isFading)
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
            // Reuses the source added in Start, so it plays at musicVolume.
            audioSource.clip = DefeatSound;
            audioSource.Play();
        }
        else
        {
            Debug.LogError("DefeatSound is null! Please assign an audio clip.");
        }

        // Each frame adds deltaTime over fadeDuration; with 1.0 at 60 frames per second that is
        // about 0.017, reaching 1 in about 60 frames, and Clamp01 makes it land exactly on 1 so
        // the loop ends.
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
        // Includes this component's own source; the defeat clip is started after this call and the
        // wait, so it is not cut off.
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
        foreach (AudioSource audioSource in allAudioSources)
        {
            audioSource.Stop();
        }
    }
}
