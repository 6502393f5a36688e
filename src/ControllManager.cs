using UnityEngine;

/// <summary>
/// Reads the mouse every frame. A press released within 0.1 world units of its start fires an
/// attack. Dragging further moves the player toward the drag and shows the marker and line.
/// </summary>
public class ControllManager : MonoBehaviour
{ 
    [SerializeField]
    private PlayerScript playerScript; //하위의 스크립트들을 관리

    public GameObject player; //player 오브젝트
    public LineRenderer line; //반사 표시선
    public GameObject puniBase; //표식

    //Start에 넣으면 플레이어 좌표가 초기값(0, 0)으로 설정될 수 있으니 주의!
    private Vector3 mousePos;
    [SerializeField]
    private Vector3 clickStartWorldPos; //마우스 클릭 시작 좌표
    [SerializeField]
    private Vector3 dragWorldPos; //마우스로 드래그 중인 좌표를 담아줌
    [SerializeField]
    private Vector3 direction; //이동 방향을 담아줌
    [SerializeField]
    private Vector3 attackDirection; //반대방향(공격 방향) 좌표 담아줌
    private bool moveFlag; //이동 플래그(이동 플래그 true일 때 이동 시작, false일 때 멈춤)
    private bool attackFlag; //공격 플래그(공격 플래그 true일 때 마우스를 떼기 전까지 계속, 이동 시작 시 false로)

    private float x1;
    private float x2;
    private float z1;
    private float z2;

    private float directionAngle; //두 지점의 기울기를 각도로
    [SerializeField]
    private GameObject attack; //공격 프리팹

    private void Start()
    {
        line.sortingLayerName = "Line"; //해당 오브젝트의 색상 Sorting Layer 변경
        puniBase.GetComponent<MeshRenderer>().sortingLayerName = "PuniBase";
    }

