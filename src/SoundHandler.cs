/*
 * Plays game sounds through AudioSources added to this object, which follows the main camera.
 * Start stores the instance in self; the first Update with a main camera, or the first playClip
 * call, builds one source per chatter clip and per named clip, once. playClip starts or stops
 * sources by clip, playChatter plays a random chatter source, and pauseAll and unPauseAll freeze
 * or resume all sources through pitch.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// Class to do with Sound. One AudioSource is added per clip; playClip finds the source by
/// matching the clip.
/// </summary>

public class SoundHandler : MonoBehaviour
{
    public AudioClip[] chatterClips;
    /// <summary>
    /// Guards doAddClips so sources are added once per instance, even though Update calls it every
    /// frame.
    /// </summary>
    private bool addedClips = false;
    public static SoundHandler self;

    /// <summary>
    /// Static, so playClip and the pause methods work without a reference; sources stays null until
    /// doAddClips runs.
    /// </summary>
    private static List<AudioSource> sources;
    private static List<AudioSource> chatterSources;
    
    
    public AudioClip clip_typewriter;
    public AudioClip clip_Rocket;
    public AudioClip clip_Magnet;
    public AudioClip clip_Portal;
    public AudioClip clip_Kicker;
    public AudioClip clip_Sled;
    public AudioClip clip_Fans;
    public AudioClip clip_Smashed_1;
    public AudioClip clip_Smashed_2;
    public AudioClip clip_Failed;
    public AudioClip clip_Completed;
    public AudioClip clip_Collected;
    public AudioClip clip_ButtonPress;
    
    private void doAddClips()
    {
        if (addedClips == false)
        {
            addedClips = true;

            foreach (AudioClip ac in chatterClips)
            {
                addChatter(ac);
            }

            addSource(clip_typewriter, 1);
            addSource(clip_Rocket, 0.3f);
            addSource(clip_Magnet, 0.6f);
            addSource(clip_Portal, 0.6f);
            addSource(clip_Kicker, 1f);
            addSource(clip_Sled, 0.6f);
            addSource(clip_Fans, 1f);
            addSource(clip_Smashed_1, 1f);
            addSource(clip_Smashed_2, 1f);
            addSource(clip_Failed, 0.444f);
            addSource(clip_Completed, 1f);
            addSource(clip_Collected, 1f);
            addSource(clip_ButtonPress, 0.6f);
        }
    }


    public static void pauseAll()
    {
        foreach (AudioSource audioSource in sources)
        {
            // Pitch 0 holds playback in place instead of stopping it; unPauseAll resumes by
            // restoring pitch 1.
            audioSource.pitch = 0;
        }

        foreach (AudioSource audioSource in chatterSources)
        {
            audioSource.pitch = 0;
        }
    }

    public static void unPauseAll()
    {
        foreach (AudioSource audioSource in sources)
        {
            audioSource.pitch = 1;
        }

        foreach (AudioSource audioSource in chatterSources)
        {
            audioSource.pitch = 1;
        }
    }
    
    void Update()
    {
        if (Camera.main != null)
        {
            transform.position = Camera.main.transform.position;
            doAddClips();
        }
    }

	void Start()
    {
        self = this;
	}

    public static void playClip(AudioClip inClip, bool doPlay = true, float volumeOverride = 1)
    {
        // Builds the sources on demand when sound is requested before the first Update, provided
        // Start has already set self.
        if (sources == null && self != null)
        {
            self.doAddClips();
        }

        if (sources != null)
        {
            foreach (AudioSource audioSource in sources)
            {
                // Every source whose clip matches is played or stopped, so a clip assigned to two
                // fields triggers both sources; a null clip matches nothing.
                if (audioSource != null && inClip != null && audioSource.clip == inClip)
                {
                    if (doPlay)
                    {
                        audioSource.Play();
                    }
                    else
                    {
                        audioSource.Stop();
                    }
                }
            }
        }
    }

    public static void playChatter()
    {
        if (chatterSources != null)
        {
            // chatterSources is created only when a clip is added, so it has at least one entry
            // here, and the exclusive upper bound of Range gives an index from 0 to Count-1.
            int randomIndex = UnityEngine.Random.Range(0, chatterSources.Count);

            if (chatterSources[randomIndex] != null)
            {
                chatterSources[randomIndex].Play();

            }
        }
    }

    void addChatter(AudioClip inClip)
    {
        AudioSource newSource = this.gameObject.AddComponent<AudioSource>();
        newSource.rolloffMode = AudioRolloffMode.Linear;
        newSource.playOnAwake = false;
        newSource.clip = inClip;

        if (chatterSources == null)
        {
            chatterSources = new List<AudioSource>();
        }
        chatterSources.Add(newSource);
    }

    void addSource(AudioClip inClip, float volumeOverride = 1)
    {
        AudioSource newSource = this.gameObject.AddComponent<AudioSource>();

        newSource.rolloffMode = AudioRolloffMode.Linear;
        newSource.playOnAwake = false;
        newSource.clip = inClip;
        // Volume is fixed per source when it is added, e.g. 0.3 for the rocket clip in doAddClips.
        newSource.volume = volumeOverride;

        if (sources == null)
        {
            sources = new List<AudioSource>();
        }
        sources.Add(newSource);
    }
}
