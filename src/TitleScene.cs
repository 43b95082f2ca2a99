using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Title scene: the launch animation's body, the menu that TitleController fills with
/// buttons, and the menu button prefab.
/// </summary>
public static class TitleScene
{
    public static void Build()
    {
        var prefabs = Scenes.Prefabs().transform;
        Scenes.Camera("Main Camera", "MainCamera");
        var canvas = Scenes.Create("Canvas").transform;
        var title = Scenes.Create<TitleController>("TitleController");

        var buttonPrefab = Scenes.Create<Button>("MenuButton", prefabs);
        Scenes.Text("Text", buttonPrefab.transform);
        buttonPrefab.gameObject.AddComponent<MenuButton>().button = buttonPrefab;
        title.singleStageButtonPrefab = buttonPrefab.gameObject;

        title.mikuBody = Scenes.Sprite("MikuBody", null);
        title.mikuBody.AddComponent<Rigidbody2D>();
        // The menu stays active until TitleController.Start hides it, so the buttons it places can
        // find their labels.
        title.menuComponents = Scenes.Create("MenuComponents", canvas);
        title.buttonsPanel = Scenes.Create("ButtonsPanel", title.menuComponents.transform);
        title.touchMessage = Scenes.Create("TouchMessage", canvas);
        title.launchText = Scenes.Text("LaunchText", title.touchMessage.transform, "画面をタッチしてください");
        title.versionText = Scenes.Text("VersionText", canvas);
        title.fadePanel = Scenes.FadePanel(canvas);
        title.music = Scenes.Sound("Music");
        title.decideSound = Scenes.Sound("DecideSound");
        title.explosionSound = Scenes.Sound("ExplosionSound");
    }
}
