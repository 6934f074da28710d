/*
 * Plays a clip on an AudioSource, doing nothing if either is null. A looping clip replaces the
 * source's own clip, while a one-shot plays over whatever is already playing.
 */
using UnityEngine;

public static class AudioExtensions
{
    public static void PlayClip(this AudioSource audio, AudioClip clip, bool isLoop = false)
    {
        if (audio == null)
            return;

        if (clip == null)
            return;

        if (isLoop)
        {
            audio.clip = clip;
            audio.Play();
            audio.loop = true;
        }
        else
        {
            audio.PlayOneShot(clip);
        }
    }
}
