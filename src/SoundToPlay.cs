/*
 * Plays one clip picked at random from mClip when the object wakes.
 */
using UnityEngine;

public class SoundToPlay : MonoBehaviour
{
    public AudioClip[] mClip;

    private void Awake()
    {
        GetComponent<AudioSource>().clip = mClip[Random.Range(0, mClip.Length)];
        GetComponent<AudioSource>().Play();
    }
}
