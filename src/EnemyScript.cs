/*
 * Moves an enemy straight at the Player object at a speed that grows with level, and within 1 unit
 * clears every Enemy-tagged object and applies 100 damage.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    private GameObject player;
    private GameInfoManager gameInfoManager;

    private Vector3 direction;
    private float speed;
    void Start()
    {
        player = GameObject.Find("Player");
        gameInfoManager = GameObject.Find("GameInfoManager").GetComponent<GameInfoManager>();

        // Level 2 gives 1.0; level 10 reaches the cap of 3.
        speed = 0.5f + GameInfoManager.level * 0.25f;
        if(speed > 3f)
        {
            speed = 3f;
        }
    }

    void Update()
    {
        direction = player.transform.position - gameObject.transform.position;
        gameObject.transform.position += direction.normalized * Time.deltaTime * speed;

        if (Vector3.Distance(player.transform.position, gameObject.transform.position) < 1.0f)
        {
            // Destroy takes effect at frame end, so the damage call below still runs.
            DestroyEnemies();
            gameInfoManager.DamageCalculate(100f);
        }
    }

    void DestroyEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            Destroy(enemy);
        }
    }
}
