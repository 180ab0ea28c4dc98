/*
 * Drives a computer fighter. checkAction rolls a weighted choice between attacking and defending,
 * with weapon or body, and FixedUpdate applies forces each physics step toward or away from a
 * target picked from players. Attack and weapon-attack chances rise with HP, so a hurt fighter
 * defends more. A fighter that moves too slowly switches to circling around the world origin for a
 * second before choosing again. Damage, landed hits and DIE_MAN messages all feed back into these
 * choices, and death breaks the body apart and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManAI : Man {

	/// <summary>
	/// Candidate targets; an entry is removed when a fighter not tagged "AI" dies.
	/// </summary>
	public List<GameObject> players;
	/// <summary>
	/// Body parts pushed toward the target during a body attack; one is picked at random each
	/// physics step.
	/// </summary>
	public List<GameObject> attackBodys;
	public GameObject forceAnchor;
	public List<WeaponProp> weapons;
	public Image HPSlider;

	Rigidbody2D manRb;
	GameObject targetPlayer;
	Action action = Action.IDLE;
	int targetIndex;
	/// <summary>
	/// Counts defend choices in a row; after two, the next failed attack roll attacks anyway.
	/// </summary>
	int defendCount;

	WeaponProp weaponProp;

	private enum Action {
		IDLE, ATTACK_WEAPON, ATTACK_BODY, DEFEND_WEAPON, DEFEND_BODY, CIRCLE
	};

	/// <summary>
	/// Percent chances at HP 100 (Max) and HP 0 (Min); the getters interpolate linearly between
	/// them.
	/// </summary>
	float chanceAttackMax = 95;
	float chanceAttackMin = 5;
	float chanceWeaponAttackMax = 18;
	float chanceWeaponAttackMin = 15;
	float chanceWeaponDefendMax = 80;
	float chanceWeaponDefendMin = 23;

	public override void onDamage (Man damageFrom, float damage) {
		// A dead fighter's parts can still be hit until it is destroyed; it dies only once.
		if (HP <= 0) {
			return;
		}
		HP -= damage;
		updateHPSlider ();
		if (HP <= 0) {
			die ();
		} else {
			// Surviving a hit re-rolls the action, which may switch to defence.
			checkAction ();
		}
	}

	public override void onAttack (Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos) {
		base.onAttack (target, targetCollision, ownerCollission, hitPos);
		// Each landed hit re-rolls the action at once.
		checkAction ();
	}

	public override void onCollission (Man target) {
		Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D> ();
		// Pushes this fighter straight away from the opponent, at forceAnchor, on every contact.
		rb.AddForceAtPosition ((transform.position - target.gameObject.transform.position).normalized * COLLISION_BOUNDS_FORCE, forceAnchor.transform.position);
	}

	void Awake () {
		// Subscribed here and removed in OnDestroy, so a destroyed fighter receives no more death
		// messages.
		EventService.Instance.GetEvent<MessageImp.DIE_MAN> ().Subscribe (onManEntityDie);
	}

	void OnDestroy () {
		CancelInvoke ();
		EventService.Instance.GetEvent<MessageImp.DIE_MAN> ().Unsubscribe (onManEntityDie);
	}

	// Use this for initialization
	void Start () {
		manRb = GetComponent<Rigidbody2D> ();
		updateHPSlider ();
		// First decision. After this, checkAction runs again only from damage, landed hits, the
		// defend timer or circling.
		checkAction ();
	}

	void Update () {
	}

	void FixedUpdate () {
		if (action == Action.IDLE) {
			return;
		}

		//检查速度
		if (manRb.velocity.magnitude < 2) {
			Invoke ("setActionCircle", 0.5f);
		} else {
			CancelInvoke ("setActionCircle");
		}

		if (action == Action.CIRCLE) {
			// The direction is taken from the world origin: -dir pulls inward, and cross,
			// perpendicular to it in the plane, pushes sideways, so the fighter orbits the origin.
			Vector3 dir = transform.position.normalized;
			Vector3 cross = Vector3.Cross (Vector3.forward, dir).normalized;

			if (weaponProp != null) {
				weaponProp.weapon.AddForceAtPosition (cross * PLAY_FORCE_WEAPON, weaponProp.anchor.position);
			}
			manRb.AddForceAtPosition (-dir * 25, forceAnchor.transform.position);
			manRb.AddForceAtPosition (cross * PLAY_FORCE / 3, forceAnchor.transform.position);
			return;
		}
			
		// Without targets, only circling can apply force.
		if (players.Count == 0) {
			return;
		}
			
		targetPlayer = players [targetIndex];

		// No force is applied while the chosen target's ManPlayer reports isDie.
		if (targetPlayer.GetComponent<ManPlayer> () && targetPlayer.GetComponent<ManPlayer> ().isDie) {
			return;
		}

		Vector3 targetPos = targetPlayer.transform.position;
		Vector3 move = (targetPos - transform.position).normalized;

		switch (action) {
		case Action.ATTACK_WEAPON:
			if (weaponProp == null) {
				return;
			}
			weaponProp.weapon.AddForceAtPosition (move * 25, weaponProp.anchor.position);
			break;
		case Action.ATTACK_BODY:
			// The integer overload excludes the upper bound, so every entry of attackBodys can be
			// picked.
			int index = Random.Range (0, attackBodys.Count);
			attackBodys [index].GetComponent<Rigidbody2D> ().AddForce (move * 25);
			break;
		case Action.DEFEND_WEAPON:
			if (weaponProp == null) {
				return;
			}
			manRb.AddForceAtPosition (-move * PLAY_FORCE, forceAnchor.transform.position);
			weaponProp.weapon.AddForceAtPosition (-move * PLAY_FORCE_WEAPON, weaponProp.anchor.position);
			break;
		case Action.DEFEND_BODY:
			manRb.AddForceAtPosition (-move * 25, forceAnchor.transform.position);
			break;
		default: break;
		}
	}

	void setActionCircle () {
		action = Action.CIRCLE;
		CancelInvoke ("checkAction");
		// After one second of circling, a new action is rolled. Cancelling setActionCircle drops
		// the duplicate calls that FixedUpdate queued while slow.
		Invoke ("checkAction", 1f);
		CancelInvoke ("setActionCircle");
	}

	void updateHPSlider () {
		if (HPSlider) {
			// 50 HP of an HP_BASE of 100 fills the bar to 0.5.
			HPSlider.fillAmount = HP / HP_BASE;
		}
	}

	//当自己死亡后，发送消息，所有man监听，无视man的状态
	void die () {
		CancelInvoke ("checkAction");
		action = Action.IDLE;
		EventService.Instance.GetEvent<MessageImp.DIE_MAN> ().Publish (this);
		GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
		// Destroy is delayed 2 s so the parts scattered by expose can be seen flying apart.
		Destroy (gameObject, 2f);
		expose ();
	}

	void onManEntityDie (Man man) {
		//ai不用处理ai死亡，只处理player死亡
		if (!man.gameObject.CompareTag ("AI")) {
			players.Remove (man.gameObject);
			if (players.Count > 0) {
				// Picks a new random target among the remaining players.
				targetIndex = Random.Range (0, players.Count);
			}
		}
	}

	/// <summary>
	/// Checks the action.
	/// </summary>
	void checkAction () {
		//有武器随机一个
		if (weapons != null && weapons.Count > 0) {
			// A weapon is re-picked on every decision, so an AI with several weapons may switch
			// which one it drives.
			weaponProp = weapons [Random.Range (0, weapons.Count)];
		}

		//循环处理判断逻辑
		CancelInvoke ("checkAction");

		// Integer roll from 0 to 100 inclusive. At HP 30 the attack chance is 30*0.9+5 = 32, so
		// rolls 0 to 32 attack.
		int rand = Random.Range (0, 100 + 1);
		if (rand <= getAttackChance ()) {
			defendCount = 0;
			checkAttack ();
		} else {
			//避免无限循环防御
			if (defendCount >= 2) {
				defendCount = 0;
				checkAttack ();
			} else {
				defendCount ++;
				// Only the defence branch reschedules itself; an attack lasts until damage, a
				// landed hit or circling triggers the next decision.
				Invoke ("checkAction", 3f);
				//防御
				if (weaponProp == null) {
					action = Action.DEFEND_BODY;
				} else {
					
					int rand2 = Random.Range (0, 100 + 1);
					// At HP 100 this chance is 80; at HP 50 it is 51.5.
					if (rand2 <= getWeaponDefendChance ()) {
						action = Action.DEFEND_WEAPON;
					} else {
						action = Action.DEFEND_BODY;
					}
				}
			}
		}
		if (players.Count > 0) {
			targetIndex = Random.Range (0, players.Count);
		}
	}

	void checkAttack () {
		//攻击	
		if (weaponProp == null) {
			action = Action.ATTACK_BODY;
			return;
		}
		int rand = Random.Range (0, 100 + 1);
		if (rand <= getWeaponAttackChance ()) {
			action = Action.ATTACK_WEAPON;
		} else {
			action = Action.ATTACK_BODY;
		}
	}

	float getAttackChance () {
		// HP 100 gives 100*0.9+5 = 95, and HP 0 gives 5.
		return HP * ((chanceAttackMax - chanceAttackMin) / 100) + chanceAttackMin;
	}

	float getWeaponAttackChance () {
		// Stays between 15 at HP 0 and 18 at HP 100.
		return HP * ((chanceWeaponAttackMax - chanceWeaponAttackMin) / 100) + chanceWeaponAttackMin;
	}

	float getWeaponDefendChance () {
		return HP * ((chanceWeaponDefendMax - chanceWeaponDefendMin) / 100) + chanceWeaponDefendMin;
	}
}
