using UnityEngine;

public class PowerCubePickup : vp_Pickup {
	public int PowerCube = 1;

	/// <summary>
	/// Passes PowerCube to GameMaster and never refuses.
	/// </summary>
	protected override bool TryGive( vp_FPPlayerEventHandler player )
	{
		MonoSingleton<GameMaster>.Instance.AddPowerCube(PowerCube);
		return true;
	}
}
