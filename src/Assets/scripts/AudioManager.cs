/*
 * Plays short sound effects by name. Other scripts call PlayAudio through the static Instance,
 * which Awake sets. PlayAudio finds the matching AudioEntity in the inspector-filled list and
 * plays its clip once on the shared AudioSource with that entry's volume and pitch.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    [SerializeField] private AudioSource MainaudioSource;
    [SerializeField] private List<AudioEntity> audioEntities = new List<AudioEntity>();

    public enum AudioName
    {
        HoverOverButtons,
        HoverOverColors,
        ChangeColor
    }

    private void Awake()
    {
        Instance = this;
    }
    public void PlayAudio(AudioName audioName)
    {
        // With duplicate names, the first entry in list order is used.
        AudioEntity selectedAudioEntity = audioEntities.Where(p => p.audioName == audioName).FirstOrDefault();
        MainaudioSource.volume = selectedAudioEntity.Volume;
        MainaudioSource.pitch = selectedAudioEntity.Picth;
        MainaudioSource.PlayOneShot(selectedAudioEntity.AudioClip);
    }
}

[System.Serializable]
public class AudioEntity
{

    public AudioManager.AudioName audioName;
    public AudioClip AudioClip;

    [Range(0f, 1f)]
    public float Volume;

    [Range(-3f, 3f)]
    public float Picth;
}
