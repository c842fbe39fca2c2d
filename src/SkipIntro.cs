/*
 * Lets any key skip the intro, jumping every listed animation to skipToTime. After a skip, the
 * component disables itself so it acts only once, then fades out the audio.
 */
using System.Collections;

using UnityEngine;

public class SkipIntro : MonoBehaviour
{
    public Animation[] animations;
    public float skipToTime;

    public void Update()
    {
        // Keys are ignored while Time.time is below 0.5 seconds and once skipToTime has passed.
        if (Time.time < 0.5f) return;

        if (Time.time >= skipToTime) return;

        if (Input.anyKey) {
            foreach (var anim in animations) {
                anim[anim.clip.name].time = skipToTime;
            }

            enabled = false;
            StartCoroutine(SceneOver());
        }
    }

    private static IEnumerator SceneOver()
    {
        var end = Time.time + 1.0f;

        while (Time.time < end) {
            // Fades the volume linearly from 1 to 0 over one second; halfway it is 0.5.
            AudioListener.volume = end - Time.time;
            yield return null;
        }

        end = Time.time + 2.0f;
        while (Time.time < end) {
            yield return null;
        }
    }

    public void LoadMenu()
    {
        Application.LoadLevel("menu new");
    }
}
