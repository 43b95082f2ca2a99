/*
 * Groups fixed tuning values for scene fades and stage play, given in seconds, counts, damage and
 * distances.
 */
using UnityEngine;

public static class Constant
{
    public static class Scene
    {
        public const float DefaultFadeSeconds = 0.25f;
        public const float DecideWaitSeconds = 0.25f;
    }

    public static class Stage
    {
        public const int TimeoutAlertSeconds = 20;
        public const int MaxMissileCount = 6;
        /// <summary>
        /// This is compared with a squared distance, so 256 lets enemies within 16 units of the
        /// ship attack.
        /// </summary>
        public const float EnemyActivateMagnitude = 256;
        public const int SpikeDamage = 3;
        public const int PlayerLifeMax = 10;
        public const float PlayerMissileFlySeconds = 3;
        public const float BossDeadFadeSeconds = 2.5f;
        public const float DoorSoundPlaySeconds = 1.5f;
    }
}
