/*
 * Runs the game-over scene. A nine-second countdown is shown rounded up. The Yes button continues.
 * The No button, Escape or the countdown running out returns to the title. The first of these sets
 * state to Decided, so later input and frames are ignored and only one scene-change coroutine
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// ゲームオーバー画面シーンの動作を実装する。

public class GameOverController : MonoBehaviour
{
  private const float countDownSeconds = 9f;

  public GameObject downImage;
  public GameObject fightImage;
  public Text countDownValueText;
  public FadePanel fadePanel;
  public AudioSource music;
  public AudioSource yesAudio;

  enum State {
    InputWaiting,  // ゲームオーバー判定後の入力待ち中。
    Decided,       // 覚悟を決めた後。
  };
  private State state;  // どの段階か。
  private float countDownValue;  // カウントダウンする値。

  private void Start()
  {
    state = State.InputWaiting;
    countDownValue = countDownSeconds;

    StartCoroutine(fadePanel.FadeIn(Constant.Scene.DefaultFadeSeconds));
  }

  private void Update()
  {
    if (state == State.Decided) return;

    // The value is decremented before this check in an earlier frame, so giving up happens one
    // frame after it passes zero.
    if (Input.GetKeyDown(KeyCode.Escape) || countDownValue < 0) {
      state = State.Decided;
      StartCoroutine(GiveUp());
    } else {
      countDownValue -= Time.deltaTime;
      UpdateCountDownValue(countDownValue);
    }
  }

  private void UpdateCountDownValue(float value)
  {
    var text = "0";
    // Zero or less shows 0. For example, 8.2 shows 9.
    if (value > 0) {
      text = Mathf.Ceil(value).ToString();
    }
    countDownValueText.text = text;
  }

  public void YesButtonPressed()
  {
    if (state == State.Decided) return;
    downImage.SetActive(false);
    fightImage.SetActive(true);
    state = State.Decided;

    StartCoroutine(Continue());
  }

  public void NoButtonPressed()
  {
    if (state == State.Decided) return;
    UpdateCountDownValue(0f);
    state = State.Decided;

    StartCoroutine(GiveUp());
  }

  private IEnumerator Continue()
  {
    music.Stop();
    yesAudio.Play();
    // Waits two seconds after yesAudio starts, then fades to black before changing scene.
    yield return new WaitForSeconds(2f);
    yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);

    Scene.PlayScenario(string.Empty);
  }

  private IEnumerator GiveUp()
  {
    yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);

    Scene.Change(Scene.SceneName.Title);
  }
}
