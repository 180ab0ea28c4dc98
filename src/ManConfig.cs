/*
 * Serializable bundle of a fighter's damage rate, base HP, body scale and position, filled through
 * the constructor or from the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ManConfig  {
    public float damageRate;
    public float HPBase;
    public float bodyScale;
    public Vector3 pos;

    public ManConfig(float damageRate, float HPBase, float bodyScale, Vector3 pos) {
        this.damageRate = damageRate;
        this.HPBase = HPBase;
        this.bodyScale = bodyScale;
        this.pos = pos;
    }
}
