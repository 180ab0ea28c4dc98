/*
 * Attacking body colliders score hits on parts tagged either "body" or "head".
 */
using System.Collections.Generic;
using UnityEngine;

public class BodyAttack : FightCollider {

	protected override List<string> getAttackList () {
		List<string> attacks = new List<string> ();
		attacks.Add ("body");
		attacks.Add ("head");
		return attacks;
	}
}
