using UnityEngine;

/// <summary>
/// Plays the level's sounds at start and after each reset.
/// </summary>
public class AudioOnStart : MonoBehaviour
{
    public static AudioOnStart instance;

    public string[] sounds;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        PlayInitialAudio();
    }

    public void PlayInitialAudio()
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            AudioController.Play(sounds[i]);
        }
    }
}
