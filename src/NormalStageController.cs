/*
 * Runs a normal stage. Start loads the stage, spawns the ship above the start position, links
 * enemies to this controller, sets a 120 s timer and resets the result counters in DataHolder.
 * Each frame, Update makes the camera follow the ship and passes input and enemy attacks through
 * StageCommonController unless the ship is held. When the goal is reached it records the results
 * and makes the ship invulnerable. Game over starts once, when life or time runs out, and missiles
 * advance in FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalStageController : MonoBehaviour, IStageController
{
    public bool MoveEnabled { get; set; }
    public bool AttackEnabled { get; set; }
    public bool HoldPlayerShipPosition { set {
            isHoldingPosition = value;
            targetPlayerPosition = playerShip.transform.position;
        } }

    public Stage               stage;
    public StageCommonController stageCommonController;

    private Vector3            pressedCursorPosition;

    public GameObject          playerShipPrefab;
    private GameObject         playerShip;
    private PlayerShip         playerShipScript;
    private bool               isHoldingPosition = false;
    private Vector3            targetPlayerPosition;

    public PlayerLife          playerLife;
    public LeftTime            leftTime;
    public Text                mainMessageText;
    public FadePanel           fadePanel;
    public AudioSource         doorSound;
    public Texture2D[]         stageTextures;

    private const float         cameraOffsetX = 4f;
    private bool                isGoaled = false;
    private bool                isGameOver = false;

    void Start()
    {
        // A stage number of zero or less falls back to 4, which reads stageTextures[3].
        if (DataHolder.StageNumber <= 0)
            DataHolder.StageNumber = 4; // normal stage test

        var enemies = stageCommonController.Load(stage, stageTextures[DataHolder.StageNumber - 1], false);

        // Spawns the ship 0.75 units above the stage start position.
        playerShip = Instantiate(playerShipPrefab, stage.StartPosition + (Vector3.up * 0.75f), Quaternion.identity);
        playerShipScript = playerShip.GetComponent<PlayerShip>();
        playerShipScript.stageController = this;

        playerLife.Value = Constant.Stage.PlayerLifeMax;
        // 120 seconds shows as 2:00.
        leftTime.Seconds = 120;

        foreach (var enemy in enemies)
        {
            // Enemies here report back to this controller as well as targeting the ship.
            enemy.stageController = this;
            enemy.playerShip = playerShipScript;
        }

        // Counters are reset at stage start and filled in when the goal is reached.
        DataHolder.TotalEnemyCount = enemies.Count;
        DataHolder.EnemyDestroyCount = 0;
        DataHolder.LeftTimeSeconds = 0;

        MoveEnabled = false;
        AttackEnabled = false;
        isGoaled = false;

        leftTime.StartCount();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Scene.Change(Scene.SceneName.Title);
            return;
        }

        stageCommonController.CheckPlayerShipFreedom(playerShip, stage.PlaceRect);

        var mainCamera = Camera.main;
        // Only x follows the ship, 4 units ahead; y and z stay fixed.
        mainCamera.transform.position = new Vector3(playerShip.transform.position.x + cameraOffsetX, 0.25f, -10f);

        if (isHoldingPosition)
        {
            playerShipScript.HoldPosition(targetPlayerPosition, false);
        }
        else
        {
            pressedCursorPosition = stageCommonController.HandleUserInput(pressedCursorPosition, playerShipScript, MoveEnabled, AttackEnabled);

            if (MoveEnabled)
            {
                stageCommonController.AttackByEnemies(playerShip);
            }
        }

        // check stage cleared.
        if (!isGoaled && stageCommonController.IsGoaled)
        {
            // Latched so the results are recorded only once.
            isGoaled = true;

            DataHolder.EnemyDestroyCount = stageCommonController.DestroyCount;
            // Rounded up, so 37.2 s left is stored as 38.
            DataHolder.LeftTimeSeconds = Mathf.CeilToInt(leftTime.Seconds);

            // Forced invulnerability blocks further damage after the goal.
            playerShipScript.Invulnerable = true;
        }

        // check time highlight
        if (leftTime.Seconds <= Constant.Stage.TimeoutAlertSeconds)
        {
            // Applied every frame once the time is at or below the alert threshold.
            leftTime.Hightlight();
        }

        if (!isGameOver)
        {
            // Either life at or below zero or time at or below zero ends the stage; stopping the
            // count freezes the time display.
            if (playerLife.Value <= 0 || leftTime.Seconds <= 0f)
            {
                isGameOver = true;
                leftTime.StopCount();
                StartCoroutine(GameOver());
            }
        }
    }

    void FixedUpdate()
    {
        stageCommonController.UpdateMissiles();
    }

    public void ShowAssets()
    {
        playerLife.gameObject.SetActive(true);
        leftTime.gameObject.SetActive(true);
    }

    public void HideAssets()
    {
        playerLife.gameObject.SetActive(false);
        leftTime.gameObject.SetActive(false);
    }

    public void AddEnemy(Enemy enemy)
    {
        stageCommonController.AddEnemy(enemy);
    }

    public void DamageToPlayerShip(int damage = 1)
    {
        if (playerShipScript.IsInvulnerable)
        {
            return;
        }

        playerLife.Value -= damage;

        playerShipScript.NortifyDamage();
    }

    private IEnumerator GameOver()
    {
        // Waits for the fade to finish before switching to the game over scene.
        yield return fadePanel.FadeOut(Constant.Scene.DefaultFadeSeconds);
        Scene.Change(Scene.SceneName.GameOver);
    }

}
