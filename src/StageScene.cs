using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Stage scene: the scenario player, the stage controllers, the stage and every prefab they
/// instantiate.
/// </summary>
public static class StageScene
{
    public static void Build()
    {
        var prefabs = Scenes.Prefabs().transform;
        Scenes.Camera("Main Camera", "MainCamera");
        var uiCamera = Scenes.Camera("UI Camera", "Untagged");
        var canvas = Scenes.Create("Canvas").transform;

        var removeEffect = Scenes.Sprite("RemoveEffect", prefabs);
        removeEffect.AddComponent<DeleteEffect>();
        var explosion = Scenes.Sprite("Explosion", prefabs);
        explosion.AddComponent<Animator>();
        explosion.AddComponent<Explosion>();

        var fadePanel = Scenes.FadePanel(canvas);
        var centerText = Scenes.Text("CenterText", canvas);

        var playerLife = Scenes.Create<PlayerLife>("PlayerLife", canvas);
        Scenes.Text("Label", playerLife.transform, "ライフ");
        playerLife.lifeValueText = Scenes.Text("Value", playerLife.transform);
        playerLife.gameObject.SetActive(false);
        var leftTime = Scenes.Create<LeftTime>("LeftTime", canvas);
        Scenes.Text("Label", leftTime.transform, "残り時間");
        leftTime.timeText = Scenes.Text("Value", leftTime.transform);
        leftTime.gameObject.SetActive(false);
        var bossLife = Scenes.Create<BossLife>("BossLife", canvas);
        bossLife.barImage = Scenes.Create<Image>("Bar", bossLife.transform);
        bossLife.alphaBarImage = Scenes.Create<Image>("AlphaBar", bossLife.transform);
        bossLife.gameObject.SetActive(false);

        var common = Scenes.Create<StageCommonController>("StageCommonController");
        common.removeEffectPrefab = removeEffect;
        common.removeSound = Scenes.Sound("RemoveSound", common.transform);

        var enemyPrefabs = Scenes.Create<EnemyPrefabs>("EnemyPrefabs");
        EnemyPrefabsBuilder.Fill(enemyPrefabs, prefabs, removeEffect, explosion);

        var stage = Scenes.Create<Stage>("Stage");
        stage.removeEffectPrefab = removeEffect;
        stage.blockPrefab = Scenes.Sprite("Block", prefabs);
        Scenes.Collider(stage.blockPrefab, 0.25f);
        stage.spikedBlockPrefab = SpikedBlock(prefabs);
        stage.startPrefab = Scenes.Sprite("Start", prefabs);
        stage.goalPrefab = Scenes.Sprite("Goal", prefabs);
        stage.goalPrefab.AddComponent<Goal>();
        Scenes.Collider(stage.goalPrefab, 0.25f, true);
        stage.enemyPrefabs = enemyPrefabs;

        var doorSound = Scenes.Sound("DoorSound");
        var playerShip = PlayerShip(prefabs, removeEffect, explosion);

        var normal = Scenes.Create<NormalStageController>("NormalStageController");
        normal.stage = stage;
        normal.stageCommonController = common;
        normal.playerShipPrefab = playerShip;
        normal.playerLife = playerLife;
        normal.leftTime = leftTime;
        normal.mainMessageText = centerText;
        normal.fadePanel = fadePanel;
        normal.doorSound = doorSound;
        normal.stageTextures = Maps("normal");
        normal.gameObject.SetActive(false);

        var boss = Scenes.Create<BossStageController>("BossStageController");
        boss.playerShipPrefab = playerShip;
        boss.stageCommonController = common;
        boss.stage = stage;
        boss.playerLife = playerLife;
        boss.bossLife = bossLife;
        boss.fadePanel = fadePanel;
        boss.enemyPrefabs = enemyPrefabs;
        boss.explosionPrefab = explosion;
        boss.stageTextures = Maps("boss");
        boss.gameObject.SetActive(false);

        var player = Scenes.Create<ScenarioPlayer>("ScenarioPlayer");
        player.stageCommonController = common;
        player.emptyStageController = Scenes.Create<EmptyStageController>("EmptyStageController");
        player.normalStageController = normal;
        player.bossStageController = boss;
        player.fadePanel = fadePanel;
        player.scenarioCharacterPrefabs = Characters(prefabs);
        player.uiCamera = uiCamera;
        player.messageFrame = MessageFrame(canvas);
        player.mainMessageText = centerText;
        player.skipButton = Scenes.Button("SkipButton", canvas, "スキップ", player.SkipButtonPressed).gameObject;
        player.skipButton.SetActive(false);
        player.musics = new[] { Scenes.Sound("Music0"), Scenes.Sound("Music1"), Scenes.Sound("Music2") };
        player.doorSound = doorSound;
    }

