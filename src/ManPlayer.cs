/*
 * Controls a human-driven fighter. Drag input sets a direction, and FixedUpdate turns it into
 * forces on the body and on the chosen weapon. Damage, collision, attack and combo callbacks
 * update HP, push the body and award coins. On death the fighter publishes DIE_MAN and destroys
 * itself two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManPlayer : Man {
	public GameObject forceAnchor; 
	public List<WeaponProp> weapons;
	public Image HPSlider;
	public Text comboTip;

	private Vector3 dragDirection;
	private Rigidbody2D manRb;
	[HideInInspector]
	public bool isDie = false;
	private GameObject addCoinPrefab;
	private WeaponProp weaponProp;

	/// <summary>
	/// Each hit refreshes the HP bar; at zero or below the fighter dies once, and further damage
	/// still lowers HP.
	/// </summary>
	public override void onDamage(Man damageFrom, float damage) {
		HP -= damage;
		updateHPSlider ();
		if (HP <= 0 && !isDie) {
			die ();
		}
	}


	public override void onCollission(Man target){
		Rigidbody2D selfRb = this.gameObject.GetComponent<Rigidbody2D>();
		// Pushes away from the target at the anchor point, so an off-centre anchor also adds spin.
		selfRb.AddForceAtPosition((this.transform.position-target.gameObject.transform.position).normalized*COLLISION_BOUNDS_FORCE,forceAnchor.transform.position);
	}
		

	public override void onAttack(Man target,FightCollider targetCollision,FightCollider ownerCollission,Vector3 hitPos){
		base.onAttack (target, targetCollision, ownerCollission, hitPos);
		// Coins come only from hits by the weapon's attack collider; the amount depends on which
		// target collider was struck.
		if (ownerCollission.tag=="weaponAttack") {
			int coins = AttackCoin.getCoinsByTag (targetCollision.tag);
			addCoin (hitPos,coins);
		}
	}

	public override void onCombo(Man target,FightCollider targetCollision, int combo, Vector3 hitPos){
		comboTip.gameObject.SetActive (true);
		comboTip.text = combo+" COMBO";
		// Cancelling first restarts the 2-second hide timer on each new combo.
		this.CancelInvoke ("hideCombo");
		this.Invoke ("hideCombo", 2f);
		// Example: combo 3 gives 1*combo_coin_increase + combo_coin_init.
		addCoin (hitPos,(combo-2) * AttackCoin.combo_coin_increase + AttackCoin.combo_coin_init);
	}

	void Awake(){
		addCoinPrefab = Resources.Load<GameObject> (Constants.Prefabs.PREFAB_ADD_COIN);
	}

	void Start(){
		manRb = this.GetComponent<Rigidbody2D> ();
		updateHPSlider ();
	}

	void FixedUpdate(){
		if (isDie)
			return;
		manRb.AddForceAtPosition (dragDirection*PLAY_FORCE,forceAnchor.transform.position);
		// weaponProp stays null until the first nonzero drag picks a weapon.
		if (weaponProp != null) {
			weaponProp.weapon.AddForceAtPosition (dragDirection*PLAY_FORCE_WEAPON, weaponProp.anchor.position);
		}
	}

	public void dragBegin(){
	}
	public void dragEnd(){
		dragDirection = Vector3.zero;
	}
	public void drag(Transform pos){		
		// A handle at its origin gives the zero vector, which switchWeapon ignores.
		dragDirection = pos.localPosition.normalized;
		switchWeapon ();
	}

	public void updateHPSlider(){
		HPSlider.fillAmount = HP / HP_BASE;
	}

	private void hideCombo(){
		comboTip.gameObject.SetActive (false);
	}

	private void die (){
		isDie = true;
		// CameraResize listens for this event and drops the fighter from its tracked list.
		EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Publish(this);
		this.GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
		Destroy (this.gameObject,2f);
		expose ();
	}
		
	private void switchWeapon(){
		if (isDie || weapons == null || weapons.Count == 0 || dragDirection == Vector3.zero) {
			return;
		}
		if (weapons.Count == 1) {
			weaponProp = weapons [0];
		} else {
			int index = 0;
			// Vector2.Angle never exceeds 180. If every weapon is exactly opposite the drag
			// direction, index stays 0.
			float min = 180f;
			for (int i = 0; i < weapons.Count; i++) {
				// Chooses the weapon whose anchor, seen from the body, points closest to the drag
				// direction.
				Vector2 vec = weapons [i].anchor.position - this.gameObject.transform.position;
				float angle = Vector2.Angle (vec, dragDirection);
				if (angle < min) {
					min = angle;
					index = i;
				}
			}
			weaponProp = weapons [index];
		}
	}


	private void addCoin(Vector3 hitPos,int coins){
		// Zero or negative amounts are ignored.
		if (coins > 0) {			
			Data.updateCoins (coins);
		}
	}
}
