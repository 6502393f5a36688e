/*
 * Runs a click-to-move encounter loop on a flat ground plane. The player walks toward the clicked
 * point until it comes within 3 units of the enemy, which starts a battle. In the battle each
 * click plays one attack. The attacker lunges at its target, damage is applied, and a red gauge
 * drains toward the new HP before the turn passes to the other side. When the enemy dies it
 * respawns away from the player and moving is allowed again, while the player's death reloads the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class KingdomHeartsManager : MonoBehaviour {
	public GameObject
		player,
		enemy,
		destination,
		battleStart;
	private GameObject
		attacker,
		reciever;

	[SerializeField]
	private float
		maxHp,
		hp,
		maxEnemyHp,
		enemyHp;
	private float
		attackPoint,
		enemyAttackPoint;
	[SerializeField]
	private GameObject
		circleGauge,
		lineGauge,
		circleRedGauge,
		lineRedGauge;

	private Vector3
		clickPos,
		direction;
	[SerializeField]
	private Vector3
		clickWorldPos;

	private float
		destinationScale;
	[SerializeField]
	private bool
		moveFlag,
		moveStandBy = true,
		attackFlag,
		enemyAttackFlag,
		attackMoveFlag;

	private Vector3
		attackerPos,
		recieverPos;
	[SerializeField]
	private Vector3
		enemyLineGaugePos;
	[SerializeField]
	private GameObject
		enemyLineGauge,
		enemyLineRedGauge;

	private float
		attackMoveSeconds,
		deathSeconds,
		redGaugeSeconds,
		redBeforeHp,
		redBeforeEnemyHp;
	[SerializeField]
	private float
		redHp,
		redEnemyHp;

	private bool
		redGaugeFlag,
		enemyRedGaugeFlag;


	// Use this for initialization
	void Start () {
		hp = maxHp;
		enemyHp = maxEnemyHp;
		destination.GetComponent<MeshRenderer> ().enabled = false;
		attacker = null;
		reciever = null;
		enemy.transform.position = new Vector3 (Random.Range (0f, 13f), 0, Random.Range (-7f, 7f));
	}
	
	// Update is called once per frame
	void Update () {
		// The marker grows by 4.8 per second and wraps to zero past 1.2, so it pulses about four
		// times a second.
		destinationScale += Time.deltaTime * 1.2f * 4;
		if (destinationScale > 1.2f) {
			destinationScale = 0;
		}
		destination.transform.localScale = new Vector3 (destinationScale, 0.1f, destinationScale);
		if (Input.GetMouseButtonUp (0)) {
			if (moveStandBy) {
				clickPos = Input.mousePosition;
				// ScreenToWorldPoint needs a depth from the camera, and 15 is that depth; the
				// result is then flattened onto the y = 0 plane.
				clickPos.z = 15;
				clickWorldPos = Camera.main.ScreenToWorldPoint (clickPos);
				clickWorldPos = new Vector3 (clickWorldPos.x, 0, clickWorldPos.z);
				direction = clickWorldPos - player.transform.position;
				// Clicks within 0.2 of the player are ignored, because that is already inside the
				// arrival threshold used below.
				if (Vector3.Distance (clickWorldPos, player.transform.position) > 0.2f) {
					destination.transform.position = clickWorldPos;
					destination.GetComponent<MeshRenderer> ().enabled = true;
					destinationScale = 0;
					moveFlag = true;
				}
			} else {
				// Only one flag is set at a time, and neither is set while a lunge or a red gauge
				// is animating, so clicks in those gaps do nothing.
				if (attackFlag && !enemyAttackFlag) {
					Debug.Log ("Playerの攻撃");
					AttackMove (ref player, ref enemy);
					attackFlag = false;
				} else if (!attackFlag && enemyAttackFlag) {
					Debug.Log ("Enemyの攻撃");
					enemyAttackFlag = false;
					AttackMove (ref enemy, ref player);
				}
			}
		}
		if (moveFlag) {
			// A step goes no farther than the clicked point, so a long frame cannot carry the player
			// past the arrival check below.
			player.transform.position += direction.normalized * Mathf.Min (Time.deltaTime * 15, Vector3.Distance (clickWorldPos, player.transform.position));
			// Reaching the enemy ends free movement entirely: moveStandBy stays false until the
			// enemy dies, so move clicks are ignored during the battle.
			if (Vector3.Distance (enemy.transform.position, player.transform.position) <= 3) {
				destination.GetComponent<MeshRenderer> ().enabled = false;
				moveFlag = false;
				moveStandBy = false;
				StartCoroutine (BattleStart ());
			}
			if (Vector3.Distance (clickWorldPos, player.transform.position) <= 0.2f) {
				destination.GetComponent<MeshRenderer> ().enabled = false;
				moveFlag = false;
			}
		}
		// At 3 units per second the lunge lasts about 0.33 s. On the last frame the timer is reset
		// to 0 before the Lerp, so the attacker snaps back to where it started, and damage is
		// applied only then.
		if (attackMoveFlag) {
			attackMoveSeconds += Time.deltaTime * 3;
			if (attackMoveSeconds > 1) {
				attackMoveSeconds = 0;
				attacker.transform.position = Vector3.Lerp (attackerPos, recieverPos, attackMoveSeconds);
				DamageCalculation ();
				attackMoveFlag = false;
			} else {
				attacker.transform.position = Vector3.Lerp (attackerPos, recieverPos, attackMoveSeconds);
			}
		}
		if (enemyHp <= 0) {
			attackFlag = false;
			enemyAttackFlag = false;
			// Dividing by 1.5 stretches the fade to 1.5 s, with alpha going from 1 to 0.
			deathSeconds += Time.deltaTime / 1.5f;
			if (deathSeconds > 1) {
				// Only a player hit can lower enemyHp, so reciever is the enemy here. It is
				// re-rolled until it lands more than 3 units away, otherwise the next move would
				// start a battle at once.
				do {
					reciever.transform.position = new Vector3 (Random.Range (-13f, 13f), 0, Random.Range (-7f, 7f));
				} while(Vector3.Distance(reciever.transform.position,player.transform.position) <= 3);
				deathSeconds = 0;
				reciever.GetComponent<MeshRenderer> ().material.color = new Vector4 (1, 1, 0, 1);
				moveStandBy = true;
				enemyHp = maxEnemyHp;
			} else {
				reciever.GetComponent<MeshRenderer> ().material.color = new Vector4 (1, 1, 0, 1 - deathSeconds);
			}
		}
		// Only an enemy hit can lower hp, so reciever is the player here, and it fades before the
		// scene reloads.
		if (hp <= 0) {
			attackFlag = false;
			enemyAttackFlag = false;
			deathSeconds += Time.deltaTime / 1.5f;
			if (deathSeconds > 1) {
				deathSeconds = 0;
				Application.LoadLevel ("KingdomHearts");
			} else {
				reciever.GetComponent<MeshRenderer> ().material.color = new Vector4 (1, 1, 1, 1 - deathSeconds);
			}
		}
		// Both red gauges share redGaugeSeconds, which DamageCalculation resets. At 2 per second
		// the drain lasts 0.5 s, and only after it ends is the turn handed back.
		if (redGaugeFlag) {
			redGaugeSeconds += Time.deltaTime * 2;
			if (redGaugeSeconds > 1) {
				redHp = hp;
				redGaugeFlag = false;
				attackFlag = true;
			} else {
				redHp = Mathf.Lerp (redBeforeHp, hp, redGaugeSeconds);
			}
		}
		if (enemyRedGaugeFlag) {
			redGaugeSeconds += Time.deltaTime * 2;
			if (redGaugeSeconds > 1) {
				redEnemyHp = enemyHp;
				enemyRedGaugeFlag = false;
				enemyAttackFlag = true;
			} else {
				redEnemyHp = Mathf.Lerp (redBeforeEnemyHp, enemyHp, redGaugeSeconds);
			}
		}

		lineGauge.GetComponent<Image> ().fillAmount = (hp - (maxHp / 2)) / (maxHp / 2);
		if (hp <= (maxHp / 2)) {
			circleGauge.GetComponent<Image> ().fillAmount = 0.75f * hp / (maxHp / 2);
		} else {
			circleGauge.GetComponent<Image> ().fillAmount = 0.75f;
		}

		lineRedGauge.GetComponent<Image> ().fillAmount = (redHp - (maxHp / 2)) / (maxHp / 2);
		if (redHp <= (maxHp / 2)) {
			circleRedGauge.GetComponent<Image> ().fillAmount = 0.75f * redHp / (maxHp / 2);
		} else {
			circleRedGauge.GetComponent<Image> ().fillAmount = 0.75f;
		}

		enemyLineGauge.GetComponent<Image> ().fillAmount = enemyHp / maxEnemyHp;
		enemyLineRedGauge.GetComponent<Image> ().fillAmount = redEnemyHp / maxEnemyHp;
		// The point is taken one unit beyond the enemy in z. Its viewport coordinates map onto a
		// centred 1280×720 canvas, so (0.5, 0.5) becomes (0, 0) and (1, 1) becomes (640, 360).
		enemyLineGaugePos = Camera.main.WorldToViewportPoint (new Vector3 (enemy.transform.position.x,enemy.transform.position.y,enemy.transform.position.z + 1));
		enemyLineGauge.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (enemyLineGaugePos.x * 1280 - 640, enemyLineGaugePos.y * 720 - 360, 0);
		enemyLineRedGauge.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (enemyLineGaugePos.x * 1280 - 640, enemyLineGaugePos.y * 720 - 360, 0);
	}

	IEnumerator BattleStart () {
		Debug.Log ("戦闘開始");
		battleStart.GetComponent<Animator> ().SetTrigger ("BattleStart");
		// The player's first turn is held back until the 1.5 s banner has played.
		yield return new WaitForSeconds (1.5f);
		attackFlag = true;
	}

	// 第一引数に攻撃側、第二引数に攻撃される側を渡してください
	private void AttackMove (ref GameObject attacker, ref GameObject reciever) {
		this.attacker = attacker;
		this.reciever = reciever;
		// Both endpoints are fixed here so the lunge interpolates between still positions.
		// DamageCalculation later reads this.attacker to pick the side that is damaged.
		attackerPos = attacker.transform.position;
		recieverPos = reciever.transform.position;
		attackMoveFlag = true;
	}
	private void DamageCalculation () {
		if (attacker == player) {
			redBeforeEnemyHp = enemyHp;
			redGaugeSeconds = 0;
			// The int overload of Random.Range excludes its maximum, so each hit removes 19 to 59
			// HP.
			enemyHp -= Random.Range (19, 60);
			enemyRedGaugeFlag = true;
		} else if (attacker == enemy) {
			redBeforeHp = hp;
			redGaugeSeconds = 0;
			hp -= Random.Range (19, 60);
			redGaugeFlag = true;
		}
	}
}
