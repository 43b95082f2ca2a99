/*
 * Erases all PlayerPrefs on Start, so ClearedStageNumber reads -1 again.
 */
using UnityEngine;

// DataHolder の保有データをリセットする。

public class ResetDataHolder : MonoBehaviour
{
  private void Start()
  {
    PlayerPrefs.DeleteAll();

    Debug.Log("DeleteAll");
  }
}
