using UnityEngine;

public class AttackScript : MonoBehaviour
{
    void Start()
    {
        // Touching any Enemy-tagged collider removes that enemy; the attack object itself stays
        // until its 0.25 s timer ends.
        Destroy(gameObject, 0.25f); //생성됨 후 0.25f만큼 활동 후 사라짐
    }
    
    void Update()
    {
        
    }

    //공격이 적과 충돌했을 때 처리
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Enemy") //부딪힌 오브젝트 중 Enemy 태그와 부딪히면
        {
            Destroy(col.gameObject); //적 오브젝트 삭제 처리
        }
    }
}
