using UnityEngine;

/// <summary>
/// Builds the enemy and boss prefabs of the Stage scene with everything they instantiate.
/// Enemies are bodies on the Enemy layer; what they shoot is on the EnemyBullet layer.
/// </summary>
public static class EnemyPrefabsBuilder
{
    public static void Fill(EnemyPrefabs enemyPrefabs, Transform prefabs, GameObject removeEffect, GameObject explosion)
    {
        var bullet = Bullet("Bullet", prefabs, removeEffect);
        var snowBall = Bullet("SnowBall", prefabs, removeEffect);

        enemyPrefabs.jarPrefab = Enemy<Jar>("Jar", prefabs).gameObject;
        enemyPrefabs.ghostPrefab = Enemy<Ghost>("Ghost", prefabs).gameObject;
        enemyPrefabs.punpkinPrefab = Enemy<Punpkin>("Punpkin", prefabs).gameObject;
        enemyPrefabs.punpkinPrefab.GetComponent<Punpkin>().bulletPrefab = bullet;
        var snowman = Enemy<Snowman>("Snowman", prefabs);
        snowman.bulletPrefab = snowBall;
        enemyPrefabs.snowmanPrefab = snowman.gameObject;
        var skeleton = Enemy<Skeleton>("Skeleton", prefabs);
        skeleton.bulletPrefab = Bullet("BoneMissile", prefabs, removeEffect);
        skeleton.bulletPrefab.AddComponent<BoneMissile>();
        skeleton.shieldPrefab = Scenes.Sprite("Shield", prefabs, "Untagged", Scenes.EnemyBulletLayer);
        Scenes.Collider(skeleton.shieldPrefab, 0.5f);
        skeleton.shieldPrefab.AddComponent<Shield>();
        enemyPrefabs.skeletonPrefab = skeleton.gameObject;
    }

    static T Enemy<T>(string name, Transform prefabs, float scale = 1) where T : Enemy
    {
        var enemy = Scenes.Sprite(name, prefabs, "Enemy", Scenes.EnemyLayer);
        enemy.transform.localScale = new Vector3(scale, scale, 1);
        enemy.AddComponent<Rigidbody2D>();
        Scenes.Collider(enemy, 0.3f);
        return enemy.AddComponent<T>();
    }

    static GameObject Bullet(string name, Transform prefabs, GameObject removeEffect)
    {
        var bullet = Scenes.Sprite(name, prefabs, "Untagged", Scenes.EnemyBulletLayer);
        bullet.AddComponent<Rigidbody2D>();
        Scenes.Collider(bullet, 0.1f);
        bullet.AddComponent<EnemyBullet>().removeEffectPrefab = removeEffect;
        return bullet;
    }
}
