/*
 * A pickup that adds its MultiplierToken to the game master's multiplier and always reports the
 * give as successful.
 */
using UnityEngine;

public class MultiplierPickup : vp_Pickup {
	public int MultiplierToken = 1;

	protected override bool TryGive( vp_FPPlayerEventHandler player )
	{
		MonoSingleton<GameMaster>.Instance.AddMultiplier(MultiplierToken);
		return true;
	}
}
