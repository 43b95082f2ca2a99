using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GameOver scene: the countdown and the choice to continue the same scenario.
/// </summary>
public static class GameOverScene
{
    public static void Build()
    {
        Scenes.Camera("Main Camera", "MainCamera");
        var canvas = Scenes.Create("Canvas").transform;
        var gameOver = Scenes.Create<GameOverController>("GameOverController");

        gameOver.downImage = Scenes.Create<Image>("DownImage", canvas).gameObject;
        gameOver.fightImage = Scenes.Create<Image>("FightImage", canvas).gameObject;
        gameOver.fightImage.SetActive(false);
        Scenes.Text("ContinueLabel", canvas, "コンティニューしますか？");
        gameOver.countDownValueText = Scenes.Text("CountDownValue", canvas);
        Scenes.Button("YesButton", canvas, "はい", gameOver.YesButtonPressed);
        Scenes.Button("NoButton", canvas, "いいえ", gameOver.NoButtonPressed);
        gameOver.fadePanel = Scenes.FadePanel(canvas);
        gameOver.music = Scenes.Sound("Music");
        gameOver.yesAudio = Scenes.Sound("YesAudio");
    }
}
