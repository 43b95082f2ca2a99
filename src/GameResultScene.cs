using UnityEngine;

/// <summary>
/// The GameResult scene: the stage's name, destroyed enemies, time left and score.
/// </summary>
public static class GameResultScene
{
    public static void Build()
    {
        Scenes.Camera("Main Camera", "MainCamera");
        var canvas = Scenes.Create("Canvas").transform;
        var result = Scenes.Create<GameResultController>("GameResultController");

        result.stageNameText = Scenes.Text("StageName", canvas);
        Scenes.Text("DestroyLabel", canvas, "撃破数");
        result.destroyValueText = Scenes.Text("DestroyValue", canvas);
        Scenes.Text("TimeLabel", canvas, "残り時間");
        result.timeValueText = Scenes.Text("TimeValue", canvas);
        Scenes.Text("ScoreLabel", canvas, "スコア");
        result.scoreValueText = Scenes.Text("ScoreValue", canvas);
        Scenes.Button("NextButton", canvas, "次へ", result.NextButtonPressed);
        Scenes.Button("BackToTitleButton", canvas, "タイトルへ", result.BackToTitleButtonPressed);
        result.fadePanel = Scenes.FadePanel(canvas);
        result.decideSound = Scenes.Sound("DecideSound");
        result.countUpSound = Scenes.Sound("CountUpSound");
        result.jingleSound = Scenes.Sound("JingleSound");
    }
}
