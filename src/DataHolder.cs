/*
 * Static properties that carry values between scenes. Only the cleared stage number is kept in
 * PlayerPrefs.
 */
using UnityEngine;

// シーンの切り替えに使う Controller からアクセスされるクラスメソッドを定義する。

public class DataHolder : MonoBehaviour
{
  private const string ClearedStageNumberKey = "ClearedStageNumber";

  public static string ScenarioName { get; set; }
  public static int StageNumber { get; set; }
  public static int ClearedStageNumber
  {
    // Returns -1 when nothing has been saved.
    get { return PlayerPrefs.GetInt(ClearedStageNumberKey, -1); }
    set {
      // Only a higher number is stored and saved at once. An equal or lower value is ignored.
      if (value > ClearedStageNumber) {
        PlayerPrefs.SetInt(ClearedStageNumberKey, value);
        PlayerPrefs.Save();
      }
    }
  }
  
  public static string StageName { get; set; }
  public static int TotalEnemyCount { get; set; }
  public static int EnemyDestroyCount { get; set; }
  public static int LeftTimeSeconds { get; set; }
}
