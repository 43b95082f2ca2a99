/*
 * Keeps player life as a float and shows it as text, rounded up and clamped at zero for display
 * only; life set to -2 shows 0 while Value still returns -2.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLife : MonoBehaviour
{
    public Text lifeValueText;

    private float life;

    public int Value
    {
        get { return Mathf.CeilToInt(life); }
        set {
            life = value;
            lifeValueText.text = Mathf.CeilToInt(Mathf.Max(life, 0)).ToString(); }
    }
}
