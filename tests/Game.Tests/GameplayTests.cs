using UnityEngine;
using Xunit;

/// <summary>
/// Gameplay jobs of a level: player, world turn, gravity spots, death, tutorial, camera, HUD faders, input.
/// </summary>
public class GameplayTests : TestWorld
{
	[Fact]
	public void PlayerFallsAndStands()
	{
		GameObject player = BuildLevel(new Vector3(0f, 0f, 0f));
		PlayerController pc = player.GetComponent<PlayerController>();
		Host.Run(180);
		Assert.True(pc.IsGrounded());
		Assert.Equal(-1.5f, player.transform.position.y, 1);
	}
}
