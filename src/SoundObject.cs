/*
 * Plays one clip on its AudioSource and calls a one-shot end action when the sound stops, either
 * through StopSound or through the auto-stop coroutine for non-looping clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SoundObject : MonoBehaviour
{
    public AudioSource audioSource;

    private Action m_endAction = null;

    public bool PlaySound( AudioClip audioClip, Action endAction, float volum = 1, bool isLoop = false )
    {
        if ( audioSource == null )
        {
            return false;
        }

        m_endAction = endAction;
        audioSource.clip = audioClip;
        audioSource.volume = volum;
        audioSource.loop = isLoop;
        audioSource.Play();

        if ( isLoop == false )
        {
            // Stopping by name cancels an earlier AutoStopSound so only one waits per object.
            StopCoroutine( "AutoStopSound" );
            StartCoroutine( "AutoStopSound" );
        }

        return true;
    }

    public bool PlaySound( string soundPath, Action endAction, float volum = 1, bool isLoop = false )
    {
        AudioClip clip = ResourcesManager.LoadAsset<AudioClip>(AssetManager.AssetBundleType.None,  soundPath );
        return PlaySound( clip, endAction, volum, isLoop );
    }

    IEnumerator AutoStopSound()
    {
        while ( audioSource.isPlaying )
        {
            // Waits the remaining clip time, for example 1.5 seconds for a 2 second clip at 0.5;
            // if the source is not playing when the coroutine starts, StopSound runs at once.
            yield return new WaitForSeconds( audioSource.clip.length - audioSource.time );
        }

        StopSound();
    }

    public void StopSound()
    {
        audioSource.Stop();

        // Cleared after the call so a second StopSound does not run it again.
        if ( m_endAction != null )
        {
            m_endAction();
            m_endAction = null;
        }
    }
}
