using UnityEngine;

public class SeaScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (col.gameObject.tag == "Bridge" || col.gameObject.tag == "Land") {
			// Turns off only this object's collider; the object stays and remains visible.
			gameObject.GetComponent<Collider2D> ().enabled = false;
		}
	}
}