    static Texture2D[] Maps(string kind)
    {
        var maps = new Texture2D[4];
        for (int i = 0; i < maps.Length; i++)
        {
            maps[i] = Resources.Load("Maps/" + kind + (i + 1)) as Texture2D;
        }
        return maps;
    }

    static GameObject SpikedBlock(Transform prefabs)
    {
        var spikedBlock = Scenes.Create("SpikedBlock", prefabs);
        spikedBlock.tag = "Spike";
        Scenes.Collider(spikedBlock, 0.25f);
        var script = spikedBlock.AddComponent<SpikedBlock>();
        script.block = Scenes.Sprite("Block", spikedBlock.transform);
        script.spikes = new List<GameObject>();
        var offsets = new[] { new Vector2(0, 0.3f), new Vector2(0.3f, 0), new Vector2(0, -0.3f), new Vector2(-0.3f, 0) };
        foreach (var offset in offsets)
        {
            var spike = Scenes.Sprite("Spike", spikedBlock.transform);
            spike.transform.localPosition = offset;
            spike.AddComponent<Spike>();
            Scenes.Collider(spike, 0.1f, true);
            script.spikes.Add(spike);
        }
        return spikedBlock;
    }

    static GameObject PlayerShip(Transform prefabs, GameObject removeEffect, GameObject explosion)
    {
        var ship = Scenes.Sprite("PlayerShip", prefabs, "Player", Scenes.PlayerLayer);
        ship.AddComponent<Animator>();
        ship.AddComponent<Rigidbody2D>();
        Scenes.Collider(ship, 0.25f);
        var script = ship.AddComponent<PlayerShip>();
        script.damageSound = ship.AddComponent<AudioSource>();
        script.bodyAttackSound = ship.AddComponent<AudioSource>();

        script.thrusterSmogPrefab = Scenes.Sprite("Smog", prefabs, "Smog");
        script.thrusterSmogPrefab.AddComponent<Rigidbody2D>();
        script.holdPositionRingPrefab = Scenes.Sprite("HoldPositionRing", prefabs);
        var arrow = Scenes.Create<Arrow>("AccelerationArrow", prefabs);
        arrow.arrowHead = Scenes.Sprite("Head", arrow.transform);
        arrow.arrowBar = Scenes.Sprite("Bar", arrow.transform);
        script.accelerationArrowPrefab = arrow.gameObject;

        var missile = Scenes.Sprite("HeartMissile", prefabs, "PlayerBullet", Scenes.PlayerBulletLayer);
        missile.AddComponent<Rigidbody2D>();
        Scenes.Collider(missile, 0.15f, true);
        var missileScript = missile.AddComponent<PlayerMissile>();
        missileScript.explosionPrefab = explosion;
        missileScript.impactCubePrefab = Scenes.Sprite("Impact", prefabs, "Impact", Scenes.PlayerBulletLayer);
        missileScript.impactCubePrefab.AddComponent<Rigidbody2D>();
        Scenes.Collider(missileScript.impactCubePrefab, 0.1f);
        script.heartBulletPrefab = missile;
        return ship;
    }

    static ScenarioCharacterPrefabs Characters(Transform prefabs)
    {
        var characters = Scenes.Create<ScenarioCharacterPrefabs>("ScenarioCharacterPrefabs");
        characters.elPrefab = Scenes.Sprite("El", prefabs);
        characters.mikuPrefab = Scenes.Sprite("Miku", prefabs);
        characters.realMikuPrefab = Scenes.Sprite("RealMiku", prefabs);
        characters.smileMikuPrefab = Scenes.Sprite("SmileMiku", prefabs);
        return characters;
    }

    static MessageFrame MessageFrame(Transform canvas)
    {
        var messageFrame = Scenes.Create<MessageFrame>("MessageFrame", canvas);
        messageFrame.frame = Scenes.Create("Frame", messageFrame.transform);
        messageFrame.frame.AddComponent<Image>();
        messageFrame.messageText = Scenes.Text("Message", messageFrame.frame.transform);
        messageFrame.nameFrame = Scenes.Create("NameFrame", messageFrame.transform);
        messageFrame.nameFrame.AddComponent<Image>();
        messageFrame.nameText = Scenes.Text("Name", messageFrame.nameFrame.transform);
        messageFrame.frontNameText = Scenes.Text("FrontName", messageFrame.nameFrame.transform);
        messageFrame.waitingIcon = Scenes.Create("WaitingIcon", messageFrame.frame.transform);
        messageFrame.waitingIcon.AddComponent<Image>();
        return messageFrame;
    }
}
