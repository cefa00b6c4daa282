/*
 * Holds the game's audio sources and has one play method per sound. Each method starts its source
 * only when that source is not already playing, so calls made during playback are ignored and do
 * not restart the clip.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SoundController : MonoBehaviour
{
    public AudioSource GoldSound;
    public AudioSource KillSound1;
    public AudioSource MonsterLaughter;
    public AudioSource BoxingSound1;
    public AudioSource Winsound;
    public List<AudioSource> AttackingSounds;
    public List<AudioSource> voiceClip;
    public AudioSource Backtrack;
    public AudioSource Backtrack2;



    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
      

    }

    public void playback()
    {
        if (Backtrack.isPlaying == false)
        { Backtrack.Play(); }
    }

    public void playback2()
    {
        if (Backtrack2.isPlaying == false)
        { Backtrack2.Play(); }
    }

    public void playGoldSound()
    {
        if (GoldSound.isPlaying == false)
        { GoldSound.Play(); }
    }

    public void playKillSound()
    {
        if (KillSound1.isPlaying == false)
        { KillSound1.Play(); }
    }

    public void PlayMonsterLaughter()
    {
        if (MonsterLaughter.isPlaying == false)
        { MonsterLaughter.Play(); }
    }

    public void PlayBoxingSound()
    {
       
            if (BoxingSound1.isPlaying == false )
            { BoxingSound1.Play(); }
        
    }

    public void AttackingSound()
    {
        // A new attack sound is picked only when none of the first three is playing. The integer
        // Random.Range excludes its upper bound, so the pick is 0, 1 or 2, and the list needs at
        // least three entries.
        if (AttackingSounds[0].isPlaying == false && AttackingSounds[1].isPlaying == false && AttackingSounds[2].isPlaying == false)
        {
            int i = UnityEngine.Random.Range(0, 3);
            AttackingSounds[i].Play();
        }
    }

    public void WinSound()
    {
        if (Winsound.isPlaying == false)
        { Winsound.Play(); }
    }

    public void playVoice(int i)
    {
        // The index must be within voiceClip; the null check only covers an empty slot in the
        // list.
        if (voiceClip[i] != null)
        {
            if (voiceClip[i].isPlaying == false)
                voiceClip[i].Play();
        }
    }
}
