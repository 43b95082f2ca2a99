/*
 * Runs the boss stage. Start loads the stage from the texture for DataHolder.StageNumber, spawns
 * the player ship, links every loaded enemy to it and treats the first enemy as the boss. Each
 * frame, Update handles Escape and keeps the ship inside stage.PlaceRect. It then either holds the
 * ship in place or passes input and enemy attacks to StageCommonController, and copies boss health
 * into the bossLife bar. Boss death and player life reaching zero each start a coroutine only
 * once, guarded by isClear and isGameOver, while missiles advance in FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossStageController : MonoBehaviour, IStageController
{
    public bool MoveEnabled { get; set; }
    public bool AttackEnabled { get; set; }
    /// <summary>
    /// Write-only; true holds the ship at its current position until false is set.
    /// </summary>
    public bool HoldPlayerShipPosition { set {
            isHoldingPosition = value;
            // Reads playerShip, so it can only be set after Start has spawned the ship; setting
            // false also overwrites the stored target.
            targetPlayerPosition = playerShip.transform.position;
        } }

    public GameObject playerShipPrefab;

    public StageCommonController       stageCommonController;
    public Stage                       stage;

    public PlayerLife                  playerLife;
    public BossLife                    bossLife;
    public FadePanel                   fadePanel;

    private GameObject                 playerShip;
    private PlayerShip                 playerShipScript;
    private bool                       isHoldingPosition = false;
    private Vector3                    targetPlayerPosition;

    private Vector3                    pressedCursorPosition;

    public EnemyPrefabs                enemyPrefabs;
    public GameObject                  explosionPrefab;

    private Enemy                      boss;
    /// <summary>
    /// Boss hit points captured in Start; Update divides the current hit points by it, so 15 left
    /// of 20 gives a bar ratio of 0.75.
    /// </summary>
    private float                      maxBossLife;

    public Texture2D[]                 stageTextures;

    private bool                       isClear = false;
    private bool                       isGameOver = false;

    void Start()
    {
        // A stage number of zero or less falls back to 3; the texture index is StageNumber - 1, so
        // stage 3 reads stageTextures[2].
        if (DataHolder.StageNumber <= 0)
        {
            DataHolder.StageNumber = 3; // boss stage test
        }
        
        stage.stageController = this;
        var enemies = stageCommonController.Load(stage, stageTextures[DataHolder.StageNumber - 1], true);

        var mainCamera = Camera.main;
        mainCamera.transform.position = new Vector3(3.25f, 0.25f, -10f);

        var playerShipPosition = new Vector3(-2.5f, -4f, 0);
        playerShip = Instantiate(playerShipPrefab, playerShipPosition, Quaternion.identity);
        playerShipScript = playerShip.GetComponent<PlayerShip>();
        playerShipScript.stageController = this;

        playerLife.Value = Constant.Stage.PlayerLifeMax;

        foreach (var enemy in enemies)
        {
            enemy.playerShip = playerShipScript;
        }

        if (enemies.Count > 0)
        {
            // The first enemy returned by Load is the boss for the rest of the stage.
            boss = enemies[0];
        }

        boss.DeadFadeOutTime = Constant.Stage.BossDeadFadeSeconds;
        // Taken after the boss is chosen, so the bar starts at ratio 1.
        maxBossLife = boss.HitPoint;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Scene.Change(Scene.SceneName.Title);
            return;
        }

        stageCommonController.CheckPlayerShipFreedom(playerShip, stage.PlaceRect);

        if (isHoldingPosition)
        {
            // While holding, input is ignored and the ship is steered back toward the stored
            // position without showing the ring.
            playerShipScript.HoldPosition(targetPlayerPosition, false);
        }
        else
        {
            pressedCursorPosition = stageCommonController.HandleUserInput(pressedCursorPosition, playerShipScript, MoveEnabled, AttackEnabled);

            if (MoveEnabled)
            {
                // Enemy attacks, the health bar and the game over check only run while movement is
                // enabled and the ship is not held.
                stageCommonController.AttackByEnemies(playerShip);

                bossLife.Ratio = boss.HitPoint / maxBossLife;

                if (!isGameOver && playerLife.Value <= 0)
                {
                    // Latched so the fade coroutine starts only once even though life stays at or
                    // below zero.
                    isGameOver = true;
                    StartCoroutine(GameOver());
                }
            }
        }

        // stage clear!
        if (!isClear && boss.HitPoint <= 0)
        {
            // Checked outside the hold branch so a kill still clears the stage while the ship is
            // held; the flag makes StageClear start only once.
            isClear = true;
            StartCoroutine(StageClear());
        }

        // boss fade out
        if (isClear)
        {
            // Called every frame once cleared, so the boss fade advances continuously.
            boss.FadeDeath();
        }
    }

    void FixedUpdate()
    {
        // Missiles are moved in the physics step to stay in sync with their rigidbodies.
        stageCommonController.UpdateMissiles();
    }

    public bool IsBossDead
    {
        get { return boss.HitPoint <= 0 ? true : false; }
    }

    public void ShowAssets()
    {
        playerLife.gameObject.SetActive(true);
        bossLife.gameObject.SetActive(true);
    }

    public void HideAssets()
    {
        playerLife.gameObject.SetActive(false);
        bossLife.gameObject.SetActive(false);
    }

    public void DamageToPlayerShip(int damage = 1)
    {
        if (playerShipScript.IsInvulnerable)
        {
            // Hits during invulnerability cost no life and do not restart the blink.
            return;
        }

        playerLife.Value -= damage;

        // Lets the ship play its damage sound and start its invulnerable blink.
        playerShipScript.NortifyDamage();
    }

    public void AddEnemy(Enemy enemy)
    {
        stageCommonController.AddEnemy(enemy);
    }

    private IEnumerator StageClear()
    {
        // Ten explosions at random offsets of up to 1.5 units around the boss, drawn at double
        // size and 0.2 s apart, about 2 s in total.
        for (int i = 0; i < 10; ++i)
        {
            float x = Random.Range(-1.5f, 1.5f);
            float y = Random.Range(-1.5f, 1.5f);

            GameObject explosion = Instantiate(explosionPrefab, boss.transform.position + new Vector3(x, y, 0f), Quaternion.identity);
            explosion.transform.localScale = new Vector3(2f, 2f, 1f);

            yield return new WaitForSeconds(0.2f);
        }
    }

    private IEnumerator GameOver()
    {
        // Waits for the fade to finish before switching to the game over scene.
        yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);
        Scene.Change(Scene.SceneName.GameOver);
    }
}
