/*
 * Holds the static scene-switching helpers that the rest of the game calls. Scenes are loaded by
 * the names of the SceneName members, and PlayScenario reaches a scenario by way of DataHolder
 * before loading the Stage scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene : MonoBehaviour
{
    public const string PreviousScenario = "";

    public enum SceneName
    {
        Title = 0,
        Stage,
        GameResult,
        GameOver,
    }

    /// <summary>
    /// シーンを変更する
    /// </summary>
    /// <param name="name">シーン名</param>
    public static void Change(SceneName name)
    {
        // The scene is loaded by the enum member's name, so each member must match a scene name in
        // the build.
        SceneManager.LoadScene(name.ToString());
    }

    public static string CurrentName
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }

    // 外部インターフェース
    public static void PlayScenario(string name = "")
    {
        // An empty name leaves the stored scenario as it was and only reloads the Stage scene.
        if (!string.IsNullOrEmpty(name))
        {
            DataHolder.ScenarioName = name;
        }
        Change(SceneName.Stage);
    }
}
