/*
 * Moves its own GameObject and shows or hides it. Show sets the position before activating.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
  public Vector3 Position
  {
    set {
      transform.position = value;
    }
  }

  public void Show(Vector3 position)
  {
    Position = position;
    gameObject.SetActive(true);
  }

  public void Hide()
  {
    gameObject.SetActive(false);
  }
}
