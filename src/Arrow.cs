/*
 * Draws an arrow out of two child objects, a shaft and a head, that start hidden and are shown or
 * hidden together. Draw places both pieces in the XY plane so that the arrow runs from the given
 * position along the given angle.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public GameObject arrowHead;
    public GameObject arrowBar;

    void Start()
    {
        Visible = false;
    }

    public bool Visible
    {
        set
        {
            arrowHead.SetActive(value);
            arrowBar.SetActive(value);
        }
    }

    /// <summary>
    /// The vector from degree + 180 is the reverse of the arrow's direction, and subtracting
    /// multiples of it moves forward along degree. For degree 0 and length 2, the shaft centre
    /// lands at position + (1,0,0), the head lands at position + (2,0,0), and the shaft's x scale
    /// becomes 40.
    /// </summary>
    public void Draw(Vector3 position, float degree, float length)
    {
        // 矢印の向きを求める
        var radian = (degree + 180) * Mathf.Deg2Rad;
        var unitVector = new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0);

        // 角度を求める
        var rotation = Quaternion.AngleAxis(degree, Vector3.forward);

        // 矢柄の描画位置
        var diffBar = -(length / 2) * unitVector;
        arrowBar.transform.position = position + diffBar;
        arrowBar.transform.rotation = rotation;
        arrowBar.transform.localScale = new Vector3(20 * length, 1, 1);

        // 矢の描画位置
        var diffHead = -length * unitVector;
        arrowHead.transform.position = position + diffHead;
        arrowHead.transform.rotation = rotation;
    }
}
