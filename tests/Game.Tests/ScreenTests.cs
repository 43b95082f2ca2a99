/*
 * Checks the menu and end screens: the title menu built from the cleared-stage record, the result
 * count-up, and the game-over countdown. Buttons are pressed by invoking their onClick event
 * directly. Scene changes are waited for with RunUntil, except where Escape changes the scene
 * within the same frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    static string[] MenuLabels()
    {
        // This reads every MenuButton clone from Host.Objects, active or not, so labels of buttons
        // not yet shown are included, and so are empty ones.
        return Host.Objects.Where(o => o.name == "MenuButton(Clone)").Select(o => o.transform.GetChild(0).GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void WithNoRecordTheMenuHasOneStartButtonAfterTheLaunch()
    {
        Load(Scene.SceneName.Title);
        Host.Frame();
        Assert.Contains("Version " + Application.version, ShownTexts());
        // No menu buttons are shown until the first click after the launch.
        Assert.Empty(FindAll<MenuButton>());

        Click();
        Assert.True(RunUntil(() => FindAll<MenuButton>().Count == 5, 4));
        Assert.Equal("ゲーム開始", FindAll<Button>()[0].GetComponentInChildren<Text>().text);
        // With no record, only the start button is interactable out of the five.
        Assert.Equal(1, FindAll<Button>().Count(b => b.interactable));

        ShownButton("ゲーム開始").onClick.Invoke();
        Assert.True(RunUntil(() => SceneName == "Stage", 1));
        Assert.Equal("prologue", DataHolder.ScenarioName);
    }

    [Fact]
    public void WithARecordTheMenuOffersTheClearedStagesTheNextOneAndTheStart()
    {
        DataHolder.ClearedStageNumber = 1;
        Load(Scene.SceneName.Title);
        Host.Frame();
        // With stage 1 cleared, the menu offers stages 1 and 2 and the restart; the last two
        // labels are empty.
        Assert.Equal(new[] { "ステージ１", "ステージ２", "最初から", "", "" }, MenuLabels());

        Click();
        Assert.True(RunUntil(() => FindAll<MenuButton>().Count == 5, 4));
        ShownButton("ステージ２").onClick.Invoke();
        Assert.True(RunUntil(() => Find<NormalStageController>() != null, 2));
        Assert.Equal(2, DataHolder.StageNumber);

        DataHolder.ClearedStageNumber = 5;
        Load(Scene.SceneName.Title);
        Host.Frame();
        // With five stages cleared, the labels stop at stage 4, then the restart.
        Assert.Equal(new[] { "ステージ１", "ステージ２", "ステージ３", "ステージ４", "最初から" }, MenuLabels());
        PressKey(KeyCode.Escape);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TheResultCountsUpTheScoreAndItsButtonsLeave()
    {
        DataHolder.StageName = "ステージ１";
        DataHolder.ScenarioName = "boss1";
        DataHolder.TotalEnemyCount = 5;
        DataHolder.EnemyDestroyCount = 3;
        DataHolder.LeftTimeSeconds = 42;
        Load(Scene.SceneName.GameResult);
        Host.Run(5);
        Assert.Contains("ステージ１", ShownTexts());
        Assert.Contains("3/5", ShownTexts());
        Assert.Contains("42", ShownTexts());
        Assert.Contains("720", ShownTexts());

        ShownButton("次へ").onClick.Invoke();
        Assert.True(RunUntil(() => SceneName == "Stage", 1));
        Assert.Equal("stage2", DataHolder.ScenarioName);

        Load(Scene.SceneName.GameResult);
        ShownButton("タイトルへ").onClick.Invoke();
        Assert.True(RunUntil(() => SceneName == "Title", 1));

        Load(Scene.SceneName.GameResult);
        PressKey(KeyCode.Escape);
        // Escape changes the scene within the frame, so no waiting is needed here.
        Assert.Equal("Title", SceneName);
    }

    [Fact]
    public void GameOverContinuesTheSameScenarioOrGivesUp()
    {
        DataHolder.ScenarioName = "stage3";
        Load(Scene.SceneName.GameOver);
        Host.Frame();
        Assert.Contains("9", ShownTexts());
        Host.Run(1);
        // The countdown shown drops from 9 to 8 after one second.
        Assert.Contains("8", ShownTexts());
        ShownButton("はい").onClick.Invoke();
        Assert.True(RunUntil(() => SceneName == "Stage", 3));
        Assert.Equal("stage3", DataHolder.ScenarioName);

        Load(Scene.SceneName.GameOver);
        ShownButton("いいえ").onClick.Invoke();
        Assert.True(RunUntil(() => SceneName == "Title", 1));

        Load(Scene.SceneName.GameOver);
        PressKey(KeyCode.Escape);
        Assert.True(RunUntil(() => SceneName == "Title", 1));

        Load(Scene.SceneName.GameOver);
        // With no input, nothing happens for 8.9 seconds, and the scene turns to Title within the
        // next second.
        Assert.False(RunUntil(() => SceneName == "Title", 8.9f));
        Assert.True(RunUntil(() => SceneName == "Title", 1));
    }
}
