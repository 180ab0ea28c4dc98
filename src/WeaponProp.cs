/*
 * Serializable pairing of a weapon's 2D rigidbody with the transform it is anchored to.
 */
using UnityEngine;

[System.Serializable]
public class WeaponProp  {
    public Rigidbody2D weapon;
    public Transform anchor;
}
