/*
 * Each frame, probes twelve points, three on each side of the sprite, and stores the 2D collider
 * found at each point (or null) in public fields. While GameInfoManager.isDamaged is set, the
 * sprite also blinks.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour {
	[SerializeField]
	DungeonGenerator dungeonGenerator;
	[SerializeField]
	GameObject
		rightCheck1,
		rightCheck2,
		rightCheck3,
		leftCheck1,
		leftCheck2,
		leftCheck3,
		UpCheck1,
		UpCheck2,
		UpCheck3,
		BottomCheck1,
		BottomCheck2,
		BottomCheck3;

	public Collider2D
		rightCheckCollider1,
		rightCheckCollider2,
		rightCheckCollider3,
		leftCheckCollider1,
		leftCheckCollider2,
		leftCheckCollider3,
		upCheckCollider1,
		upCheckCollider2,
		upCheckCollider3,
		bottomCheckCollider1,
		bottomCheckCollider2,
		bottomCheckCollider3;
	private SpriteRenderer
		spriteRenderer;
	private float
		flashingTime;


	// Use this for initialization
	void Start () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
	}

	// Update is called once per frame
	void Update () {
		// The probes are re-read every frame, so the fields always reflect the current positions
		// of the check objects rather than any earlier frame.
		rightCheckCollider1 = Physics2D.OverlapPoint (rightCheck1.transform.position);
		rightCheckCollider2 = Physics2D.OverlapPoint (rightCheck2.transform.position);
		rightCheckCollider3 = Physics2D.OverlapPoint (rightCheck3.transform.position);
		leftCheckCollider1 = Physics2D.OverlapPoint (leftCheck1.transform.position);
		leftCheckCollider2 = Physics2D.OverlapPoint (leftCheck2.transform.position);
		leftCheckCollider3 = Physics2D.OverlapPoint (leftCheck3.transform.position);
		upCheckCollider1 = Physics2D.OverlapPoint (UpCheck1.transform.position);
		upCheckCollider2 = Physics2D.OverlapPoint (UpCheck2.transform.position);
		upCheckCollider3 = Physics2D.OverlapPoint (UpCheck3.transform.position);
		bottomCheckCollider1 = Physics2D.OverlapPoint (BottomCheck1.transform.position);
		bottomCheckCollider2 = Physics2D.OverlapPoint (BottomCheck2.transform.position);
		bottomCheckCollider3 = Physics2D.OverlapPoint (BottomCheck3.transform.position);
		if (GameInfoManager.isDamaged) {
			// The timer advances at twice real time. The sprite is hidden while the timer is at or
			// below 0.2 and shown until it passes 0.4, then the cycle restarts. That makes 0.1 s
			// hidden and 0.1 s shown, and it is always fully visible once isDamaged clears.
			flashingTime += Time.deltaTime * 2;
			if (flashingTime <= 0.2f) {
				spriteRenderer.color = new Vector4 (1, 1, 1, 0);
			} else {
				spriteRenderer.color = new Vector4 (1, 1, 1, 1);
				if (flashingTime > 0.4f) {
					flashingTime = 0;
				}
			}
		} else {
			spriteRenderer.color = new Vector4 (1, 1, 1, 1);
		}
	}
}
