/*
 * Drives a boss life gauge made of two images: a solid bar and a lagging translucent bar. Other
 * code sets Ratio, and each frame Update moves an internal ratio toward it at a fixed rate. One
 * bar then follows that internal ratio and the other jumps straight to Ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossLife : MonoBehaviour
{
    public Image barImage;
    public Image alphaBarImage;

    public float Ratio { get; set; }

    /// <summary>
    /// Gauge fraction per second that the lagging value moves; a drop from 1.0 to 0.7 takes 2
    /// seconds to catch up.
    /// </summary>
    const float Acceleration = 0.15f;
    float firstWidth;
    /// <summary>
    /// Starts at 0, so a gauge whose Ratio starts at 1 fills up over about 6.7 seconds.
    /// </summary>
    float targetRatio;
    float alphaRatio;

    void Start()
    {
        // The bar's starting x scale is taken as a full gauge, so Ratio 1 means this width.
        firstWidth = barImage.transform.localScale.x;
    }

    void Update()
    {
        // 残量がリバウンドする場合、リバウンド補正を行う
        var diff = Ratio - targetRatio;
        // When rising, the solid bar grows slowly behind the translucent one; when falling, the
        // solid bar drops at once and the translucent one trails.
        if (diff > 0)
        {
            targetRatio = Mathf.Min(targetRatio + Acceleration * Time.deltaTime, Ratio);
            UpdateBar(targetRatio, Ratio);
        }
        else
        {
            // 残量が減少する場合の処理
            targetRatio = Mathf.Max(targetRatio - Acceleration * Time.deltaTime, Ratio);
            UpdateBar(Ratio, targetRatio);
        }
    }

    /// <summary>
    /// Negative ratios are clamped to 0, so the bars never get a negative width.
    /// </summary>
    void UpdateBar(float ratio, float alphaRatio)
    {
        // 動きに合わせてゲージを調整
        barImage.transform.localScale = new Vector3(firstWidth * Mathf.Max(ratio, 0), barImage.transform.localScale.y, 1);
        alphaBarImage.transform.localScale = new Vector3(firstWidth * Mathf.Max(alphaRatio, 0), barImage.transform.localScale.y, 1);
    }
}
