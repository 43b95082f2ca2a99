/*
 * Coroutines that ramp an AudioSource's volume linearly over the given seconds, one step per
 * frame, starting from its current volume and restoring that volume at the end.
 */
using UnityEngine;
using System.Collections;

public static class Audio
{
  // 音楽をフェードインする。
  public static IEnumerator FadeInMusic(AudioSource music, float seconds, float firstVolumeRatio = 0f)
  {
    yield return FadeMusic(music, seconds, true, firstVolumeRatio);
  }

  // 音楽をフェードアウトする。
  public static IEnumerator FadeOutMusic(AudioSource music, float seconds)
  {
    yield return FadeMusic(music, seconds, false, 0f);
  }

  private static IEnumerator FadeMusic(AudioSource music, float seconds, bool fadeIn, float firstVolumeRatio)
  {
    var maxVolume = music.volume;

    var elapsed = 0f;
    while (elapsed < seconds) {
      var secondsRatio = elapsed / seconds;
      // Fade-in climbs from firstVolumeRatio to 1 of the start volume, so ratio 0.5 at half time
      // gives 0.75. Fade-out falls from 1 toward 0.
      var ratio = fadeIn ? firstVolumeRatio + (1f- firstVolumeRatio) * secondsRatio : (1f - secondsRatio);
      music.volume = maxVolume * ratio;

      yield return null;
      elapsed += Time.deltaTime;
    }

    // A fade-out stops the source first and then resets the volume, so the next Play starts at
    // full level.
    if (! fadeIn) {
      music.Stop();
    }
    music.volume = maxVolume;
  }
}
