/*
 * Sets the volumes of a music source and an effects source, and plays one-shot effect clips on the
 * effects source. Init must run first: it applies the saved SFX and music volumes read through the
 * ScriptHandler, and only then turns on the play methods, which do nothing before it.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour
{
    [SerializeField] private AudioSource sourceMusic;
    [SerializeField] private AudioSource sourceEffect;
    [SerializeField] private AudioClip buttonClick;
    [SerializeField] private AudioClip coinLand;
    [SerializeField] private AudioClip platformClick;
    [SerializeField] private AudioClip platformChange;
    [SerializeField] private AudioClip drawLine;
    private bool isInitialized;
    private ScriptHandler scriptHandler;

    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;
        UpdateSourceEffect(scriptHandler.StorageSystem.data.SfxVolume);
        UpdateSourceMusic(scriptHandler.StorageSystem.data.MusicVolume);
        // Set last, so every play method stays silent until both saved volumes have been applied.
        isInitialized = true;
    }

    /// <summary>
    /// Changes only the effects source, leaving music untouched; callable before Init.
    /// </summary>
    public void UpdateSourceEffect(float volume)
    {
        sourceEffect.volume = volume;
    }

    public void UpdateSourceMusic(float volume)
    {
        sourceMusic.volume = volume;
    }

    public void OnClickButton()
    {
        if (isInitialized)
        {
            // PlayOneShot lets rapid clicks overlap instead of cutting each other off.
            sourceEffect.PlayOneShot(buttonClick);
        }
    }

    public void OnCoinLand()
    {
        if (isInitialized)
        {
            sourceEffect.PlayOneShot(coinLand);
        }
    }

    public void OnClickPlatform()
    {
        if (isInitialized)
        {
            sourceEffect.PlayOneShot(platformClick);
        }
    }

    public void OnChangePlatform()
    {
        if (isInitialized)
        {
            sourceEffect.PlayOneShot(platformChange);
        }
    }

    public void OnDrawLine()
    {
        if (isInitialized)
        {
            sourceEffect.PlayOneShot(drawLine);
        }
    }
}
