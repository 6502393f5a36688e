using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//이제 자주 쓰는 번호대로 땅 타일 프리팹 지정해줌
//width 세로 height 가로(세로축 오프셋이 x 가로축 오프셋이 y)
//맵 1개당 가로 타일 + 양 옆 바다타일 = 8타일, 세로 타일 + 앞뒤 바다타일 = 12타일
//오프셋 세로 0~6(x), 가로 0~8(y) 설정했으니 가운데 부터 LandBottom(가로 길이랑 세로 길이 먼저 할당하고 오프셋 참조해서 가로길이로 할당한 오프셋 제외한 나머지 중 하나의 오프셋 받아옴), 다음 가로길이 길이는 LandBottom가로길이-2(양쪽 타일 맞닿는 변 제외), 세로는 가로와 동일하게

public class DungeonGenerator : MonoBehaviour
{
    //5타일 9타일 기본, 상황에 따라 사이즈 변동
    [SerializeField]
    private GameObject floor_Land1; //짝수라인(타일 1개당 두칸) 가운데
    [SerializeField]
    private GameObject floor_Land2; //좌우 끝단 제외 라인(짝수)
    [SerializeField]
    private GameObject floor_Land3; //가장 왼쪽 라인(짝수)
    [SerializeField]
    private GameObject floor_Land4; //홀수라인 가운데
    [SerializeField]
    private GameObject floor_Land5; //좌우 끝단 제외 라인(홀수)
    [SerializeField]
    private GameObject floor_Land6; //가장 왼쪽 라인(홀수)
    [SerializeField]
    private GameObject floor_Land7; //짝수라인 가장 아래 줄
    [SerializeField]
    private GameObject floor_Land8; //홀수라인 가장 아래 줄
    [SerializeField]
    private GameObject floor_Land9; //가장 아래 줄
    [SerializeField]
    private GameObject floor_Sea; //바다타일
    [SerializeField]
    private GameObject floor_bridge; //다리타일
    public GameObject floor_hole; //낙하지점(홀)

    private int fieldType; //맵 종류
    private int horizontalBoarder; //가로(좌우) 분계선 타일 수 (4 ~ 6)
    private int verticalBoarder; //세로(상하) 분계선 타일 수 (3 ~ 4)

    //다리 설치 관련(높이(y), 가로(x) 크기)
    private int bridgeStartY1;
    private int bridgeGoalY1;
    private int bridgeStartY2;
    private int bridgeGoalY2;
    private int bridgeStartX1;
    private int bridgeGoalX1;

    //1.LandBottom에서 생성되는 땅타일을 담는 List
    [SerializeField]
    private List<int> landBottomX = new List<int>();

    //2.LandUpperLeft에서 생성되는 땅타일을 담는 List
    //(X : 가로축 Y : 세로축)
    [SerializeField]
    private List<int> landUpperLeftX = new List<int>();
    [SerializeField]
    private List<int> landUpperLeftY = new List<int>();

    //3.LandUpperRight에서 생성되는 땅타일을 담는 List
    //(X : 세로축 Y : 가로축)
    [SerializeField]
    private List<int> landUpperRightX = new List<int>();
    [SerializeField]
    private List<int> landUpperRightY = new List<int>();

