/*
 * Setters for the dialogue box. Setting Message or Name shows the matching frame. Hiding the box
 * also hides the name frame and the waiting icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// シナリオ画面でキャラの会話を画面下部の大枠で表現するクラス。

public class MessageFrame : MonoBehaviour
{
  public GameObject frame;  // メッセージの大枠。
  public GameObject nameFrame;  // キャラ名の大枠。
  public Text messageText;  // メッセージのテキスト。
  public Text nameText;  // キャラ名のテキスト。
  public Text frontNameText;  // 手前に出すキャラ名テキスト。重なって見えないように。
  public GameObject waitingIcon;  // 入力待ち中に表示するアニメーションキャラのアイコン。

  // 会話フレームを表示するかどうか。
  public bool Visible
  {
    set {
      frame.SetActive(value);
      // Showing the frame also shows the waiting icon, so callers must hide the icon separately.
      WaitingIconVisible = value;
      if (! value) {
        nameFrame.SetActive(false);
      }
    }
  }

  // 入力待ち中アイコンを表示するかどうか。
  public bool WaitingIconVisible
  {
    set {
      waitingIcon.SetActive(value);
    }
  }

  // キャラ名。
  public string Name
  {
    set {
      nameFrame.SetActive(true);
      nameText.text = value;
      frontNameText.text = value;
    }
  }

  // メッセージ文。
  public string Message
  {
    set {
      frame.SetActive(true);
      // Turns each literal backslash-n pair in the text into the platform newline.
      messageText.text = value.Replace("\\n", Environment.NewLine);
    }
  }

  // キャラ名テキスト枠を隠す。
  public void HideNameFrame()
  {
    nameFrame.SetActive(false);
  }
}
