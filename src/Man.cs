/*
 * Base for every fighter: holds HP and damage scaling. It turns a hit reported by a FightCollider
 * into combo counting, hit effects, damage to the target, a brief slow motion and an optional
 * listener call. Subclasses supply onDamage and onCollission and may override the effect hooks.
 * expose breaks a fighter into loose physics parts, changeMaterial recolours a whole hierarchy,
 * and SoundHelper maps a pair of part tags to a collision sound index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Man : MonoBehaviour {

	public float HP = 100;
	public float HP_BASE = 100;
	[HideInInspector]
	public Character character;
	[HideInInspector]
	public List<string> attackAvoid = new List<string>();
	[HideInInspector]
	public float damageRate = 1;

	protected const float PLAY_FORCE = 13;
	protected const float PLAY_FORCE_WEAPON = 12;
	protected const float COLLISION_BOUNDS_FORCE = 150;
	protected const double COMBO_TIME_INTERVAL = 5d;
	protected const float EXPLOSION_FORCE = 30f;

	public const float ENDLESS_HP_INIT = 10f;
	public const float ENDLESS_HP_INCREASE = 5f;
	public const float HPMax = 100f;

	GameObject headKick;
	GameObject bodyKick;

	/// <summary>
	/// Counts consecutive hits on one target. It resets on a target change, after the combo window,
	/// and whenever this fighter is hit.
	/// </summary>
	int combo;
	Man lastAttackMan;
	DateTime lastAttackTime;
	AttackEvent attackEvent;

	public delegate void AttackEvent (Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos);

	public abstract void onDamage (Man damageFrom, float damage);
	public abstract void onCollission (Man target);

	void Awake () {
		headKick = Resources.Load<GameObject> ("Prefabs/headKick"); 
		bodyKick = Resources.Load<GameObject> ("Prefabs/bodyKick"); 
	}

	//被击伤
	void damageFromAttack (Man damageFrom, float damage) {
		// Being hit breaks this fighter's own combo. A damage of 10 with damageRate 0.5 reaches
		// onDamage as 5.
		combo = 0;
		onDamage (damageFrom, damage * damageRate);
	}

	public void setAttackListener (AttackEvent listener) {
		attackEvent = listener;
	}

	public virtual void onAttack (Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos) {
		double seconds = DateTime.Now.Subtract (lastAttackTime).TotalSeconds;
		// lastAttackTime moves only here, so the 5-second window counts from the hit that last
		// reset it, not from the previous hit. The first hit always resets, because the field
		// starts at its default value.
		if (seconds >= COMBO_TIME_INTERVAL) {
			lastAttackTime = DateTime.Now;
			combo = 0;
		}

		//连击处理
		if (lastAttackMan != target) {
			combo = 0;
		}

		combo ++;
		// Two hits on the same target within the window give combo 2 and call onCombo; a third
		// gives 3.
		if (combo >= 2) {
			onCombo (target, targetCollision, combo, hitPos);
		}

		//击中处理
		if (targetCollision.gameObject.CompareTag ("head")) {
			onKickTargetHead (target, hitPos);
		} else if (targetCollision.gameObject.CompareTag ("body")) {
			onKickTargetBody (target, hitPos);
		}
			
		//被击处理
		target.damageFromAttack (this, ownerCollission.attackDamage * targetCollision.damageRate);

		//慢动作
		slowdown ();

		// Stored after the combo check, so the comparison above sees the previous target.
		lastAttackMan = target;

		if (attackEvent != null) {
			attackEvent.Invoke (target, targetCollision, ownerCollission, hitPos);
		}
	}

	public void playCollisionSound (FightCollider mine, FightCollider fightCollider2) {
		// No sound plays if either fighter avoids the other's tag.
		if (attackAvoid.Contains (fightCollider2.owner.gameObject.tag) ||
			fightCollider2.owner.attackAvoid.Contains (gameObject.tag)) {
			return;
		}
		int ind = SoundHelper.getSoundIndex (mine.tag, fightCollider2.tag);
		SoundManager.instance.playCollision (ind);
	}

	public virtual void onCombo (Man target, FightCollider targetCollision, int combo, Vector3 hitPos) {
	}

	//击中头部
	public virtual void onKickTargetHead (Man target, Vector3 hitPos) {
		// Loads the prefab on demand when the field is still empty.
		if (headKick == null) {
			headKick = Resources.Load<GameObject> ("Prefabs/headKick"); 
		}
		Instantiate (headKick, hitPos, Quaternion.identity);
	}

	//击中身体
	public virtual void onKickTargetBody (Man target, Vector3 hitPos) {
		if (bodyKick == null) {
			bodyKick = Resources.Load<GameObject> ("Prefabs/bodyKick"); 
		}
		Instantiate (bodyKick, hitPos, Quaternion.identity);
	}

	//慢动作
	void slowdown () {
		// Invoke runs on scaled time, so 0.4 s at a time scale of 0.4 lasts about one real second.
		// Cancelling first lets each new hit restart it.
		Time.timeScale = 0.4f;
		CancelInvoke ("resetTimeScale");
		Invoke ("resetTimeScale", 0.4f);
		SoundManager.instance.noSlowdown ();
	}

	void resetTimeScale () {
		Time.timeScale = 1f;
	}

	//展开
	protected void expose () {
		for (int i = 0; i < transform.childCount; i++) {
			GameObject gameObject_child = transform.GetChild (i).gameObject;

			Rigidbody2D rigidbody_child = gameObject_child.GetComponent<Rigidbody2D> ();
			if (rigidbody_child) {

				// Loose parts stop dealing and taking hits.
				FightCollider fight = gameObject_child.GetComponent<FightCollider> ();
				if (fight) {
					fight.active = false;
				}

				FixedJoint2D joint1 = gameObject_child.GetComponent<FixedJoint2D> ();
				if (joint1) {
					joint1.enabled = false;
				}

				HingeJoint2D joint2 = gameObject_child.GetComponent<HingeJoint2D> ();
				if (joint2) {
					joint2.enabled = false;
				}

				// The force grows with each part's distance from the fighter's centre, so outer
				// parts fly farther. The joints are already disabled, so the parts separate.
				rigidbody_child.AddForceAtPosition ((gameObject_child.transform.position - transform.position) * EXPLOSION_FORCE, transform.position);
			}
		}
	}

	public static void changeMaterial (GameObject gameObject, Material material) {
		if (gameObject == null) {
			return;
		}
		SpriteRenderer render = gameObject.GetComponent<SpriteRenderer> ();
		if (render) {
			render.material = material;
		}
		// The recursion visits every descendant, so one call recolours a whole fighter.
		if (gameObject.transform.childCount == 0) {
			return;
		}
		for (int i = 0; i < gameObject.transform.childCount; i ++) {
			changeMaterial (gameObject.transform.GetChild (i).gameObject, material);
		}
	}

	static class SoundHelper {
		static List<string> tagIndex;
		static SoundHelper () {
			tagIndex = new List<string> ();
			tagIndex.Add ("head"); //0
			tagIndex.Add ("body"); //1
			tagIndex.Add ("bodyAttack"); //2
			tagIndex.Add ("weaponBody"); //3
			tagIndex.Add ("weaponAttack"); //4
			tagIndex.Add ("bodyWeaponAttack"); //5
		}

		/// <summary>
		/// The result does not depend on argument order: ten times the smaller index plus one, plus
		/// the larger index plus one. "body" with "head" gives 1*10+2 = 12 either way, and a tag
		/// not in the list counts as 0.
		/// </summary>
		public static int getSoundIndex (string tag1, string tag2) {
			int index1 = tagIndex.IndexOf (tag1);
			int index2 = tagIndex.IndexOf (tag2);
			int result = 0;
			if (index1 > index2) {
				result = (index2 + 1) * 10 + (index1 + 1);
			} else {
				result = (index1 + 1) * 10 + (index2 + 1);
			}
			return result;
		}
	}
}
