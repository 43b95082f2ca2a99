/*
 * Write-only wrappers for a Button's interactable flag and its child Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
  public Button button;  // 本体。

  // ボタンの操作可能状態。
  public bool Enabled
  {
    set {
      button.interactable = value;
    }
  }

  // ボタンの文字列。
  public string Name
  {
    set {
      button.GetComponentInChildren<Text>().text = value;
    }
  }
}
