using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, in place of scene files, and registers each under its
/// Scene.SceneName. Prefabs are templates under one inactive "Prefabs" object, so they get no
/// messages while their clones do.
/// </summary>
public static class Scenes
{
    public const int PlayerLayer = 8;
    public const int PlayerBulletLayer = 9;
    public const int EnemyLayer = 10;
    public const int EnemyBulletLayer = 11;

    public static void Register()
    {
        Host.NameLayer(PlayerLayer, "Player");
        Host.NameLayer(PlayerBulletLayer, "PlayerBullet");
        Host.NameLayer(EnemyLayer, "Enemy");
        Host.NameLayer(EnemyBulletLayer, "EnemyBullet");
        // A missile starts on the ship and a bullet or a chaff on its enemy; chaffs start on one spot.
        Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerBulletLayer);
        Physics2D.IgnoreLayerCollision(PlayerBulletLayer, PlayerBulletLayer);
        Physics2D.IgnoreLayerCollision(EnemyLayer, EnemyBulletLayer);
        Physics2D.IgnoreLayerCollision(EnemyBulletLayer, EnemyBulletLayer);

        Host.RegisterScene(Scene.SceneName.Title.ToString(), TitleScene.Build);
        Host.RegisterScene(Scene.SceneName.Stage.ToString(), StageScene.Build);
        Host.RegisterScene(Scene.SceneName.GameResult.ToString(), GameResultScene.Build);
        Host.RegisterScene(Scene.SceneName.GameOver.ToString(), GameOverScene.Build);
    }

    public static GameObject Create(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    public static T Create<T>(string name, Transform parent = null) where T : Component
    {
        return Create(name, parent).AddComponent<T>();
    }

    /// <summary>An object drawn by an empty SpriteRenderer; there is no art.</summary>
    public static GameObject Sprite(string name, Transform parent, string tag = "Untagged", int layer = 0)
    {
        var gameObject = Create(name, parent);
        gameObject.AddComponent<SpriteRenderer>();
        gameObject.tag = tag;
        gameObject.layer = layer;
        return gameObject;
    }

    public static CircleCollider2D Collider(GameObject gameObject, float radius, bool isTrigger = false)
    {
        var collider = gameObject.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
        return collider;
    }

    public static GameObject Prefabs()
    {
        var prefabs = Create("Prefabs");
        prefabs.SetActive(false);
        return prefabs;
    }

    public static Camera Camera(string name, string tag)
    {
        var camera = Create<Camera>(name);
        camera.tag = tag;
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var label = Create<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        var button = Create<Button>(name, parent);
        Text("Text", button.transform, label);
        button.onClick.AddListener(onClick);
        return button;
    }

    public static AudioSource Sound(string name, Transform parent = null)
    {
        return Create<AudioSource>(name, parent);
    }

    public static FadePanel FadePanel(Transform parent)
    {
        var panel = Create("FadePanel", parent);
        panel.AddComponent<Image>();
        return panel.AddComponent<FadePanel>();
    }
}
