/*
 * Maps a character name string that matches a Name enum member to its prefab set in the Editor.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScenarioCharacterPrefabs : MonoBehaviour
{
  public GameObject elPrefab;
  public GameObject mikuPrefab;
  public GameObject realMikuPrefab;
  public GameObject smileMikuPrefab;

  public enum Name {El, Miku, RealMiku, SmileMiku};

  public GameObject Prefab(string name)
  {
    var dict = new Dictionary<string, GameObject> {
      { Name.El.ToString(), elPrefab },
      { Name.Miku.ToString(), mikuPrefab },
      { Name.RealMiku.ToString(), realMikuPrefab },
      { Name.SmileMiku.ToString(), smileMikuPrefab },
    };

    // An unknown name throws KeyNotFoundException. The dictionary is rebuilt on every call.
    return dict[name];
  }
}
