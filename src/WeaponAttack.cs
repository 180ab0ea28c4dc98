/*
 * Collider for a weapon's striking part; its attack list holds the body, head and body-attack tags
 * and is rebuilt on each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponAttack : FightCollider {
	protected override List<string> getAttackList(){
		List<string> list = new List<string> ();
		list.Add (Constants.Tag.TAG_BODY);
		list.Add (Constants.Tag.TAG_HEAD);
		list.Add (Constants.Tag.TAG_BODY_ATTACK);
		return list;
	}
}
