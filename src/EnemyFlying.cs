using UnityEngine;

/// <summary>
/// A flying enemy (a bat): it flies straight at the player, without gravity.
/// </summary>
public class EnemyFlying : EnemyModel
{
	protected override void Move(float dt)
	{
		Vector3 target = GamePlayController.Instance.playerController.XForm.position;
		ChangeDirectionLocal(target.x < transform.position.x ? -1 : 1);
		transform.position = Vector3.MoveTowards(transform.position, target, CurrentSpeed * dt);
	}
}
