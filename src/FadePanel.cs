/*
 * Fades a full-screen black Image through its alpha from coroutines. The panel starts fully opaque
 * in Awake. FadeIn clears it and FadeOut blackens it over the given seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadePanel : MonoBehaviour
{
  private Image fadePanel;  // フェードイン/フェードアウトのための黒枠。

  private void Awake()
  {
    fadePanel = GetComponent<Image>();
    Alpha = 1;
  }

  public float Alpha
  {
    set {
      // Zero or less disables the Image instead of setting a zero alpha. Values above 1 are
      // clamped.
      if (value <= 0.0f) {
        // フェードアウト後は画面を Canvas の裏から表示するため false にする。
        fadePanel.enabled = false;
      } else {
        fadePanel.enabled = true;
        var newAlpha = Mathf.Min(value, 1f);
        fadePanel.color = new Color(0, 0, 0, newAlpha);
      }
    }
  }

  public IEnumerator FadeIn(float seconds)
  {
    var elapsed = 0f;
    while (elapsed < seconds) {
      var alpha = 1f - (elapsed / seconds);
      Alpha = alpha;

      yield return null;
      elapsed += Time.deltaTime;
    }
    // The loop ends with some alpha still left, such as 0.02, so the end value is set exactly.
    Alpha = 0f;
  }

  public IEnumerator FadeOut(float seconds)
  {
    var elapsed = 0f;
    while (elapsed < seconds) {
      var alpha = (elapsed / seconds);
      Alpha = alpha;

      yield return null;
      elapsed += Time.deltaTime;
    }
    Alpha = 1f;
  }
}
