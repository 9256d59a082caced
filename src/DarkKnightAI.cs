using UnityEngine;

/// <summary>
/// The dark knight boss. It is an EnemyAI with the knight's inspector values (life, damage, clips,
/// isBoss); triggerActivateDarkKnight shows it, plays its cutscene and then calls startBattle.
/// </summary>
public class DarkKnightAI : EnemyAI {
	// Todo el comportamiento viene de EnemyAI
}
