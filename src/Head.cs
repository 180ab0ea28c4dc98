/*
 * Head colliders score a hit only against another part tagged "head".
 */
using System.Collections.Generic;
using UnityEngine;

public class Head : FightCollider {

	protected override List<string> getAttackList(){
		List<string> attacks = new List<string> ();
		attacks.Add ("head");
		return attacks;
	}
}
