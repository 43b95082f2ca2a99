/*
 * Runs the result screen: on start it shows the stage name, fades in, plays a jingle after
 * FirstDelay, and in parallel scores the run from DataHolder and counts up the destroy, time and
 * score texts in turn. The buttons fade out before changing scene, while Escape goes to the title
 * at once with no fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameResultController : MonoBehaviour {
    public FadePanel fadePanel;
    public Text destroyValueText;
    public Text timeValueText;
    public Text scoreValueText;
    public Text stageNameText;

    public AudioSource decideSound;
    public AudioSource countUpSound;
    public AudioSource jingleSound;

    private const float FirstDelay = 0.75f;

    void Start() {
        stageNameText.text = DataHolder.StageName; // ステージ名表示
        StartCoroutine(PlayJingle());    // アクセントジングルをFirstDelay秒後に鳴らす
        StartCoroutine(fadePanel.FadeIn(Constant.Scene.DefaultFadeSeconds));
        StartCoroutine(ShowResult());
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Scene.Change(Scene.SceneName.Title);
            return;
        }
    }

    // ボタン押下処理
    public void NextButtonPressed() {
        StartCoroutine(PlayNextScenario());  // 決定音を鳴らして次のシナリオを再生
    }

    IEnumerator PlayJingle() {
        yield return new WaitForSeconds(FirstDelay);
        jingleSound.Play();  // アクセントジングルを鳴らす
    }

    IEnumerator PlayNextScenario() {
        decideSound.Play();  // 決定音を鳴らす

        // The wait lets the decide sound be heard before the fade starts.
        yield return new WaitForSeconds(Constant.Scene.DecideWaitSeconds);
        yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);

        ScenarioPlayer.PlayNextScenario();
    }

    // リザルト終了ボタンが押下された時の処理
    public void BackToTitleButtonPressed() {
        StartCoroutine(BackToTitle());
    }

    IEnumerator BackToTitle() {
        yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);
        Scene.Change(Scene.SceneName.Title);
    }

    /// <summary>
    /// The score is 100 per destroyed enemy plus 10 per second left, e.g. 12 kills and 30 seconds
    /// give 1200 + 300 = 1500.
    /// </summary>
    IEnumerator ShowResult() {
        // 得点計算
        int score = (DataHolder.EnemyDestroyCount * 100) + (DataHolder.LeftTimeSeconds * 10);

        // ハイスコア更新
        UpdateHightScore(score);

        // 初期値セット
        destroyValueText.text = "0/" + DataHolder.TotalEnemyCount.ToString();

        yield return new WaitForSeconds(1.5f);

        string destroySuffix = "/" + DataHolder.TotalEnemyCount.ToString();
        yield return StartCoroutine(CountUp(destroyValueText, DataHolder.EnemyDestroyCount, destroySuffix));
        yield return new WaitForSeconds(0.2f);

        yield return StartCoroutine(CountUp(timeValueText, DataHolder.LeftTimeSeconds));
        yield return new WaitForSeconds(0.5f);

        // This one is not awaited because nothing follows the score count.
        StartCoroutine(CountUp(scoreValueText, score));
    }

    IEnumerator CountUp(Text text, int value, string suffix="") {
        // The step aims for about 25 ticks, so 1500 gives a step of 60, and values under 25 use a
        // step of 1. A value of 0 skips the loop and leaves the text unchanged.
        int step = (int)Mathf.Max(value / 25f, 1f);
        int count = 0;
        while (count < value) {
            countUpSound.Play();
            // The clamp keeps the last tick from overshooting: for 80 the step is 3, so 78 goes to
            // 80 instead of 81.
            count = Mathf.Clamp(count + step, 0, value);
            text.text = count.ToString() + suffix;
            yield return new WaitForSeconds(0.02f);
        }
    }

    void UpdateHightScore(int score) {
    }
}
