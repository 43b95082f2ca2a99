/*
 * Satisfies IStageController with plain flag properties and methods that do nothing, so damage
 * reports and added enemies are ignored.
 */
using UnityEngine;

public class EmptyStageController : MonoBehaviour, IStageController
{
    public bool MoveEnabled { get; set; }
    public bool AttackEnabled { get; set; }
    public bool HoldPlayerShipPosition { get; set; }

    public void DamageToPlayerShip(int damage)
    {
    }

    public void AddEnemy(Enemy enemy)
    {
    }
}
