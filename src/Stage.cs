/*
 * Turns a texture into a playable stage. Each pixel is matched to a tile kind by its color and
 * stored in a grid. Every non-empty tile is then instantiated from its prefab under a new parent
 * object, with tiles half a unit apart around the origin. Enemy tiles are given the stage
 * controller and remove effect and are returned as a list, and start and goal tiles record their
 * positions. On a boss stage the ordinary enemies are swapped for their boss kinds.
 * stageController and the prefab fields must be set before Load.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour
{
    public IStageController stageController;

    public GameObject removeEffectPrefab;
    public GameObject blockPrefab;
    public GameObject spikedBlockPrefab;
    public GameObject startPrefab;
    public GameObject goalPrefab;
    public EnemyPrefabs enemyPrefabs;

    private byte[,] rawData;
    private GameObject blocksParent;
    /// <summary>
    /// Keys are compared only through FindSimilarColorTile, on red, green and blue truncated to
    /// hundredths. Alpha is ignored, and the entries must stay distinct at that precision.
    /// </summary>
    private readonly Dictionary<Color, byte> PixelColors = new Dictionary<Color, byte>
    {
        { new Color(0,    0,    0,    1), (byte)MapObject.Wall },
        { new Color(0,    1,    0,    1), (byte)MapObject.SpikedWall },
        { new Color(1,    0,    0,    1), (byte)MapObject.Start },
        { new Color(0.5f, 0.5f, 0.5f, 1), (byte)MapObject.Goal },
        { new Color(0.25f,0.25f,0.25f, 1), (byte)MapObject.Empty },

        { new Color(0,    0,    0.5f, 1), (byte)MapObject.Jar },
        { new Color(0,    0,    1,    1), (byte)MapObject.Ghost },
        { new Color(0,    1,    1,    1), (byte)MapObject.Punpkin },
        { new Color(1,    0,    1,    1), (byte)MapObject.SnowMan },
        { new Color(1,    1,    1,    1), (byte)MapObject.Skeleton },
    };

    private readonly HashSet<MapObject> enemyObjects = new HashSet<MapObject>
    {
        MapObject.Jar,
        MapObject.Ghost,
        MapObject.Punpkin,
        MapObject.SnowMan,
        MapObject.Skeleton,

        MapObject.BossGhost,
        MapObject.BossPunpkin,
        MapObject.BossSnowMan,
        MapObject.BossSkeleton,
    };

    /// <summary>
    /// These values are the bytes stored in the grid. Ghost to Skeleton (8 to 11) and BossGhost to
    /// BossSkeleton (13 to 16) must stay in matching order, because the boss swap adds a fixed gap
    /// of 5.
    /// </summary>
    public enum MapObject : byte
    {
        Unknown = 0, Empty = 1, Wall = 2, SpikedWall = 3, Start = 4, Goal = 5,
        EnemyFirst = 6, Jar, Ghost, Punpkin, SnowMan, Skeleton, EnemyLast,
        BossGhost, BossPunpkin, BossSnowMan, BossSkeleton,
    }

    public int Width { get; private set; }
    public int Height { get; private set; }
    public Rect PlaceRect { get; private set; }

    public GameObject Goal { get; private set; }

    public Vector3 StartPosition { get; private set; }    

    public Vector3 GoalPosition { get; private set; }

    public List<Enemy> Load(Texture2D texture, bool isBossStage = false)
    {
        Width  = texture.width;
        Height = texture.height;
        // Unity returns pixels left to right and bottom to top, so row 0 is the bottom row and
        // sits lowest in the world.
        Color[] pixels = texture.GetPixels();

        rawData = new byte[Width, Height];

        for (int row = 0; row < Height; row++)
        {
            for (int col = 0; col < Width; col++)
            {
                Color pixel = pixels[Width * row + col];
                byte mapObject = FindSimilarColorTile(pixel);
                // An unmatched color (0, Unknown) becomes Empty, so the grid never holds Unknown,
                // and the color is logged to help correct the texture.
                if (mapObject == 0)
                {
                    rawData[col, row] = (byte)MapObject.Empty;

                    Debug.Log(pixel);
                }
                else
                    rawData[col, row] = mapObject;
            }
        }

        // Empty has no entry because empty tiles are skipped, and the boss kinds are reached only
        // through the boss swap below.
        Dictionary<MapObject, GameObject> objectMap = new Dictionary<MapObject, GameObject>
        {
            { MapObject.Wall, blockPrefab },
            { MapObject.SpikedWall, spikedBlockPrefab },
            { MapObject.Start, startPrefab },
            { MapObject.Goal, goalPrefab },

            { MapObject.Jar, enemyPrefabs.Prefab(Enemy.Name.Jar) },
            { MapObject.Ghost, enemyPrefabs.Prefab(Enemy.Name.Ghost) },
            { MapObject.Punpkin, enemyPrefabs.Prefab(Enemy.Name.Punpkin) },
            { MapObject.SnowMan, enemyPrefabs.Prefab(Enemy.Name.Snowman) },
            { MapObject.Skeleton, enemyPrefabs.Prefab(Enemy.Name.Skeleton) },

            { MapObject.BossGhost, enemyPrefabs.Prefab(Enemy.Name.BossGhost) },
            { MapObject.BossPunpkin, enemyPrefabs.Prefab(Enemy.Name.BossPunpkin) },
            { MapObject.BossSnowMan, enemyPrefabs.Prefab(Enemy.Name.BossSnowman) },
            { MapObject.BossSkeleton, enemyPrefabs.Prefab(Enemy.Name.BossSkeleton) },
        };

        // Height / 2 is integer division. With Height 20, zeroY is -9.5, so row 0 lands at y -4.75
        // and row 19 at 4.75, 0.5 apart, and x reuses the same origin. PlaceRect then starts at
        // (-4.75, -4.75) and spans Width*0.5 by 10.
        float zeroY = -(Height / 2) + 0.5f;
        float zeroX = zeroY;
        PlaceRect = new Rect(zeroX * 0.5f, zeroY * 0.5f, Width * 0.5f, Height * 0.5f);

        blocksParent = new GameObject("Blocks");
        List<Enemy> enemies = new List<Enemy>();
        for (int row = 0; row < Height; row++)
        {
            for (int col = 0; col < Width; col++)
            {
                MapObject mapObject = this[col, row];

                if (mapObject != MapObject.Empty)
                {
                    float x = (col + zeroX) * 0.5f;
                    float y = (row + zeroY) * 0.5f;
                    if (isBossStage)
                    {
                        // Jar has no boss variant and stays a jar.
                        if (mapObject >= MapObject.Ghost && mapObject <= MapObject.Skeleton)
                            mapObject = (MapObject)((byte)mapObject + MapObject.BossGhost - MapObject.Ghost);
                    }
                    // Enemies are lifted by a quarter unit, which is half a tile, while the
                    // recorded start and goal positions use the unlifted tile centre.
                    float yOffset = enemyObjects.Contains(mapObject) ? 0.25f : 0f;
                    GameObject gameObject = Instantiate(objectMap[mapObject], new Vector3(x, y + yOffset, 0), Quaternion.identity, blocksParent.transform);

                    if (enemyObjects.Contains(mapObject))
                    {
                        Enemy enemy = gameObject.GetComponent<Enemy>();
                        enemy.stageController = stageController;
                        enemy.removeEffectPrefab = removeEffectPrefab;
                        enemies.Add(enemy);
                    }

                    // If there are several start or goal pixels, the last one scanned wins, and
                    // Goal stays null when the texture has none.
                    if (mapObject == MapObject.Start)
                        StartPosition = new Vector3(x, y, 0);
                    else if (mapObject == MapObject.Goal)
                    {
                        Goal = gameObject;
                        GoalPosition = new Vector3(x, y, 0);
                    }
                }
            }
        }

        return enemies;
    }

    private byte FindSimilarColorTile(Color color)
    {
        // A pixel stored as 128/255 (0.502) becomes 50 and matches the 0.5 gray. One stored as
        // 63/255 (0.247) becomes 24 and misses the 0.25 gray. The first matching entry is
        // returned.
        int r = (int)(color.r * 100);
        int g = (int)(color.g * 100);
        int b = (int)(color.b * 100);

        foreach (KeyValuePair<Color, byte> pair in PixelColors)
        {
            Color pixelColor = pair.Key;
            byte pixelTileType = pair.Value;

            if ((int)(pixelColor.r * 100) == r && (int)(pixelColor.g * 100) == g && (int)(pixelColor.b * 100) == b)
                return pixelTileType;
        }

        return 0;
    }

    /// <summary>
    /// The grid is read as [column, row] with row 0 at the bottom, and indices outside Width and
    /// Height throw.
    /// </summary>
    public MapObject this[int x, int y]
    {
        get { return (MapObject)rawData[x, y]; }
    }
}
