/*
 * Maps each enemy name to one of nine prefab fields assigned on this component, so callers can ask
 * Prefab for the object matching an enemy type.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyPrefabs : MonoBehaviour
{
    public GameObject jarPrefab;
    public GameObject ghostPrefab;
    public GameObject snowmanPrefab;
    public GameObject punpkinPrefab;
    public GameObject skeletonPrefab;

    public GameObject BossGhostPrefab;
    public GameObject BossSnowmanPrefab;
    public GameObject BossPunpkinPrefab;
    public GameObject BossSkeletonPrefab;

    public GameObject Prefab(Enemy.Name name)
    {
        // The table is rebuilt on every call; Add would throw if two lines used the same key.
        Dictionary<Enemy.Name, GameObject> dic = new Dictionary<Enemy.Name, GameObject>();

        dic.Add(Enemy.Name.Jar,jarPrefab);
        dic.Add(Enemy.Name.Ghost, ghostPrefab);
        dic.Add(Enemy.Name.Snowman, snowmanPrefab);
        dic.Add(Enemy.Name.Punpkin, punpkinPrefab);
        dic.Add(Enemy.Name.Skeleton, skeletonPrefab);

        dic.Add(Enemy.Name.BossGhost, BossGhostPrefab);
        dic.Add(Enemy.Name.BossSnowman, BossSnowmanPrefab);
        dic.Add(Enemy.Name.BossPunpkin, BossPunpkinPrefab);
        dic.Add(Enemy.Name.BossSkeleton, BossSkeletonPrefab);

        // A name outside the nine added keys throws KeyNotFoundException, while an unassigned
        // field returns null.
        return dic[name];
    }
}
