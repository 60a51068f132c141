/*
 * Plays the AudioSource on the key's own object.
 */
using UnityEngine;

public class PianoKey : MonoBehaviour
{
    public void PlayEffect()
    {
        GetComponent<AudioSource>().Play();
    }
}
