/*
 * Collider for a weapon's body part; its attack list holds only the head tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponBody : FightCollider {

	protected override List<string> getAttackList(){
		List<string> list = new List<string> ();
		list.Add (Constants.Tag.TAG_HEAD);
		return list;
	}
}
