using UnityEngine;

public class LandChecker : MonoBehaviour {
	[SerializeField]
	GameObject
		sea,
		landChecker;
	Collider2D
		checkCollider;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Looks only at the collider found at the checker's point; finding a Bridge or Land tag
		// there removes the sea object.
		checkCollider = Physics2D.OverlapPoint (landChecker.transform.position);
		if (checkCollider != null) {
			if (checkCollider.gameObject.tag == "Bridge" || checkCollider.gameObject.tag == "Land") {
				Debug.Log ("Destroy");
				Destroy (sea);
			}
		}	
	}
}
