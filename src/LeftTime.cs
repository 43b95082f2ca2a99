/*
 * Counts a seconds value down by frame time while counting is on and shows it as minutes:seconds
 * text. Setting Seconds refreshes the text at once, and nothing stops the count at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftTime : MonoBehaviour
{
    public Text timeText;

    private float leftSeconds = 0;
    private bool isCounting { get; set; }

    // Update is called once per frame
    void Update()
    {
        if (isCounting)
        {
            leftSeconds -= Time.deltaTime;
            UpdateText();
        }
    }

    public float Seconds
    {
        get { return leftSeconds; }
        set { leftSeconds = value; UpdateText(); }
    }

    private void UpdateText()
    {
        // Rounds up, so 0.3 s left shows 0:01 and 125.4 s becomes 126, shown as 2:06.
        int leftSeconds = Mathf.CeilToInt(this.leftSeconds);

        int minute = leftSeconds / 60;
        int second = leftSeconds % 60;

        timeText.text = minute.ToString() + ":" + second.ToString("D2");
    }

    public void Hightlight()
    {
        // Enlarges the display by 1.5 and turns the text red; repeated calls just set the same
        // values.
        transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        timeText.color = Color.red;
    }

    public void StartCount()
    {
        isCounting = true;
    }

    public void StopCount()
    {
        isCounting = false;
    }
}
