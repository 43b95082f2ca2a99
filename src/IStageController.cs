/// <summary>
/// Lets stage objects toggle player control, pin the ship, damage it and register enemies.
/// </summary>
public interface IStageController
{
    bool MoveEnabled { get; set; }
    bool AttackEnabled { get; set; }

    bool HoldPlayerShipPosition { set; }

    void DamageToPlayerShip(int damage);

    void AddEnemy(Enemy enemy);
}
