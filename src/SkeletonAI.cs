using UnityEngine;

/// <summary>
/// Skeleton warrior. It is an EnemyAI with the skeleton's inspector values (life, damage, clips);
/// triggerActivateEnemy wakes it with startBattle when the player walks in.
/// </summary>
public class SkeletonAI : EnemyAI {
	// Todo el comportamiento viene de EnemyAI
}
