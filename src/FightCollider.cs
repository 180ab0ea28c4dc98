/*
 * Resolves contacts between two fighters' parts. When a part touches an active part of a different
 * fighter, it pushes both apart, tells both owners about the contact and plays one collision sound
 * per pair. If the struck part's tag is in this part's attack list, it also reports a hit to the
 * owner and, for weapon parts, spawns blood. Awake loads the tint material and effect prefabs, and
 * Start resolves the owning fighter; collisions are ignored until an owner exists. Subclasses
 * choose which tags they can hit by overriding getAttackList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightCollider : MonoBehaviour {

	/// <summary>
	/// The fighter root object. Start looks on it for an enabled ManPlayer, then an enabled ManAI,
	/// to set owner.
	/// </summary>
	public GameObject ownerGameObject;
	public float attackDamage;
	/// <summary>
	/// Scales incoming attackDamage when this part is struck, so a part with 2 takes double damage.
	/// </summary>
	public float damageRate = 1;

	[HideInInspector]
	public Man owner;
	[HideInInspector]
	public bool canCollisionSound = true;
	/// <summary>
	/// Set false by Man.expose when a fighter breaks apart; an inactive part neither deals hits nor
	/// can be hit.
	/// </summary>
	[HideInInspector]
	public bool active = true;

	DateTime lastCollissionTime;
	Man lastCollisionMan;
	Material materialOrg;
	Material materialAttack;
	SpriteRenderer spriteRender;
	GameObject bloodPrefab;
	GameObject bloodNoPrefab;

	void Awake () {
		materialAttack = Resources.Load<Material> ("Material/ColorRed");
		bloodPrefab = Resources.Load<GameObject> ("Prefabs/blood");
		bloodNoPrefab = Resources.Load<GameObject> ("Prefabs/blood_no");
	}

	// Use this for initialization
	void Start () {
		spriteRender = GetComponent<SpriteRenderer> ();
		if (spriteRender != null) {
			materialOrg = spriteRender.material;
		}
			
		if (ownerGameObject.GetComponent<ManPlayer> () && ownerGameObject.GetComponent<ManPlayer> ().enabled) {
			owner = ownerGameObject.GetComponent<ManPlayer> ();
		} else if (ownerGameObject.GetComponent<ManAI> () && ownerGameObject.GetComponent<ManAI> ().enabled) {
			owner = ownerGameObject.GetComponent<ManAI> ();
		}
	}

	void onAttacked(){
		if (spriteRender != null) {
			spriteRender.material = materialAttack;
		}
		// Cancelling first restarts the 2-second timer, so repeated hits keep the part red until 2
		// s after the last one.
		CancelInvoke ("resetMaterial");
		Invoke ("resetMaterial", 2f);
	}

	/// <summary>
	/// The default list is empty, so a plain FightCollider never scores hits but still pushes,
	/// notifies and plays sound.
	/// </summary>
	protected virtual List<string> getAttackList () {
		return new List<string> ();
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if (!active) {
			return;
		}

		if (owner == null) {
			return;
		}

		FightCollider fightCollider = collision.gameObject.GetComponent<FightCollider> ();
		// Skips parts that have no resolved owner and parts that belong to this same fighter.
		if (fightCollider != null && fightCollider.owner != null && fightCollider.owner != owner) {	//对方没死
			//相同的碰撞一次有效
			if (!checkCollissionValid(fightCollider.owner)) {
				return;
			}
			if (!fightCollider.active) {
				return;
			}
			//在对方身上加个推力
			Vector2 contactPos = collision.contacts[0].point;
			Vector2 attackedPos = fightCollider.gameObject.transform.position;
			// Points from the struck part's centre toward the contact and is scaled to 250. This
			// part gets +force and the struck part gets -force, which pushes them apart.
			Vector2 force = (contactPos - attackedPos).normalized * 250;
			// Swallows the exception raised when either part lacks a Rigidbody2D, so the owners
			// are still notified.
			try {
				GetComponent<Rigidbody2D> ().AddForceAtPosition (force, collision.contacts [0].point);
				fightCollider.gameObject.GetComponent<Rigidbody2D> ().AddForceAtPosition (-force,  collision.contacts [0].point);
			} catch (Exception) {
			}

			owner.onCollission (fightCollider.owner);
			fightCollider.owner.onCollission (owner);

			//碰撞音效
			Vector2 hitPos = collision.contacts [0].point;
			// Unity runs this callback on both parts for one contact. Whichever runs first plays
			// the sound and clears the other's flag, so the second skips the sound and re-arms
			// itself.
			if (canCollisionSound) {
				fightCollider.canCollisionSound = false;
				owner.playCollisionSound (this, fightCollider);
			} else {
				canCollisionSound = true;
			}
				
			//不能攻击
			if (owner.attackAvoid.Contains (fightCollider.owner.gameObject.tag)) {
				return;
			}

			Vector3 hitPosition = new Vector3 (hitPos.x,  hitPos.y, 0);

			//可攻击的部位
			List<string> attackList = getAttackList ();
			bool attacked = false;
			if (attackList != null && attackList.Count > 0) {
				foreach (string tag in attackList) {
					if (collision.gameObject.CompareTag (tag)) {
						attacked = true;
						fightCollider.onAttacked ();
						owner.onAttack (fightCollider.owner, fightCollider, this, hitPosition);

						//触发血液
						if (gameObject.tag == "weaponAttack" || gameObject.tag == "bodyWeaponAttack") {
							GameObject blood = Instantiate (bloodPrefab, hitPosition, Quaternion.identity);
							Destroy (blood, 1.5f);
						}
						break;
					}
				}
			}

			// The no-hit effect shows only when neither part can hit the other. If the other part
			// could hit this one, its own callback handles the hit.
			if (!attacked) {
				List<string> fightColliderAttackList = fightCollider.getAttackList ();
				if (attackList == null || attackList.Count == 0 || !attackList.Contains (collision.gameObject.tag)) {
					if (fightColliderAttackList == null || fightColliderAttackList.Count == 0 || !fightColliderAttackList.Contains (gameObject.tag)) {
						GameObject blood = Instantiate (bloodNoPrefab, hitPosition, Quaternion.identity);
						Destroy (blood, 1.5f);
					}
				}
			}
		}
	}
		
	//如果是同一个人多次产生碰撞，必须间隔500毫秒才有效
	bool checkCollissionValid(Man collission) {
		// The first contact is always accepted and starts the timer.
		if (lastCollisionMan == null) {
			lastCollisionMan = collission;
			lastCollissionTime = DateTime.Now;
			return true;
		}

		// With the same opponent, a contact 300 ms after the last accepted one is rejected. A
		// contact at 600 ms is accepted and restarts the timer.
		if (lastCollisionMan == collission) {
			double time = DateTime.Now.Subtract (lastCollissionTime).TotalMilliseconds;
			if (time >= 500) {
				lastCollissionTime = DateTime.Now;
				return true;
			}
		} else {
			// A different opponent passes at once and leaves the stored opponent and time
			// unchanged.
			return true;
		}
		return false;
	}

	void resetMaterial () {
		if (spriteRender != null) {
			spriteRender.material = materialOrg;
		}
	}
}
