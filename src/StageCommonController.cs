/*
 * Runs the per-frame stage logic shared by stages. Load builds the stage and keeps its enemy list,
 * and the caller then drives input, enemy attacks and missile cleanup each frame. HandleUserInput
 * turns the mouse or the first touch into thrust measured from where the press began, or into a
 * position hold, and it fires missiles. The anchor it returns must be passed back on the next
 * call. Load must run first, because it creates the lists the other methods use.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageCommonController : MonoBehaviour
{
    public GameObject removeEffectPrefab;
    public AudioSource removeSound;

    /// <summary>
    /// Counts the enemies cleared by UpdateMissiles, and Load does not reset it.
    /// </summary>
    public int DestroyCount { get; private set; }

    private enum CursorState { Unknown, Released, Pressing }
    private CursorState cursorState;

    /// <summary>
    /// Both thresholds are compared with squared lengths. Thrust needs the cursor more than about
    /// 0.32 units (the root of 0.1) from the anchor, and a hold needs it under 0.1 units.
    /// </summary>
    private const float thrustControlThreshold = 0.1f;
    private const float freedomTimeoutSeconds = 1;

    private List<PlayerMissile> missiles;
    private List<Enemy> enemies;

    /// <summary>
    /// Holds how long the current press has lasted. It becomes negative infinity once the ship
    /// thrusts and stays there until the next press resets it to 0.
    /// </summary>
    private float holdingElapsed;
    private const float HoldPositionStartThreshold = 0.1f * 0.1f;
    private const float HoldPositionStartSeconds = 0.25f;
    private Goal goalScript;

    /// <summary>
    /// Adds up the time spent outside the play rect frame by frame, and past one second the freedom
    /// ending plays.
    /// </summary>
    private float freedomElapsed;

    public List<Enemy> Load(Stage stage, Texture2D stageTexture, bool isBossStage = false)
    {
        enemies = stage.Load(stageTexture, isBossStage);

        if (stage.Goal != null)
            goalScript = stage.Goal.GetComponent<Goal>();

        missiles = new List<PlayerMissile>();

        cursorState = CursorState.Unknown;
        holdingElapsed = 0;

        // The returned list is the same object kept here, so removals in UpdateMissiles and
        // additions by AddEnemy also show in the caller's list.
        return enemies;
    }

    public void AddEnemy(Enemy enemy)
    {
        enemies.Add(enemy);
    }

    public bool IsGoaled { get { return goalScript == null ? false : goalScript.IsGoaled; } }

    /// <summary>
    /// An enemy stays counted until UpdateMissiles destroys it, so a dead enemy counts until it
    /// reports IsRemoved.
    /// </summary>
    public int LeftEnemyCount { get { return enemies.Count; } }

    public void CheckPlayerShipFreedom(GameObject playerShip, Rect rect)
    {
        if (!rect.Contains(playerShip.transform.position))
        {
            freedomElapsed += Time.deltaTime;
            if (freedomElapsed > freedomTimeoutSeconds)
                Scene.PlayScenario("freedom_ending");
        }
    }

    private Vector3 firstPressedPlayerShipPosition;

    public Vector3 HandleUserInput(Vector3 firstPressedCursorPosition, PlayerShip playerShipScript, bool moveEnabled, bool attackEnabled)
    {
        if (!moveEnabled)
        {
            playerShipScript.Thrust(Vector3.zero);
            return firstPressedCursorPosition;
        }

        Vector3 screenCursorPosition = Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition;
        // Subtracting the camera position keeps the cursor relative to the camera, so a moving
        // camera does not shift it against the anchor.
        Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(screenCursorPosition) - Camera.main.transform.position;
        switch (cursorState)
        {
            case CursorState.Released:
            case CursorState.Unknown:
                playerShipScript.Thrust(Vector3.zero);
                break;
            case CursorState.Pressing:
                holdingElapsed += Time.deltaTime;

                Vector3 cursorTowardVelocity = cursorPosition - firstPressedCursorPosition;
                Vector3 cursorVelocity = cursorTowardVelocity.sqrMagnitude > thrustControlThreshold ? cursorTowardVelocity : Vector3.zero;
                // cursorVelocity is either zero or longer than the thrust dead zone, so this test
                // passes only while the cursor stays inside that zone. After a quarter second the
                // ship is then pinned where it was at the press. Once the ship has thrust, it
                // cannot be pinned again during the same press.
                if (cursorVelocity.sqrMagnitude < HoldPositionStartThreshold && holdingElapsed > HoldPositionStartSeconds)
                    playerShipScript.HoldPosition(firstPressedPlayerShipPosition);
                else
                {
                    if (cursorVelocity.sqrMagnitude > HoldPositionStartThreshold)
                        holdingElapsed = float.NegativeInfinity;
                    playerShipScript.Thrust(cursorVelocity);
                }

                break;
        }
        // Mouse state is read after the switch, so a new press takes effect for thrust on the next
        // frame. A tap also arrives as a simulated mouse press; the touch loop below handles it.
        if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
        {
            cursorState = CursorState.Pressing;
            holdingElapsed = 0;
            firstPressedCursorPosition = cursorPosition;
            firstPressedPlayerShipPosition = playerShipScript.transform.position;

            if (attackEnabled)
                FirePlayerMissile(playerShipScript);
        }
        // Any mouse release ends the press, even while touches are active.
        if (Input.GetMouseButtonUp(0))
            cursorState = CursorState.Released;


        // https://docs.unity3d.com/ja/current/ScriptReference/Touch.html
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // Only the first touch sets the press state and anchor, but every touch that
                    // begins fires a missile.
                    if (i == 0)
                    {
                        cursorState = CursorState.Pressing;
                        holdingElapsed = 0;

                        firstPressedCursorPosition = Camera.main.ScreenToWorldPoint(touch.position) - Camera.main.transform.position;
                        firstPressedPlayerShipPosition = playerShipScript.transform.position;
                    }

                    if (attackEnabled)
                        FirePlayerMissile(playerShipScript);
                    break;
                    
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (i == 0)
                        cursorState = CursorState.Released;
                    break;
            }
        }

        return firstPressedCursorPosition;
    }

    private void FirePlayerMissile(PlayerShip playerShipScript)
    {
        // At most six missiles fly at once, and a slot frees when UpdateMissiles drops a missile.
        if (missiles.Count >= Constant.Stage.MaxMissileCount)
            return;

        PlayerMissile missile = playerShipScript.FireMissile();
        missiles.Add(missile);
    }

    public void AttackByEnemies(GameObject playerShip)
    {
        foreach (Enemy enemy in enemies)
        {
            // バトル画面圏外ならスキップ
            if ((enemy.transform.position - playerShip.transform.position).sqrMagnitude > Constant.Stage.EnemyActivateMagnitude)
                continue;

            if (enemy.IsDead)
                continue;

            enemy.AttackPlayerShip(playerShip);
        }
    }

    public void UpdateMissiles()
    {
        // Both loops run backward so that RemoveAt does not skip the next item. Missiles are
        // steered against the full enemy list before removed enemies are cleared.
        for (int i = missiles.Count - 1; i >= 0; i--)
        {
            PlayerMissile missile = missiles[i];
            bool isFlying = missile.ControlTo(enemies);
            if (!isFlying)
            {
                Destroy(missile.gameObject);
                missiles.RemoveAt(i);
            }
        }

        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            Enemy enemy = enemies[i];
            if (enemy.IsRemoved)
            {
                removeSound.Play();
                DestroyCount++;
                GameObject removeEffect = Instantiate(removeEffectPrefab, enemy.transform.position, Quaternion.identity);
                removeEffect.transform.localScale = enemy.transform.localScale;
                Destroy(enemies[i].gameObject);
                enemies.RemoveAt(i);
            }
        }
    }
}