    void Start()
    {
        // Int Random.Range excludes its max, hence the +1 on every upper bound here.
        horizontalBoarder = Random.Range(4, 7); //4 ~ 6, 최소 4, 최대 6
        verticalBoarder = Random.Range(3, 5); //3 ~ 4, 최소 3, 최대 4
        fieldType = Random.Range(2, 4); //2 ~ 3, 최소 2, 최대 3
        // The build runs as one chain: Sea, LandBottom, LandUpperLeft, then LandUpperRight for
        // type 3, then Bridge, then Hole. Sea is laid first so that land tiles are placed on top
        // of it.
        Sea(); //바다타일부터 깔아줌(Dungeon 기본 동작 실행됨)
    }
    private void Sea()
    {
        for (int x = 0; x <= 0 + 6 + 1; x++) //가로타일 생성(8)
        {
            for (int y = 0 - 1; y <= 0 + 9 + 1; y++) //세로타일 생성(12)
            {
                // Tile centres sit at (x - 0.5, y - 0.5). Example: x = 0, y = -1 gives (-0.5,
                // -1.5), and x = 7, y = 10 gives (6.5, 9.5).
                Instantiate(floor_Sea, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity); //바다타일(8타일×12타일) 생성
            }
        }
        LandBottom(fieldType); //LandBottom 실행됨
    }

