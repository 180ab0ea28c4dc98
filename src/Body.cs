/*
 * Body colliders count as a hit only when they strike a part tagged "head".
 */
using System.Collections.Generic;
using UnityEngine;

public class Body : FightCollider {

	protected override List<string> getAttackList(){
		List<string> attacks = new List<string> ();
		attacks.Add ("head");
		return attacks;
	}
}
