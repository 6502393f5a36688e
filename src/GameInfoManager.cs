using UnityEngine;

/// <summary>
/// Holds the level and the player's hp. A hit lowers hp and sets isDamaged, which blinks the player
/// and blocks the mouse until it clears 1 s later.
/// </summary>
public class GameInfoManager : MonoBehaviour
{
    public static int level = 1;
    public static bool isDamaged;

    [SerializeField]
    private float hp = 1000f;
    private float damagedTime;

    void Update()
    {
        if (isDamaged)
        {
            damagedTime += Time.deltaTime;
            if (damagedTime >= 1f)
            {
                isDamaged = false;
            }
        }
    }

    public void DamageCalculate(float damage)
    {
        hp -= damage;
        isDamaged = true;
        damagedTime = 0f;
    }
}
