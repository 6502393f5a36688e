/*
 * Spawns one enemy at a time at a randomly chosen one of four fixed points on a timer; both the
 * timer's interval and the chosen prefab depend on GameInfoManager.level.
 */
using UnityEngine;

public class EnemyGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject enemyBlue;
    [SerializeField]
    private GameObject enemyRed;
    [SerializeField]
    private GameObject enemyGreen;
    [SerializeField]
    private GameObject enemyPurple;
    [SerializeField]
    private GameObject enemyBlack;

    GameObject enemy;

    private float enemySpawnTime;
    private float enemySpawnInterval;

    void Start()
    {
        // Starting at 3, the interval at level 0, means the first Update with any elapsed time
        // already passes the interval, so spawning begins at once.
        enemySpawnTime = 3f;
        // Shrinks by 0.25 s per level with a floor of 1 s: level 4 gives 2 s, and level 10 gives
        // 0.5 s, which is raised to 1 s.
        enemySpawnInterval = 3f - GameInfoManager.level * 0.25f;
        if(enemySpawnInterval < 1f)
        {
            enemySpawnInterval = 1f;
        }
    }
    void Update()
    {
        enemySpawnTime += Time.deltaTime;

        if (enemySpawnTime > enemySpawnInterval)
        {
            // The integer Range excludes its maximum, so this yields 1 to 4, one per case below.
            int enemyPosition = Random.Range(1, 5);
            Vector3 enemySpawnPosition = new Vector3(0, 0, 0);

            switch (enemyPosition)
            {
                case 1:
                    enemySpawnPosition = new Vector3(0, 0, 0);
                    break;
                case 2:
                    enemySpawnPosition = new Vector3(0, 9, 0);
                    break;
                case 3:
                    enemySpawnPosition = new Vector3(6, 0, 0);
                    break;
                case 4:
                    enemySpawnPosition = new Vector3(6, 9, 0);
                    break;
            }

            // Resetting to zero drops any time past the interval instead of carrying it over.
            enemySpawnTime = 0f;
            if(GameInfoManager.level <= 2)
            {
                enemy = enemyBlue;
            }
            else if(GameInfoManager.level <= 4)
            {
                enemy = enemyRed;
            }
            else if(GameInfoManager.level <= 6)
            {
                enemy = enemyGreen;
            }
            else if(GameInfoManager.level <= 8)
            {
                enemy = enemyPurple;
            }
            else
            {
                enemy = enemyBlack;
            }

            Instantiate(enemy, enemySpawnPosition, Quaternion.identity);
        }
    }
}
