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

        var bossGhost = Enemy<BossGhost>("BossGhost", prefabs, 3);
        var chaff = Scenes.Sprite("Chaff", prefabs, "Untagged", Scenes.EnemyBulletLayer);
        chaff.AddComponent<Rigidbody2D>();
        Scenes.Collider(chaff, 0.15f);
        var chaffShield = Scenes.Sprite("ChaffShield", prefabs, "Untagged", Scenes.EnemyBulletLayer);
        Scenes.Collider(chaffShield, 0.3f);
        chaff.AddComponent<Chaff>().chaffShieldPrefab = chaffShield;
        bossGhost.chaffPrefab = chaff;
        enemyPrefabs.BossGhostPrefab = bossGhost.gameObject;

        var bossSnowman = Enemy<BossSnowman>("BossSnowman", prefabs, 3);
        bossSnowman.snowBallPrefab = snowBall;
        AimBar(bossSnowman.gameObject);
        enemyPrefabs.BossSnowmanPrefab = bossSnowman.gameObject;

        var bossPunpkin = Enemy<BossPunpkin>("BossPunpkin", prefabs, 3);
        var arm = Scenes.Create<PunpkinArm>("PunpkinArm", prefabs);
        arm.sholder = Scenes.Sprite("Sholder", arm.transform);
        arm.hand = Scenes.Sprite("Hand", arm.transform, "Spike", Scenes.EnemyBulletLayer);
        Scenes.Collider(arm.hand, 0.3f);
        bossPunpkin.ArmPrefab = arm.gameObject;
        enemyPrefabs.BossPunpkinPrefab = bossPunpkin.gameObject;

        // The boss skeleton is hit only through its laser bones and the skeleton it becomes, so it
        // has a body but no collider.
        var bossSkeleton = Scenes.Sprite("BossSkeleton", prefabs, "Enemy", Scenes.EnemyLayer);
        bossSkeleton.transform.localScale = new Vector3(3, 3, 1);
        bossSkeleton.AddComponent<Rigidbody2D>();
        var bossSkeletonScript = bossSkeleton.AddComponent<BossSkeleton>();
        bossSkeletonScript.skeletonPrefab = skeleton.gameObject;
        var laserBone = Enemy<LaserBone>("LaserBone", prefabs);
        AimBar(laserBone.gameObject);
        laserBone.laserSight = Scenes.Sprite("LaserSight", laserBone.transform);
        laserBone.laserEffectPrefab = Scenes.Sprite("LaserEffect", prefabs);
        laserBone.laserSound = laserBone.gameObject.AddComponent<AudioSource>();
        bossSkeletonScript.laserBonePrefab = laserBone.gameObject;
        enemyPrefabs.BossSkeletonPrefab = bossSkeleton;
    }

    static void AimBar(GameObject gameObject)
    {
        gameObject.AddComponent<AimBar>().aimBar = Scenes.Sprite("AimBar", gameObject.transform);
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
