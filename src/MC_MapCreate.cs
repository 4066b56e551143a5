/*
 * Builds a random dungeon of ten rectangular rooms and returns it as comma-separated text.
 * createMap places the rooms without overlap, then triangulates their centre points: each is
 * inserted into a large enclosing triangle, edges are flipped while an opposite point lies inside
 * a circumcircle, and triangles touching the enclosing triangle are dropped. The remaining
 * triangle edges become room-to-room sides, labelled in order of length so that only some become
 * corridors. Room interiors, the start and goal marks and L-shaped corridors are drawn into one
 * grid, which is then sheared into a diagonal layout. The static steps pass all state to each
 * other as local dictionaries and lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップ作成
/// </summary>
public class MC_MapCreate {

    /// <summary>
    /// マップ管理構造体
    /// </summary>
    private class RoomInfo {
        public int nId;
        /// <summary>
        /// Lower-left cell of the room; it starts at the origin and only moves in whole-cell steps,
        /// so it stays integral.
        /// </summary>
        public Vector2 vecPos;
        /// <summary>
        /// Centre, kept as vecPos + vecSizeHalf; sizes are odd, so it sits on a half cell, e.g.
        /// position (0,0) with size 5 gives 2.5.
        /// </summary>
        public Vector2 vecPivot;
        /// <summary>
        /// Width and height in cells, each 5 or 7 after _createRoom.
        /// </summary>
        public Vector2 vecSize;
        public Vector2 vecSizeHalf;
        /// <summary>
        /// Cell strings indexed [x][y]; only the inner cells, without the outer ring, are copied
        /// into the map.
        /// </summary>
        public string[][] sMap;

        public RoomInfo() {}
    }

    /// <summary>
    /// 三角
    /// </summary>
    private class Triangle {
        public int nId;
        public Vector2 vecPoint1;
        public Vector2 vecPoint2;
        public Vector2 vecPoint3;
        /// <summary>
        /// Circumcentre of the three points; fRadius is its distance to vecPoint1, and both feed
        /// the flip test.
        /// </summary>
        public Vector2 vecPivot;
        public float fRadius;
        /// <summary>
        /// Set once the triangle has been checked against every other triangle without causing a
        /// flip; triangles made by a flip start unset.
        /// </summary>
        public bool bFlip;

        /// <summary>
        /// 使用している部屋のID
        /// </summary>
        public int nRoom1;
        /// <summary>
        /// nRoomK is the id of the room whose pivot is vecPointK; 0 marks a vertex of the enclosing
        /// triangle.
        /// </summary>
        public int nRoom2;
        public int nRoom3;

        public Triangle(int nId, Vector2 vec1, Vector2 vec2, Vector2 vec3) {
            this.nId = nId;
            this.vecPoint1 = vec1;
            this.vecPoint2 = vec2;
            this.vecPoint3 = vec3;
            this.bFlip = false;
            this.vecPivot = _getCircumscribedCircle_Pivot(this.vecPoint1, this.vecPoint2, this.vecPoint3);
            this.fRadius = Vector2.Distance(this.vecPivot, this.vecPoint1);
        }

        /// <summary>
        /// 部屋のIDをセット
        /// </summary>
        /// <param name="nRoom1"></param>
        /// <param name="nRoom2"></param>
        /// <param name="nRoom3"></param>
        public void setRoomId(int nRoom1, int nRoom2, int nRoom3) {
            this.nRoom1 = nRoom1;
            this.nRoom2 = nRoom2;
            this.nRoom3 = nRoom3;
        }

        /// <summary>
        /// 座標がこの三角内にあるか判定
        /// </summary>
        /// <returns>内、外</returns>
        public bool isInTriangle(Vector2 vecPoint) {
            // Each d is the cross product of one edge with the vector from that edge to the point;
            // all three share a sign only when the point is strictly inside, for either winding,
            // and a point on an edge gives a zero and counts as outside.
            Vector2 a = this.vecPoint2 - this.vecPoint1;
            Vector2 b = this.vecPoint3 - this.vecPoint2;
            Vector2 c = this.vecPoint1 - this.vecPoint3;
            Vector2 ap = vecPoint - this.vecPoint1;
            Vector2 bp = vecPoint - this.vecPoint2;
            Vector2 cp = vecPoint - this.vecPoint3;
            float d23 = a.x * bp.y - a.y * bp.x;
            float d31 = b.x * cp.y - b.y * cp.x;
            float d12 = c.x * ap.y - c.y * ap.x;
            if ((d23 < 0 && d31 < 0 && d12 < 0) || (0 < d23 && 0 < d31 && 0 < d12)) {
                return true;
            }
            return false;
        }
    }


    /// <summary>
    /// 辺
    /// </summary>
    private class Side {
        /// <summary>
        /// Room ids at the two ends of the side.
        /// </summary>
        public int nIdA;
        public int nIdB;
        /// <summary>
        /// Distance between the two room pivots; sides are labelled shortest first.
        /// </summary>
        public float fDis;
        public int nTeamId;
        public List<int> listNext;
        public List<int> listPrev;
        /// <summary>
        /// チームID
        /// 0  : 未接触
        /// -1 : 通路として確定
        /// </summary>
        public Side(int nIdA, int nIdB, float fDis) {
            this.nIdA = nIdA;
            this.nIdB = nIdB;
            this.fDis = fDis;
            this.nTeamId = 0;
            this.listNext = new List<int>();
            this.listPrev = new List<int>();
        }
    }

    
	  public enum E_MAPDATA_ERROR{
	CLEAN,
	NON_START,
	NON_GOAL
}
	
	public enum E_TYPE{
		ENPTY,
		GROUND,
		OBSTACLE,
		HIDDEN_PASSAGE,
		SIGNBOARD,
		RECOVERY,
		MOVE_U,
		MOVE_D,
		DAMAGE_S,
		DAMAGE_L,
		JUMP_U,
		JUMP_D,
		WARP_I,
		WARP_O,
		REVARSE,
		START,
		GORL,
		COIN,
		TREASURE,
		NOTE,
		ENEMY,
		FRIEND
	}



	public enum E_TILE_CHARA{
		NONE,	
		ENEMY,     
		FRIEND
	}
	
	public enum E_TILE_ITEM{
		NONE,
		COIN,   
		TREASURE, 
		NOTE
	}

    /// <summary>
    /// 部屋作成
    /// </summary>
    /// <param name="nRoomCnt">生成する部屋の数</param>
    /// <returns></returns>
    private static Dictionary<int, RoomInfo> _createRoom(int nRoomCnt) {
        bool bFlag;
        RoomInfo cRoom;
        Dictionary<int, RoomInfo> dicRoom = new Dictionary<int, RoomInfo>();
        // 部屋の作成
        for (int nI = 0; nI < nRoomCnt; ++nI) {
            cRoom = new RoomInfo();

            // 管理するIDを登録
            cRoom.nId = nI + 1;

            // 部屋の座標初期化
            cRoom.vecPos = Vector2.zero;

            // 部屋のサイズ作成(ランダム)
            cRoom.vecSize = new Vector2(Random.Range(4, 8), Random.Range(4, 8));
            // 割り算の誤差を防ぐため、偶数は奇数にする
            cRoom.vecSize.x += (cRoom.vecSize.x % 2) == 0 ? 1 : 0;
            // Together with the x line above: integer Random.Range excludes 8, so each side starts
            // as 4 to 7 and ends as 5 or 7 (4 becomes 5, 6 becomes 7).
            cRoom.vecSize.y += (cRoom.vecSize.y % 2) == 0 ? 1 : 0;

            // 中心編集
            cRoom.vecSizeHalf = cRoom.vecSize / 2;
            cRoom.vecPivot = cRoom.vecPos + cRoom.vecSizeHalf;

            // 部屋内容初期化
            cRoom.sMap = new string[(int)cRoom.vecSize.x][];
            for (int nJ = 0; nJ < cRoom.sMap.Length; ++nJ) {
                cRoom.sMap[nJ] = new string[(int)cRoom.vecSize.y];
                for (int nK = 0; nK < cRoom.sMap[nJ].Length; ++nK) {
                    cRoom.sMap[nJ][nK] = "*"; // 初期値：床
                }
            }

            // マップの作成
            bFlag = false;
            // Random direction; the z part of the sphere sample is dropped, and the first room
            // skips the loop below and stays at the origin.
            Vector2 vecPathVal = Random.insideUnitSphere;
            while (!bFlag && 0 < dicRoom.Count) {
                // 部屋の座標を重心から放射状に拡張
                cRoom.vecPos.x += Mathf.Sign(vecPathVal.x) * Mathf.CeilToInt(Mathf.Abs(vecPathVal.x * Random.Range(1.0f, cRoom.vecSize.x)));
                cRoom.vecPos.y += Mathf.Sign(vecPathVal.y) * Mathf.CeilToInt(Mathf.Abs(vecPathVal.y * Random.Range(1.0f, cRoom.vecSize.y)));
                cRoom.vecPivot = cRoom.vecPos + cRoom.vecSizeHalf;
                bFlag = true;
                // Rectangles overlap when the centre gap is below the summed half sizes on both
                // axes; e.g. sizes 5 and 7 need a gap of at least 6 on one axis, and a gap of
                // exactly 6 means touching edges, which is accepted.
                foreach (RoomInfo data in dicRoom.Values) {
                    // 矩形の中心点を比較
                    if (Mathf.Abs(data.vecPivot.x - cRoom.vecPivot.x) < cRoom.vecSizeHalf.x + data.vecSizeHalf.x
                        && Mathf.Abs(data.vecPivot.y - cRoom.vecPivot.y) < cRoom.vecSizeHalf.y + data.vecSizeHalf.y) {
                        bFlag = false;
                        break;
                    }
                }
            }

            // リストに登録
            dicRoom.Add(cRoom.nId, cRoom);
        }
        Debug.Log("部屋作成数 : " + dicRoom.Count);
        return dicRoom;
    }

    /// <summary>
    /// 三角に外接する円の中心を求める
    /// </summary>
    /// <param name="vec1">三角の座標</param>
    /// <param name="vec2">三角の座標</param>
    /// <param name="vec3">三角の座標</param>
    /// <returns>外接円の中心</returns>
    private static Vector2 _getCircumscribedCircle_Pivot(Vector2 vec1, Vector2 vec2, Vector2 vec3) {
        // Closed-form circumcentre, the point equidistant from all three vertices; collinear
        // points make the denominators zero, so the result becomes infinite or NaN.
        Vector2 vec;
        Vector2 vec1_2;
        vec1_2.x = vec1.x * vec1.x;
        vec1_2.y = vec1.y * vec1.y;
        Vector2 vec2_2;
        vec2_2.x = vec2.x * vec2.x;
        vec2_2.y = vec2.y * vec2.y;
        Vector2 vec3_2;
        vec3_2.x = vec3.x * vec3.x;
        vec3_2.y = vec3.y * vec3.y;

        // e.g. (0,0), (2,0), (0,2): x = 8 / 8 = 1 and y = -8 / -8 = 1, giving (1,1).
        vec.x = ((vec1.y - vec3.y) * (vec1_2.y - vec2_2.y + vec1_2.x - vec2_2.x) - (vec1.y - vec2.y) * (vec1_2.y - vec3_2.y + vec1_2.x - vec3_2.x))
            / (2.0f * (vec1.y - vec3.y) * (vec1.x - vec2.x) - 2.0f * (vec1.y - vec2.y) * (vec1.x - vec3.x));
        vec.y = ((vec1.x - vec3.x) * (vec1_2.x - vec2_2.x + vec1_2.y - vec2_2.y) - (vec1.x - vec2.x) * (vec1_2.x - vec3_2.x + vec1_2.y - vec3_2.y))
            / (2.0f * (vec1.x - vec3.x) * (vec1.y - vec2.y) - 2.0f * (vec1.x - vec2.x) * (vec1.y - vec3.y)) ;

        return vec;
    }

    /// <summary>
    /// ドロネー分割の三角を描く
    /// </summary>
    /// <param name="fX">親矩形の座標</param>
    /// <param name="fY">親矩形の座標</param>
    /// <param name="fW">親矩形の幅</param>
    /// <param name="fH">親矩形の高さ</param>
    /// <param name="dicRoom">部屋の矩形リスト</param>
    /// <returns>三角リスト</returns>
    private static List<Triangle> _createRoot(float fX, float fY, float fW, float fH, Dictionary<int, RoomInfo> dicRoom) {
        int nId = 1;
        bool bFlag;
        float fDis;
        Vector2 vec1, vec2, vec3;
        Triangle cData, cMasterTriangle;
        List<Triangle> listTriangle = new List<Triangle>();
        // すべての部屋を含む正三角形を作る
        fDis = (fW * fW + fH * fH) / 2.0f / 2.0f;
        cMasterTriangle = new Triangle(
            nId++, 
            new Vector2(fX - 2.0f * fDis, fY - Mathf.Sqrt(fDis * 3.0f)), 
            new Vector2(fX + 2.0f * fDis, fY - Mathf.Sqrt(fDis * 3.0f)), 
            new Vector2(fX, fY + 2.0f * fDis));
        // Room id 0 marks vertices that are not rooms; triangles keeping one are removed below.
        cMasterTriangle.setRoomId(0, 0, 0);
        listTriangle.Add(cMasterTriangle);

        // 作った正三角形を基準に、三角を吸収させて垂直二等分線を作る
        bFlag = false;
        // Each pass finds the first triangle strictly containing a room pivot, splits it at that
        // pivot into three triangles with the parent's winding, and restarts because the list
        // changed. It ends when no pivot lies strictly inside any triangle; a pivot exactly on an
        // edge is inside neither triangle, so it is not inserted.
        while (!bFlag) {
            bFlag = true;
            for (int nI = 0, nI_Max = listTriangle.Count; nI < nI_Max; ++nI) {
                foreach (RoomInfo cRoom in dicRoom.Values) {
                    if (listTriangle[nI].isInTriangle(cRoom.vecPivot)) {
                        vec1 = listTriangle[nI].vecPoint1;
                        vec2 = listTriangle[nI].vecPoint2;
                        vec3 = listTriangle[nI].vecPoint3;
                        cData = new Triangle(nId++, vec1, vec2, cRoom.vecPivot);
                        // Room ids follow their vertices, and the new pivot is point 3 in each
                        // child.
                        cData.setRoomId(listTriangle[nI].nRoom1, listTriangle[nI].nRoom2, cRoom.nId);
                        listTriangle.Add(cData);
                        cData = new Triangle(nId++, vec2, vec3, cRoom.vecPivot);
                        cData.setRoomId(listTriangle[nI].nRoom2, listTriangle[nI].nRoom3, cRoom.nId);
                        listTriangle.Add(cData);
                        cData = new Triangle(nId++, vec3, vec1, cRoom.vecPivot);
                        cData.setRoomId(listTriangle[nI].nRoom3, listTriangle[nI].nRoom1, cRoom.nId);
                        listTriangle.Add(cData);
                        // The children were appended at the end, so removing the parent by index
                        // leaves them in place.
                        listTriangle.RemoveAt(nI);
                        bFlag = false;
                        break;
                    }
                }
                if (!bFlag) break;
            }
        }

        // 反転処理
        bFlag = false;
        // A flip changes the list, which would break the foreach enumerators, so both loops stop
        // and the scan restarts; triangles already marked bFlip are skipped, and the loop ends
        // after a full pass with no flip.
        while (!bFlag) {
            bFlag = true;
            foreach (Triangle cSrc in listTriangle) {
                if (cSrc.bFlip) continue;
                foreach (Triangle cRef in listTriangle) {
                    // Both triangles made by one flip take cSrc's nId, so this also skips
                    // comparing them with each other.
                    if (cSrc.nId == cRef.nId) continue;
                    bFlag = _fFripTriangle(listTriangle, cSrc, cRef);
                    if (!bFlag) break;
                }
                if (!bFlag) break;
                cSrc.bFlip = true;
            }
        }

        // すべての部屋を含む正三角形の中にある三角を消す
        bFlag = false;
        // Removing every triangle that has a vertex of the enclosing triangle leaves only
        // triangles whose three room ids are real dicRoom keys, which _createSide needs when it
        // looks up pivots.
        while (!bFlag) {
            bFlag = true;
            for (int nI = 0, nI_Max = listTriangle.Count; nI < nI_Max; ++nI) {
                if (cMasterTriangle.vecPoint1 == listTriangle[nI].vecPoint1
                    || cMasterTriangle.vecPoint1 == listTriangle[nI].vecPoint2
                    || cMasterTriangle.vecPoint1 == listTriangle[nI].vecPoint3
                    || cMasterTriangle.vecPoint2 == listTriangle[nI].vecPoint1
                    || cMasterTriangle.vecPoint2 == listTriangle[nI].vecPoint2
                    || cMasterTriangle.vecPoint2 == listTriangle[nI].vecPoint3
                    || cMasterTriangle.vecPoint3 == listTriangle[nI].vecPoint1
                    || cMasterTriangle.vecPoint3 == listTriangle[nI].vecPoint2
                    || cMasterTriangle.vecPoint3 == listTriangle[nI].vecPoint3) {
                    listTriangle.RemoveAt(nI);
                    bFlag = false;
                    break;
                }
            }
        }
        Debug.Log("三角数 : " + listTriangle.Count);
        return listTriangle;
    }

    /// <summary>
    /// 三角同士の辺が一致しているか判定し一致していれば反転させる
    /// </summary>
    /// <param name="listTriangle">三角リスト</param>
    /// <param name="cSrc">判定する三角１</param>
    /// <param name="cRef">判定する三角２</param>
    /// <returns>終了判定</returns>
    private static bool _fFripTriangle(List<Triangle> listTriangle, Triangle cSrc, Triangle cRef) {
        // The three blocks test cSrc's edges p1-p2, p2-p3 and p3-p1. A neighbour shares an edge
        // when it holds the same two points in the opposite order, as adjacent triangles of one
        // winding do; its third point vec is then tested against cSrc's circumcircle.
        float ft = 0.0f;
        int nRoom = 0;
        Vector2 vec = Vector2.zero;
        if (cSrc.vecPoint2 == cRef.vecPoint1 && cSrc.vecPoint1 == cRef.vecPoint2) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint3);
            vec = cRef.vecPoint3;
            nRoom = cRef.nRoom3;
        } else if (cSrc.vecPoint2 == cRef.vecPoint2 && cSrc.vecPoint1 == cRef.vecPoint3) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint1);
            vec = cRef.vecPoint1;
            nRoom = cRef.nRoom1;
        } else if (cSrc.vecPoint2 == cRef.vecPoint3 && cSrc.vecPoint1 == cRef.vecPoint1) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint2);
            vec = cRef.vecPoint2;
            nRoom = cRef.nRoom2;
        }
        // vec lies strictly inside the circle: edge p1-p2 is replaced by p3-vec, giving two
        // triangles with the same winding and room ids kept on their vertices; false tells the
        // caller the list changed.
        if (0.0f < ft && ft < cSrc.fRadius) {
            Vector2 v1 = cSrc.vecPoint1;
            Vector2 v2 = cSrc.vecPoint2;
            Vector2 v3 = cSrc.vecPoint3;
            Triangle data;
            data = new Triangle(cSrc.nId, v3, v1, vec);
            data.setRoomId(cSrc.nRoom3, cSrc.nRoom1, nRoom);
            listTriangle.Add(data);
            data = new Triangle(cSrc.nId, v2, v3, vec);
            data.setRoomId(cSrc.nRoom2, cSrc.nRoom3, nRoom);
            listTriangle.Add(data);
            listTriangle.Remove(cSrc);
            listTriangle.Remove(cRef);
            return false;
        }

        // ft keeps any earlier value, which already failed the radius test, so only a match on
        // this edge can lead to a flip.
        if (cSrc.vecPoint3 == cRef.vecPoint1 && cSrc.vecPoint2 == cRef.vecPoint2) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint3);
            vec = cRef.vecPoint3;
            nRoom = cRef.nRoom3;
        } else if (cSrc.vecPoint3 == cRef.vecPoint2 && cSrc.vecPoint2 == cRef.vecPoint3) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint1);
            vec = cRef.vecPoint1;
            nRoom = cRef.nRoom1;
        } else if (cSrc.vecPoint3 == cRef.vecPoint3 && cSrc.vecPoint2 == cRef.vecPoint1) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint2);
            vec = cRef.vecPoint2;
            nRoom = cRef.nRoom2;
        }
        // Edge p2-p3 is replaced by p1-vec.
        if (0.0f < ft && ft < cSrc.fRadius) {
            Vector2 v1 = cSrc.vecPoint1;
            Vector2 v2 = cSrc.vecPoint2;
            Vector2 v3 = cSrc.vecPoint3;
            Triangle data;
            data = new Triangle(cSrc.nId, v1, v2, vec);
            data.setRoomId(cSrc.nRoom1, cSrc.nRoom2, nRoom);
            listTriangle.Add(data);
            data = new Triangle(cSrc.nId, v3, v1, vec);
            data.setRoomId(cSrc.nRoom3, cSrc.nRoom1, nRoom);
            listTriangle.Add(data);
            listTriangle.Remove(cSrc);
            listTriangle.Remove(cRef);
            return false;
        }

        if (cSrc.vecPoint1 == cRef.vecPoint1 && cSrc.vecPoint3 == cRef.vecPoint2) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint3);
            vec = cRef.vecPoint3;
            nRoom = cRef.nRoom3;
        } else if (cSrc.vecPoint1 == cRef.vecPoint2 && cSrc.vecPoint3 == cRef.vecPoint3) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint1);
            vec = cRef.vecPoint1;
            nRoom = cRef.nRoom1;
        } else if (cSrc.vecPoint1 == cRef.vecPoint3 && cSrc.vecPoint3 == cRef.vecPoint1) {
            ft = Vector2.Distance(cSrc.vecPivot, cRef.vecPoint2);
            vec = cRef.vecPoint2;
            nRoom = cRef.nRoom2;
        }
        // Edge p3-p1 is replaced by p2-vec.
        if (0.0f < ft && ft < cSrc.fRadius) {
            Vector2 v1 = cSrc.vecPoint1;
            Vector2 v2 = cSrc.vecPoint2;
            Vector2 v3 = cSrc.vecPoint3;
            Triangle data;
            data = new Triangle(cSrc.nId, v2, v3, vec);
            data.setRoomId(cSrc.nRoom2, cSrc.nRoom3, nRoom);
            listTriangle.Add(data);
            data = new Triangle(cSrc.nId, v1, v2, vec);
            data.setRoomId(cSrc.nRoom1, cSrc.nRoom2, nRoom);
            listTriangle.Add(data);
            listTriangle.Remove(cSrc);
            listTriangle.Remove(cRef);
            return false;
        }

        // No shared edge needs flipping, so the caller keeps scanning.
        return true;
    }

    /// <summary>
    /// 辺に自分のチームと他のチームをセットする
    /// </summary>
    /// <param name="nId">セットする辺ID</param>
    /// <param name="nTeamId">セットするチームのID</param>
    private static void _changeTeamId(Dictionary<int, Side> listSide, int nId, int nTeamId) {
        // Relabels this side, then follows only the first labelled side in listNext and the first
        // in listPrev, stopping at a side that already has nTeamId and otherwise recursing into
        // it. Each side is in its own lists, so once it is labelled, meeting itself as the first
        // labelled entry ends that branch.
        listSide[nId].nTeamId = nTeamId;
        foreach (int nNext in listSide[nId].listNext) {
            if (listSide[nNext].nTeamId == 0) continue;
            if (nTeamId == listSide[nNext].nTeamId) break;
            _changeTeamId(listSide, nNext, nTeamId);
            break;
        }
        foreach (int nPrev in listSide[nId].listPrev) {
            if (listSide[nPrev].nTeamId == 0) continue;
            if (nTeamId == listSide[nPrev].nTeamId) break;
            _changeTeamId(listSide, nPrev, nTeamId);
            break;
        }
    }

    /// <summary>
    /// 辺の作成
    /// </summary>
    /// <param name="dicRoom">部屋のリスト</param>
    /// <param name="listTriangle">三角リスト</param>
    /// <returns>辺リスト</returns>
    private static Dictionary<int, Side> _createSide(Dictionary<int, RoomInfo> dicRoom, List<Triangle> listTriangle) {
        int nRoomId1, nRoomId2, nRoomId3;
        int nId;
        bool bFlag;
        List<int> listConnection;
        Dictionary<int, Side> listSide = new Dictionary<int, Side>();
        nId = 1;

        // 三角から辺の情報を取る
        foreach(Triangle cTriangle in listTriangle) {
            nRoomId1 = cTriangle.nRoom1;
            nRoomId2 = cTriangle.nRoom2;
            nRoomId3 = cTriangle.nRoom3;
            bFlag = false;
            foreach (Side cSide in listSide.Values) {
                if ((cSide.nIdA == nRoomId1 && cSide.nIdB == nRoomId2)
                    || (cSide.nIdA == nRoomId2 && cSide.nIdB == nRoomId1)) {
                    bFlag = true;
                    break;
                }
            }
            if (!bFlag) listSide.Add(nId++, new Side(nRoomId1, nRoomId2, Vector2.Distance(dicRoom[nRoomId1].vecPivot, dicRoom[nRoomId2].vecPivot)));

            bFlag = false;
            foreach (Side cSide in listSide.Values) {
                if ((cSide.nIdA == nRoomId2 && cSide.nIdB == nRoomId3)
                    || (cSide.nIdA == nRoomId3 && cSide.nIdB == nRoomId2)) {
                    bFlag = true;
                    break;
                }
            }
            if (!bFlag) listSide.Add(nId++, new Side(nRoomId2, nRoomId3, Vector2.Distance(dicRoom[nRoomId2].vecPivot, dicRoom[nRoomId3].vecPivot)));

            bFlag = false;
            foreach (Side cSide in listSide.Values) {
                if ((cSide.nIdA == nRoomId3 && cSide.nIdB == nRoomId1)
                    || (cSide.nIdA == nRoomId1 && cSide.nIdB == nRoomId3)) {
                    bFlag = true;
                    break;
                }
            }
            if (!bFlag) listSide.Add(nId++, new Side(nRoomId3, nRoomId1, Vector2.Distance(dicRoom[nRoomId3].vecPivot, dicRoom[nRoomId1].vecPivot)));
        }

        // 距離が短い順に並び変え
        listConnection = new List<int>();
        // Side 1 is seeded first and skipped in the loop, so listConnection holds key 1 once.
        listConnection.Add(1);
        int nPos;
        // Insertion sort of side keys by fDis, shortest first; a side equal in length to an
        // existing entry goes after it. e.g. distances {1: 8, 2: 5, 3: 8} give 2, 1, 3.
        foreach(KeyValuePair<int, Side> cSide in listSide) {
            if (cSide.Key == 1) continue;
            nPos = 0;
            for (; nPos < listConnection.Count; ++nPos) {
                if (cSide.Key != listConnection[nPos] && cSide.Value.fDis < listSide[listConnection[nPos]].fDis) {
                    listConnection.Insert(nPos, cSide.Key);
                    break;
                }
            }
            if (nPos == listConnection.Count) listConnection.Add(cSide.Key);
        }

        // 隣接している辺を確認する
        foreach (KeyValuePair<int, Side> cData1 in listSide) {
            foreach (KeyValuePair<int, Side> cData2 in listSide) {
                if (cData1.Value.nIdB == cData2.Value.nIdA
                    || cData1.Value.nIdB == cData2.Value.nIdB) {
                    cData1.Value.listNext.Add(cData2.Key);
                }
                if (cData1.Value.nIdA == cData2.Value.nIdA 
                    || cData1.Value.nIdA == cData2.Value.nIdB) {
                    cData1.Value.listPrev.Add(cData2.Key);
                }
            }
        }

        // 辺を結合していく
        foreach(int tmp in listConnection) {
            // 前後で同じチームに属している場合はチーム分けしない
            // 前後で違うチームに属している場合はチーム分けしない
            // 前後で同じチームに属していない場合はチーム分けする
            int nNextTeamID = 0;
            // The first labelled side met at each end gives that end's team; the side itself is
            // still 0 here and is skipped.
            foreach(int tmpNext in listSide[tmp].listNext) {
                if (listSide[tmpNext].nTeamId == 0) continue;
                nNextTeamID = listSide[tmpNext].nTeamId;
                break;
            }
            int nPrevTeamID = 0;
            foreach(int tmpPrev in listSide[tmp].listPrev) {
                if (listSide[tmpPrev].nTeamId == 0) continue;
                nPrevTeamID = listSide[tmpPrev].nTeamId;
                break;
            }

            // Neither end touches a labelled side, so a new team named after this side's key
            // starts.
            if (nNextTeamID == 0 && nPrevTeamID == 0) {
                listSide[tmp].nTeamId = tmp;
            }
            else if(nNextTeamID == nPrevTeamID) {
                // Both ends already reach the same team, so this side stays 0 and _createMapData
                // skips it.
                listSide[tmp].nTeamId = 0;
            }
            else if(nNextTeamID == 0 || nPrevTeamID == 0) {
                // Only one end is labelled; Max picks that team because the other is 0.
                listSide[tmp].nTeamId = Mathf.Max(nNextTeamID, nPrevTeamID);
            }
            else {
                // Two different teams meet: this side takes the smaller id and _changeTeamId
                // pushes it along the neighbouring chain.
                if (nNextTeamID < nPrevTeamID) {
                    _changeTeamId(listSide, tmp, nNextTeamID);
                } else {
                    _changeTeamId(listSide, tmp, nPrevTeamID);
                }
            }
        }
        
        return listSide;
    }

    /// <summary>
    /// スタートとゴールを作って部屋にセットする
    /// </summary>
    /// <param name="dicRoom">部屋リスト</param>
    private static void _setStartGoal(Dictionary<int, RoomInfo> dicRoom) {
        int nId = 1;
        // Integer Random.Range excludes the maximum: for size 5 the start is at 2, the centre, and
        // for size 7 it is 2 to 4, inside the cells _createMapData copies.
        int nX = Random.Range(2, (int)dicRoom[nId].vecSize.x - 2);
        int nY = Random.Range(2, (int)dicRoom[nId].vecSize.y - 2);
        dicRoom[nId].sMap[nX][nY] = "S";

        // With ten rooms this is room 9; goal cells run from 1 to size-2, e.g. 1 to 3 for size 5.
        nId = dicRoom.Count - 1;
        nX = Random.Range(1, (int)dicRoom[nId].vecSize.x - 1);
        nY = Random.Range(1, (int)dicRoom[nId].vecSize.y - 1);
        Debug.Log("Goal : " + dicRoom[nId].vecPos + " : " + dicRoom[nId].vecSize);
        dicRoom[nId].sMap[nX][nY] = "@"; 
    }

    /// <summary>
    /// マップを作成する
    /// </summary>
    /// <param name="nMinX">最小のX</param>
    /// <param name="nMinY">最小のY</param>
    /// <param name="nWidth">幅</param>
    /// <param name="nHeight">高さ</param>
    /// <param name="dicRoom">部屋リスト</param>
    /// <param name="dicSide">辺リスト</param>
    /// <returns>地図データ</returns>
    private static string[][] _createMapData(int nMinX, int nMinY, int nWidth, int nHeight, Dictionary<int, RoomInfo> dicRoom, Dictionary<int, Side> dicSide) {
        int nX, nY;
        // Grid indexed [x][y] in cells relative to the bounding box minimum; '-' marks an empty
        // cell.
        string[][] data = new string[nWidth][];
        for (int nI = 0; nI < data.Length; ++nI) {
            data[nI] = new string[nHeight];
            for (int nJ = 0; nJ < data[nI].Length; ++nJ) {
                data[nI][nJ] = "-";
            }
        }
        foreach (RoomInfo cRoom in dicRoom.Values) {
            // Only interior cells 1 to size-2 are copied, so each room's outer ring stays '-'
            // unless a corridor later passes through it.
            for (int nI = 1; nI < cRoom.vecSize.x - 1; ++nI) {
                for (int nJ = 1; nJ < cRoom.vecSize.y - 1; ++nJ) {
                    nX = (int)cRoom.vecPos.x + nI - nMinX;
                    nY = (int)cRoom.vecPos.y + nJ - nMinY;
                    data[nX][nY] = cRoom.sMap[nI][nJ];
                }
            }
        }
        foreach (Side cSide in dicSide.Values) {
            // Only sides with a positive team become corridors.
            if (cSide.nTeamId <= 0) continue;
            // The parity of nOffset picks whether the first leg runs along x or y; incrementing it
            // after each leg makes the second leg use the other axis, so the two legs form an L.
            int nOffset = Random.Range(0, 10);
            for (int nK = 0; nK < 2; ++nK) {
                if (nOffset % 2 == 0) {
                    // The x leg runs at B's y on the first pass and A's y on the second, and the y
                    // leg uses B's x first and A's x second, so the legs meet at (A.x, B.y) or
                    // (B.x, A.y). e.g. A (2.5,2.5), B (10.5,6.5), x first: cells x 2 to 10 at y 6,
                    // then y 2 to 6 at x 2.
                    int nMin = Mathf.FloorToInt(Mathf.Min(dicRoom[cSide.nIdA].vecPivot.x, dicRoom[cSide.nIdB].vecPivot.x));
                    int nMax = Mathf.CeilToInt(Mathf.Max(dicRoom[cSide.nIdA].vecPivot.x, dicRoom[cSide.nIdB].vecPivot.x));
                    nY = Mathf.FloorToInt((nK == 0 ? dicRoom[cSide.nIdB].vecPivot.y : dicRoom[cSide.nIdA].vecPivot.y) - nMinY);
                    for (int nI = nMin; nI < nMax; ++nI) {
                        nX = nI - nMinX;
                        // Only empty cells are overwritten, so room cells and the S and @ marks
                        // survive.
                        if ("-" == data[nX][nY]) data[nX][nY] = "*";
                    }
                    
                }  else {
                    int nMin = Mathf.FloorToInt(Mathf.Min(dicRoom[cSide.nIdA].vecPivot.y, dicRoom[cSide.nIdB].vecPivot.y));
                    int nMax = Mathf.CeilToInt(Mathf.Max(dicRoom[cSide.nIdA].vecPivot.y, dicRoom[cSide.nIdB].vecPivot.y));
                    nX = Mathf.FloorToInt((nK == 0 ? dicRoom[cSide.nIdB].vecPivot.x : dicRoom[cSide.nIdA].vecPivot.x) - nMinX);
                    for (int nI = nMin; nI < nMax; ++nI) {
                        nY = nI - nMinY;
                        if ("-" == data[nX][nY]) data[nX][nY] = "*";
                    }
                }
                ++nOffset;
            }
        }
        return data;
    }

    /// <summary>
    /// 　*
    /// * *
    /// *
    /// のように変形する(右上をY+...)
    /// </summary>
    /// <param name="sMapData">マップデータ</param>
    /// <returns>変形後のマップデータ</returns>
    private static string[][] _convertRectangle_toSlant(string[][] sMapData) {
        // Output has (W+H)/2+1 rows of W+H-1 cells, W being the outer length of the input; cells
        // that nothing maps to stay '-'.
        string[][] data = new string[(sMapData.Length + sMapData[0].Length) / 2 + 1][];
        int nX, nY, nLine;
        for (int nI = 0; nI < data.Length; ++nI) {
            data[nI] = new string[sMapData.Length + sMapData[0].Length - 1];
            for (int nJ = 0; nJ < data[nI].Length; ++nJ) {
                data[nI][nJ] = "-";
            }
        }
        nLine = sMapData.Length - 1;
        for (int nI = 0; nI < sMapData.Length; ++nI) {
            for (int nJ = 0; nJ < sMapData[0].Length; ++nJ) {
                // Cell (i,j) goes to column nLine-i+j, its diagonal, and row about (i+j)/2. nY and
                // i+j differ in parity by nLine, so the correction gives floor((i+j)/2) when nLine
                // is even and ceil otherwise. e.g. W=3: (0,0) to [0][2], (1,0) to [0][1], (2,0) to
                // [1][0].
                nX = Mathf.CeilToInt((nI + nJ) / 2.0f);
                nY = nLine - nI + nJ;
                if (nLine % 2 == 0 && nY % 2 == 1) nX -= 1;
                data[nX][nY] = sMapData[nI][nJ];
            }
        }
        return data;
    }

    /// <summary>
    /// マップ作成
    /// </summary>
    public static string createMap() {
        Dictionary<int, RoomInfo> dicRoom;
        List<Triangle> listTriangle;
        Dictionary<int, Side> dicSide;
        string[][] sMapData;
        string strMapData = string.Empty;

        dicRoom = _createRoom(10);

        int nMinX, nMinY;
        int nMaxX, nMaxY;
        // The bounds start at 0, where the first room sits, and the maxima use the far edge
        // pos+size, so width and height cover every room in cells.
        nMinX = nMaxX = nMinY = nMaxY = 0;
        foreach (RoomInfo cData in dicRoom.Values) {
            if (cData.vecPos.x < nMinX) nMinX = (int)cData.vecPos.x;
            if (cData.vecPos.y < nMinY) nMinY = (int)cData.vecPos.y;
            if (nMaxX < cData.vecPos.x + cData.vecSize.x) nMaxX = (int)(cData.vecPos.x + cData.vecSize.x);
            if (nMaxY < cData.vecPos.y + cData.vecSize.y) nMaxY = (int)(cData.vecPos.y + cData.vecSize.y);
        }

        int nWidth, nHeight;
        nWidth = nMaxX - nMinX;
        nHeight = nMaxY - nMinY;

        // 三角に直す
        listTriangle = _createRoot(nMinX + nWidth / 2, nMinY + nHeight / 2, nWidth, nHeight, dicRoom);
        // 三角の情報から辺を作る
        dicSide = _createSide(dicRoom, listTriangle);

        // Start and goal must be written into room cells before _createMapData copies them.
        _setStartGoal(dicRoom);
        sMapData = _createMapData(nMinX, nMinY, nWidth, nHeight, dicRoom, dicSide);

        strMapData = string.Empty;
        string str;
        // Each output line is one x column of the grid with its cells joined by commas; lines are
        // separated by newlines, with none after the last.
        for (int nI = 0; nI < sMapData.Length; ++nI) {
            str = "";
            for (int nJ = 0; nJ < sMapData[nI].Length; ++nJ) {
                if (nJ == 0) str += sMapData[nI][nJ];
                else str += "," + sMapData[nI][nJ];
            }
            strMapData += str;
            if (nI < sMapData.Length - 1) strMapData += '\n';
        }
        Debug.Log(strMapData);

        // The returned string is the slanted layout; the rectangular text above is only logged.
        sMapData = _convertRectangle_toSlant(sMapData);

        strMapData = string.Empty;
        for (int nI = 0; nI < sMapData.Length; ++nI) {
            str = "";
            for (int nJ = 0; nJ < sMapData[nI].Length; ++nJ) {
                if (nJ == 0) str += sMapData[nI][nJ];
                else str += "," + sMapData[nI][nJ];
            }
            strMapData += str;
            if (nI < sMapData.Length - 1) strMapData += '\n';
        }
        Debug.Log(strMapData);
        return strMapData;
    }
}