    private void LandBottom(int fieldType) //땅타일
    {
        //LandBottom도 맵종류에 의존함(기준 바닥), 다른 곳에서 맵종류를 건들면 문제 발생할 수 있음
        int edgeLength1 = 0; //특수 목적에 쓰임
        int edgeLength2 = 0; //특수 목적에 쓰임
        // fieldType is only 2 or 3 here, so edgeLength1 is horizontalBoarder - 1, which is 3 to 5.
        // Example: horizontalBoarder 4 gives a height range of 3..3, 5 gives 2..4, and 6 gives
        // 3..5.
        edgeLength1 = fieldType == 1 ? 9 : horizontalBoarder - 1;

        edgeLength2 = edgeLength1 - 2 < 2 ? 3 : edgeLength1 - 2;

        int maxWidthOfTile = 6; //세로타일 가운데 줄 땅타일 최대 길이
        int maxHeightOfTile = edgeLength1; //9 또는 horX - 1(static)
        int minWidthOfTile = 4; //세로타일 가운데 줄 땅타일 최소 길이
        int minHeightOfTile = edgeLength2; //3 ~ 7 (static, minHeight는 9 or horX - 3 + 1)
        int widthOfTile = Random.Range(minWidthOfTile, maxWidthOfTile + 1);
        int heightOfTIle = Random.Range(minHeightOfTile, maxHeightOfTile + 1);

        // Keeps the land's columns within 1..6. Example: width 4 gives ranX 1 or 2, so columns
        // 1..4 or 2..5. Width 6 gives an empty range, so Random.Range returns 1.
        int ranX = Random.Range(1, maxWidthOfTile - widthOfTile + 1); //1 ~ 6, 1 ~ 3, 1 ~ 2
        int ranY = Random.Range(1, maxHeightOfTile - heightOfTIle + 1); //1 ~ 3, 1 ~ 7

        // This is the first row past the bottom land, where both vertical bridges begin.
        bridgeStartY1 = ranY + heightOfTIle;
        bridgeStartY2 = ranY + heightOfTIle;

        //가로폭 1~6, 세로폭 1~9
        for (int x = 1; x <= 1 + maxWidthOfTile - 1; x++)
        {

            // Left, inner and right columns each get their own prefab set. Rows split into the
            // ranY row, middle rows and the last row, and nothing is placed outside ranY..ranY +
            // height - 1.
            if (ranX == x) //가장 왼쪽 줄 (첫번째 타일 좌표가 땅타일 x 시작 타일좌표와 일치할 때)
            {
                // Every land column is recorded so Bridge can find columns shared with the upper
                // lands.
                landBottomX.Add(x); //콤보1의 리스트에 리스트 형식에 맞게 X값 넣어줌

                for (int y = 1; y <= 1 + maxHeightOfTile - 1; y++)
                {
                    if (ranY == y) //가장 윗줄
                    {
                        Instantiate(floor_Land1, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1) //가운데 줄(시작줄 <= 마지막줄 - 1 이니까 여기까지 적어줌)
                    {
                        Instantiate(floor_Land4, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1) //가장 아래줄(땅타일 x 끝 타일의 타일좌표와 일치할 때)
                    {
                        Instantiate(floor_Land7, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            else if (ranX < x && x < ranX + widthOfTile - 1) //이번에는 Dungeon과 다르게 else if와 else는 두개의 if는 함께 참을 보일 수 없는 상황이라 else if와 else는 Or배타적
            {
                landBottomX.Add(x);

                for (int y = 1; y <= 1 + maxHeightOfTile - 1; y++)
                {
                    if (ranY == y)
                    {
                        Instantiate(floor_Land2, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land5, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land8, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            else if (x == ranX + widthOfTile - 1)
            {
                landBottomX.Add(x);

                for (int y = 1; y <= 1 + maxHeightOfTile - 1; y++)
                {
                    if (ranY == y)
                    {
                        Instantiate(floor_Land3, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land6, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land9, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
        }

        // Start only yields 2 or 3, so this always runs.
        if (2 <= fieldType)
        {
            LandUpperLeft(fieldType); //종류 2: 하나의 땅이 분계선으로 갈려진 모양, 종류 3: 분계선 위쪽 땅이 두 조각으로 나뉜 모양
        }
    }

    private void LandUpperLeft(int fieldType) //땅타일
    {
        // In type 3 the left land stays left of verticalBoarder. Example: verticalBoarder 3 allows
        // a width of 2 only.
        int maxWidthOfTile = fieldType == 2 ? 6 : verticalBoarder - 1;
        // Rows above horizontalBoarder up to 9. Example: horizontalBoarder 5 gives at most 4 rows,
        // starting at row 6.
        int maxHeightOfTile = 9 - (horizontalBoarder + 1) + 1;
        int minWidthOfTile = 2;
        int minHeightOfTile = 2;

        int widthOfTile = Random.Range(minWidthOfTile, maxWidthOfTile + 1); //2 ~ 6 | 2 ~ 3
        int heightOfTIle = Random.Range(minHeightOfTile, maxHeightOfTile + 1); //2 ~ 5

        int ranX = Random.Range(1, maxWidthOfTile - widthOfTile + 1); //1 ~ 5 | 1 ~ 2
        int ranY = Random.Range(horizontalBoarder + 1, horizontalBoarder + maxHeightOfTile - heightOfTIle + 1); //분계선 위쪽(horizontalBoarder + 1)부터

        // The bridge reaches up to the row just under this land, and the type 3 side bridge starts
        // at the column just right of it.
        bridgeGoalY1 = ranY - 1;
        bridgeStartX1 = ranX + widthOfTile;

        for (int x = ranX; x <= ranX + widthOfTile - 1; x++)
        {
            if (x == ranX)
            {
                landUpperLeftX.Add(x);

                for (int y = ranY; y <= ranY + heightOfTIle - 1; y++)
                {
                    if (ranY == y)
                    {
                        // Rows are recorded only in the first column, so each row appears once and
                        // in ascending order.
                        landUpperLeftY.Add(y);
                        Instantiate(floor_Land1, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        landUpperLeftY.Add(y);
                        Instantiate(floor_Land4, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        landUpperLeftY.Add(y);
                        Instantiate(floor_Land7, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            else if (ranX < x && x < ranX + widthOfTile - 1)
            {
                landUpperLeftX.Add(x);

                // This loops over the whole band above the border, but tiles are placed only on
                // this land's own rows.
                for (int y = (horizontalBoarder + 1); y <= (horizontalBoarder + maxHeightOfTile + 1); y++)
                {
                    if (ranY == y)
                    {
                        Instantiate(floor_Land2, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land5, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land8, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            else if (x == ranX + widthOfTile - 1)
            {
                landUpperLeftX.Add(x);

                for (int y = horizontalBoarder + 1; y <= horizontalBoarder + maxHeightOfTile + 1; y++)
                {
                    if (ranY == y)
                    {
                        Instantiate(floor_Land3, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land6, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land9, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            else //콤보 2
            {
                for (int y = horizontalBoarder + 1; y <= horizontalBoarder + maxHeightOfTile + 1; y++)
                {
                    Instantiate(floor_Sea, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity); //바다타일 생성
                } //하나의 땅조각으로 한 번
            }
        }
        // Both paths end in Bridge, so it runs exactly once.
        if (3 <= fieldType)
        {
            LandUpperRight(fieldType);
        }
        else
        {
            Bridge();
        }
    }

    //좌표 통일(외부 참조를 위함)을 위해서 x = 세로축 y = 가로축
    private void LandUpperRight(int fieldType) //fieldType, 즉 종류3은 각각의 위치가 마냥 우리가 바라보는 x,y순서와 일치하지 않을 수 있으니 대비
    {
        // Columns verticalBoarder + 1 to 6. Example: verticalBoarder 4 allows a width of 2 only,
        // at columns 5..6.
        int maxWidthOfTile = 6 - (verticalBoarder + 1) + 1;
        int maxHeightOfTile = 9 - (horizontalBoarder + 1) + 1;
        int minWidthOfTile = 2;
        int minHeightOfTile = 2;

        int widthOfTile = Random.Range(minWidthOfTile, maxWidthOfTile + 1); //2 ~ 3
        int heightOfTIle = Random.Range(minHeightOfTile, maxHeightOfTile + 1); //2 ~ 5

        int ranX = Random.Range(verticalBoarder + 1, verticalBoarder + (maxWidthOfTile - widthOfTile) + 1);
        int ranY = Random.Range(horizontalBoarder + 1, horizontalBoarder + maxHeightOfTile - heightOfTIle + 1);

        // Rows and columns just outside this land mark where the bottom bridge and the side bridge
        // end.
        bridgeGoalY2 = ranY - 1;
        bridgeGoalX1 = ranX - 1;

        //가로폭 1~6, 세로폭 1~9
        for (int x = ranX; x <= ranX + widthOfTile - 1; x++)
        {
            if (ranX == x) //가장 윗 줄 (첫번째 타일 좌표가 땅타일 x 시작 타일좌표와 일치할 때)
            {
                landUpperRightX.Add(x);

                for (int y = ranY; y <= ranY + heightOfTIle - 1; y++)
                {
                    if (ranY == y)
                    {
                        landUpperRightY.Add(y);
                        Instantiate(floor_Land1, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        landUpperRightY.Add(y);
                        Instantiate(floor_Land4, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        landUpperRightY.Add(y);
                        Instantiate(floor_Land7, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            // These are separate ifs, but with a width of at least 2 the three conditions never
            // hold together.
            if (ranX < x && x < ranX + widthOfTile - 1)
            {
                landUpperRightX.Add(x);

                for (int y = ranY; y <= ranY + heightOfTIle - 1; y++)
                {
                    if (ranY == y)
                    {
                        Instantiate(floor_Land2, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land5, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land8, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
            if (x == ranX + widthOfTile - 1)
            {
                landUpperRightX.Add(x);

                for (int y = ranY; y <= ranY + heightOfTIle - 1; y++)
                {
                    if (ranY == y)
                    {
                        Instantiate(floor_Land3, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (ranY < y && y < ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land6, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                    else if (y == ranY + heightOfTIle - 1)
                    {
                        Instantiate(floor_Land9, new Vector3(0 - 0.5f + x, 0 - 0.5f + y, 0), Quaternion.identity);
                    }
                }
            }
        }
        Bridge();
    }

    //다리 놓기
    private void Bridge()
    {
        //다리 놓이는 위치 랜덤 설정을 위한 리스트
        // Intersect yields distinct shared values in landBottomX order, which is ascending because
        // columns were added left to right.
        List<int> listBottomUpperLeft = landBottomX.Intersect(landUpperLeftX).ToList(); //intersect로 공통된 값 얻어와서 리스트로 만들어줌

        // These are columns shared by the bottom land and the upper-right land. The list stays
        // empty in type 2, so no second bridge is placed.
        List<int> listBottomUpperRight = landBottomX.Intersect(landUpperRightX).ToList();

        // These are rows shared by the two upper lands, used for the horizontal bridge between
        // them; empty in type 2.
        List<int> listUpperLeftToRight = landUpperLeftY.Intersect(landUpperRightY).ToList();

        // The pick runs from the first shared column up to, but not including, the last. A single
        // shared column returns that column.
        if (listBottomUpperLeft.Count != 0) //리스트 값이 존재할 때(교집합으로 넘어온 수)
        {
            //다리 씌울 땅을 선택해줌(리스트의 [0]~[끝] 사이의 값 랜덤)
            int RanBridgeLandX = Random.Range(listBottomUpperLeft[0], listBottomUpperLeft[listBottomUpperLeft.Count - 1]);

            //bridgeStartY1부터 bridgeGoalY1까지 y축(Row)을 증가시키면서 다리를 놓아줌(X,Y좌표 구분))
            for (int y = bridgeStartY1; y <= bridgeGoalY1; y++)
            {
                // The bridge fills rows from bridgeStartY1 to bridgeGoalY1. If the start is above
                // the goal, nothing is placed.
                Instantiate(floor_bridge, new Vector3(0 - 0.5f + RanBridgeLandX, 0 - 0.5f + y, 0), Quaternion.identity);
            }
        }
        if (listBottomUpperRight.Count != 0)
        {
            int RanBridgeLandX = Random.Range(listBottomUpperRight[0], listBottomUpperRight[listBottomUpperRight.Count - 1]);

            for (int y = bridgeStartY2; y <= bridgeGoalY2; y++)
            {
                Instantiate(floor_bridge, new Vector3(0 - 0.5f + RanBridgeLandX, 0 - 0.5f + y, 0), Quaternion.identity);
            }
        }
        if (listUpperLeftToRight.Count != 0)
        {
            int RanBridgeLandY = Random.Range(listUpperLeftToRight[0], listUpperLeftToRight[listUpperLeftToRight.Count - 1]);

            for (int x = bridgeStartX1; x <= bridgeGoalX1; x++)
            {
                Instantiate(floor_bridge, new Vector3(0 - 0.5f + x, 0 - 0.5f + RanBridgeLandY, 0), Quaternion.identity);
            }
        }
        Hole();
    }

    //Hole은 1개 배치(맵종류 3에서는 두 윗땅 중 하나를 랜덤으로 고름)
    private void Hole()
    {
        // holeCnt is 1 or 2 and only picks which land gets the single hole. In type 3 each upper
        // land is picked about half the time.
        int holeCnt = Random.Range(1, 3);

        int RandomHoleLandX;
        int RandomHoleLandY;

        if (fieldType == 3 && holeCnt == 2)
        {
            RandomHoleLandX = Random.Range(landUpperRightX[0], landUpperRightX[landUpperRightX.Count - 1]);
            RandomHoleLandY = Random.Range(landUpperRightY[0], landUpperRightY[landUpperRightY.Count - 1]);
        }
        else
        {
            // LandUpperLeft always runs before this, so these lists are never empty. Example:
            // columns 2..4 put the hole in column 2 or 3.
            RandomHoleLandX = Random.Range(landUpperLeftX[0], landUpperLeftX[landUpperLeftX.Count - 1]);
            RandomHoleLandY = Random.Range(landUpperLeftY[0], landUpperLeftY[landUpperLeftY.Count - 1]);
        }

        // The hole uses the same half-tile offset as the tiles, so it lands on a tile centre.
        Instantiate(floor_hole, new Vector3(0 - 0.5f + RandomHoleLandX, 0 - 0.5f + RandomHoleLandY, 0), Quaternion.identity);
    }

    void Update()
    {

    }
}