    void Update()
    {
        //좌표값 받아오기
        if (Input.GetMouseButtonDown(0) && !GameInfoManager.isDamaged) //마우스를 클릭하는 프레임에서 마우스 포지션의 좌표값을 받아옴
        {
            attackFlag = true;
            mousePos = Input.mousePosition; //마우스 포지션(스크린 좌표)을 받아옴
            // The depth is the camera distance minus 0.1, so the world point sits just in front of
            // the z = 0 plane. Example: a camera at z -10 facing +z gives depth 9.9 and world z
            // -0.1.
            mousePos.z = Mathf.Abs(Camera.main.transform.position.z) - 0.1f; //마우스 z좌표를 메인카메라 z좌표의 절대값으로
            clickStartWorldPos = Camera.main.ScreenToWorldPoint(mousePos); //마우스 클릭 위치를 좌표값으로

            dragWorldPos = mousePos; //drag가 끊겼을 때(장애물 만났을 때) drawLine해주는 부분에서 좌표가 업데이트가 안돼서 추가
            line.SetPosition(0, clickStartWorldPos); //line의 position(0) = 마우스 클릭 시작 시의 좌표
            line.SetPosition(1, dragWorldPos); //line의 position(1) = 마우스로 드래그 중인 좌표

            puniBase.transform.position = clickStartWorldPos; //마우스 클릭 시작 위치에 표식 위치
        }
        //이동 방향 구하기
        if (Input.GetMouseButton(0) && !GameInfoManager.isDamaged) //마우스 클릭 버튼과 함께 slide(drag)해줄 때 마우스의 위치를 받아옴
        {
            mousePos = Input.mousePosition; //마우스 포지션(스크린 좌표)을 받아옴
            mousePos.z = Mathf.Abs(Camera.main.transform.position.z) - 0.1f; //마우스 z좌표를 메인카메라 z좌표의 절대값으로
            dragWorldPos = Camera.main.ScreenToWorldPoint(mousePos); //마우스 드래그 위치를 좌표값으로

            // Once a press passes 0.1 units it can no longer attack, even if the pointer comes
            // back inside; it only stops moving.
            if(0.1f < Vector3.Distance(clickStartWorldPos, dragWorldPos)) //시작위치에서 일정거리(0.1f)이상 드래그했다면
            {
                attackFlag = false; //드래그가 시작됨과 동시에 공격 비활성화

                puniBase.GetComponent<Renderer>().enabled = true;

                direction = dragWorldPos - clickStartWorldPos; //이동 방향 구하기
                // attackDirection is kept across presses, so a later tap fires along the last drag
                // direction.
                attackDirection = direction;
                // Atan2 gives -180 to 180 degrees; a drag straight left can come out a hair over
                // 180, so the left band is open at both ends. Example: a drag of (1, 1) gives 45
                // degrees, which falls in the band that sets 2.
                directionAngle = Mathf.Atan2(dragWorldPos.y - clickStartWorldPos.y, dragWorldPos.x - clickStartWorldPos.x) * Mathf.Rad2Deg; //두 지점의 기울기를 각도로
                if (-45f <= directionAngle && directionAngle < 45f) //오른쪽
                {
                    player.GetComponent<Animator>().SetInteger("Player", 1);
                }
                else if (45f <= directionAngle && directionAngle < 135f) //위쪽
                {
                    player.GetComponent<Animator>().SetInteger("Player", 2);
                }
                else if (135f <= directionAngle || directionAngle < -135f) //왼쪽
                {
                    player.GetComponent<Animator>().SetInteger("Player", 3);
                }
                else if (-135f <= directionAngle && directionAngle < -45f)//아래쪽
                {
                    player.GetComponent<Animator>().SetInteger("Player", 4);
                }

                // The line is 0.5 wide at the click point and tapers to 0.025 at the drag point.
                line.SetWidth(0.5f, 0.025f); //반사 표시선 폭 설정
                line.SetVertexCount(2); //vertex 점 두개 필요해서 2로 설정
                line.SetPosition(0, clickStartWorldPos); //시작점은 클릭 시작 지점
                line.SetPosition(1, dragWorldPos); //끝점은 드래그 끝난 시점
                moveFlag = true; //일정거리 이상 벗어남 - 이동 시작
            }
            else //일정거리 이상 벗어나지 않았다면 = 이동하지 않음
            {
                MoveStop();
            }
        }

        //손을 뗐을 때 처리
        if(Input.GetMouseButtonUp(0) || GameInfoManager.isDamaged) //마우스 클릭을 그만둔 프레임에서
        {
            if(attackFlag)
            {
                // A zero vector means no drag has happened yet, so a tap before the first drag
                // spawns nothing.
                if(attackDirection != new Vector3(0, 0, 0) && !GameInfoManager.isDamaged)
                {
                    // The attack spawns one unit from the player along the last drag direction.
                    Instantiate(attack, player.transform.position + attackDirection.normalized, Quaternion.identity); //공격 오브젝트 프리팹화 처리(t시간동안 유지 후 삭제)

                }
                attackFlag = false; //드래그가 끝남과 동시에 공격 비활성화
            }

            puniBase.GetComponent<Renderer>().enabled = false;

            MoveStop(); //마우스 클릭을 그만두는 시점에 이동 종료
        }

        //이동 코드(rigidbody의 장애물을 넘을 수 있다는 단점(빠른 속도 = velocity 미친 오브젝트) 때문에 transform으로 우회해서 만듦)
        //transform으로 바꾸는 바람에 이동중 벽을 만났을 때 미끄러지는 문제 해결
        if(moveFlag)
        {
            //플레이어가 어떤 타일에 부딪히면 해당 타일이 바다타일일 때 / 쪽 이동이 막힘
            if(playerScript.rightCheckCollider1 != null && playerScript.rightCheckCollider1.gameObject.tag == "Sea" && 0 < direction.x) { direction = new Vector3(0f, direction.y, direction.z); }
            // Each side has three probes. Any probe touching Sea zeroes only the axis that points
            // into it, so the player slides along the coast. direction is rebuilt from the drag on
            // the next frame.
            if (playerScript.rightCheckCollider2 != null && playerScript.rightCheckCollider2.gameObject.tag == "Sea" && 0 < direction.x) { direction = new Vector3(0f, direction.y, direction.z); }
            if (playerScript.rightCheckCollider3 != null && playerScript.rightCheckCollider3.gameObject.tag == "Sea" && 0 < direction.x) { direction = new Vector3(0f, direction.y, direction.z); }
            if (playerScript.leftCheckCollider1 != null && playerScript.leftCheckCollider1.gameObject.tag == "Sea" && 0 > direction.x) { direction = new Vector3(0f, direction.y, direction.z); }
            if (playerScript.leftCheckCollider2 != null && playerScript.leftCheckCollider2.gameObject.tag == "Sea" && 0 > direction.x) { direction = new Vector3(0f, direction.y, direction.z); }
            if (playerScript.leftCheckCollider3 != null && playerScript.leftCheckCollider3.gameObject.tag == "Sea" && 0 > direction.x) { direction = new Vector3(0f, direction.y, direction.z); }
            if (playerScript.upCheckCollider1 != null && playerScript.upCheckCollider1.gameObject.tag == "Sea" && 0 < direction.y) { direction = new Vector3(direction.x, 0f, direction.z); }
            if (playerScript.upCheckCollider2 != null && playerScript.upCheckCollider2.gameObject.tag == "Sea" && 0 < direction.y) { direction = new Vector3(direction.x, 0f, direction.z); }
            if (playerScript.upCheckCollider3 != null && playerScript.upCheckCollider3.gameObject.tag == "Sea" && 0 < direction.y) { direction = new Vector3(direction.x, 0f, direction.z); }
            if (playerScript.bottomCheckCollider1 != null && playerScript.bottomCheckCollider1.gameObject.tag == "Sea" && 0 > direction.y) { direction = new Vector3(direction.x, 0f, direction.z); }
            if (playerScript.bottomCheckCollider2 != null && playerScript.bottomCheckCollider2.gameObject.tag == "Sea" && 0 > direction.y) { direction = new Vector3(direction.x, 0f, direction.z); }
            if (playerScript.bottomCheckCollider3 != null && playerScript.bottomCheckCollider3.gameObject.tag == "Sea" && 0 > direction.y) { direction = new Vector3(direction.x, 0f, direction.z); }

            // Normalizing keeps speed at 2.5 units per second whatever the drag length. If both
            // axes are zeroed, the vector stays zero and the player does not move.
            player.transform.position += direction.normalized * Time.deltaTime * 2.5f; //플레이어 위치 변환
        }
    }

    //이동 종료
    private void MoveStop() //공통적으로 쓰이는 이동 종료
    {
        moveFlag = false; //이동 정지(Drag하다가 다시 돌아오는 경우)
        // Setting both ends to the click point collapses the line without disabling the renderer.
        line.SetPosition(1, clickStartWorldPos); //라인 시작점과 끝점 좌표 동일하게 설정 = 선 없어짐
    }
}
