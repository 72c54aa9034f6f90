/*
 * Switches to alternate gibs on death once the player distance passes 5000.
 */
using UnityEngine;

public class GE_PlayerCar_Herbie : GE_PlayerCar {

	public override void die() {

        this.useAlternateGibs = ( GE_GameEngine.instance.getPlayerDist() > 5000f );

		base.die();
	}
}
