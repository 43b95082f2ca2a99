using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game's scenes as the start does: the scenes registered, input fed to the stand-in
/// engine frame by frame. The engine is one static world, so tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        Scenes.Register();
    }

    protected GameTest()
    {
        Host.Exceptions.Clear();
        PlayerPrefs.DeleteAll();
        DataHolder.ScenarioName = null;
        DataHolder.StageNumber = 0;
        UnityEngine.Random.InitState(1);
    }

    /// <summary>Scripts' exceptions are only logged by the engine; a test fails on any.</summary>
    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
    }

    protected static void Load(Scene.SceneName scene)
    {
        Host.LoadScene(scene.ToString());
    }

    /// <summary>Opens the Stage scene playing the scenario, as a title menu button does.</summary>
    protected static void Play(string scenario)
    {
        DataHolder.ScenarioName = scenario;
        Load(Scene.SceneName.Stage);
    }

    /// <summary>Plays a stage through its messages until READY/GO has enabled the ship.</summary>
    protected static T PlayUntilGo<T>(string scenario) where T : MonoBehaviour, IStageController
    {
        Play(scenario);
        Assert.True(ClickUntil(() => Find<T>()?.MoveEnabled == true, 10));
        return Find<T>();
    }

    protected static List<GameObject> Clones(string name)
    {
        return Host.Objects.Where(o => o.name == name + "(Clone)").ToList();
    }

    protected static string SceneName
    {
        get { return Scene.CurrentName; }
    }

    protected static T Find<T>()
    {
        return FindAll<T>().FirstOrDefault();
    }

    protected static List<T> FindAll<T>()
    {
        return Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
    }

    protected static List<string> ShownTexts()
    {
        return FindAll<Text>().Where(t => t.enabled).Select(t => t.text).Where(t => t.Length > 0).ToList();
    }

    protected static Button ShownButton(string label)
    {
        return FindAll<Button>().Single(b => b.GetComponentInChildren<Text>().text == label);
    }

    protected static void Click(float x = 640, float y = 360)
    {
        Host.Press(x, y);
        Host.Frame();
        Host.Release();
        Host.Frame();
    }

    protected static void PressKey(KeyCode key)
    {
        Host.PressKey(key);
        Host.Frame();
    }

    /// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
    protected static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (var frames = (int)(maxSeconds / Time.deltaTime); frames > 0; frames--)
        {
            if (condition())
            {
                return true;
            }
            Host.Frame();
        }
        return condition();
    }

    /// <summary>Clicks through the messages until the condition holds.</summary>
    protected static bool ClickUntil(Func<bool> condition, float maxSeconds)
    {
        return RunUntil(() =>
        {
            if (!condition() && FindAll<MessageFrame>().Any(f => f.waitingIcon.activeInHierarchy))
            {
                Click();
            }
            return condition();
        }, maxSeconds);
    }
}
