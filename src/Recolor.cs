using UnityEngine;

public class Recolor : MonoBehaviour {

	public Color color = Color.white;

	// Use this for initialization
	void Start () {
		// Reading .material gives this renderer its own instance, so the colour affects only this
		// sprite.
		Material material = GetComponent<SpriteRenderer>().material;
		if(material != null){
			material.SetColor("_TargetColor01",color);
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
