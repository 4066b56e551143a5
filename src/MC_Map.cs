/*
 * Builds and queries a staggered grid of quest tiles from comma-separated text. setup splits the
 * text into rows and cells, then builds one MC_TileBase per recognised cell by cloning a child of
 * a template object into per-row layer objects registered with the Quest. While building, it
 * records start, goal and per-type positions. Tiles live in cTiles[row][column], and odd columns
 * sit half a row lower, so neighbour searches and getNextTilePos pick rows by column parity.
 * TILE_INFO ties each E_TYPE value to its cell code, asset names and flags. Every non-static query
 * reads data that only setup creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

//=============================================================================
/** MC_Map.
 */
public class MC_Map
{
    public enum	E_TILE_CHARA
    {
        NONE = 0,
        ENEMY,
        FRIEND,
    };
    public enum	E_TILE_ITEM
    {
        NONE = 0,
        COIN,
        TREASURE,
        NOTE,
    };

    /// <summary>
    /// Appended to a jump tile's asset name when its value is 2 or more, e.g. "Tile_Jump_Upper"
    /// becomes "Tile_Jump_Upper_Large".
    /// </summary>
    const string TILE_NAME_LARGE	                = "_Large";
    /// <summary>
    /// Each value is also its row index in TILE_INFO and its slot in listTile. The explicit 16 and
    /// 18 equal the running count, so values stay contiguous from 0 to 22, and MAX sizes listTile.
    /// </summary>
    public enum	E_TYPE
    {
        ENPTY = 0,          ///< 空
        GROUND,             ///< 通路
        OBSTACLE,           ///< 障害物
        HIDDEN_PASSAGE,     ///< 隠し通路
        SIGNBOARD,          ///< 看板
        RECOVERY,           ///< 回復ポイント
        MOVE_U,             ///< 移動床（右上）
        MOVE_D,             ///< 移動床（右下）
        DAMAGE_S,           ///< ダメージ床（小）
        DAMAGE_L,           ///< ダメージ床（大）
        JUMP_U,             ///< ジャンプ床（上）
        JUMP_D,             ///< ジャンプ床（下）
        WARP_I,             ///< ワープイン
        WARP_O,             ///< ワープアウト
        EVENT_POINT,        ///< イベント発生箇所
        REVARSE,            ///< 逆走ポイント

        START = 16,            ///< スタート
        GORL,               ///< ゴール

        COIN = 18,             ///< コイン
        TREASURE,           ///< 宝箱
        NOTE,               ///< 音符
        ENEMY,              ///< キャラ:敵
        FRIEND,             ///< キャラ:味方

        MAX,
    };

    public enum	E_MAPDATA_ERROR
    {
        CLEAN = 0,  ///< 異常なし
        NON_START,  ///< スタートがありません
        NON_GOAL,   ///< ゴールがありません
    };

    /// <summary>
    /// sType is the code searched for inside a cell. sName is the template child to clone, and
    /// sGmkName is an asset from the "quest" bundle placed on the tile, or empty. bPass decides
    /// whether neighbour searches can enter the tile, and bAutoMove is what isAutoMoveTile returns.
    /// </summary>
    class TileInfo
    {
        public string   sType;  
        public string   sName;  
        public string   sGmkName;  
        public bool     bPass;  
        public bool     bAutoMove;  

        public TileInfo( string sType, string sName, string sGmkName, bool bPass, bool bAutoMove )
        {
            this.sType      = sType;
            this.sName      = sName;
            this.sGmkName   = sGmkName;
            this.bPass      = bPass;
            this.bAutoMove  = bAutoMove;
        }
    };
    /// <summary>
    /// Cells are matched with Contains in array order, and the first hit wins. So "SB" is tested
    /// before "S", "HP" before "P" and "RV" before "R". Any cell containing "-" resolves to row 0
    /// and gets no tile.
    /// </summary>
    TileInfo[]      TILE_INFO = new TileInfo[]
    {
        new TileInfo( "-"       , string.Empty                      , string.Empty        , false , false ),
        new TileInfo( "*"       , "Tile"                            , string.Empty        , true  , false ),
        new TileInfo( "OB"      , "Tile_Obstacle"                   , string.Empty        , false , false ),
        new TileInfo( "HP"      , "Tile_Obstacle"                   , string.Empty        , true  , false ),
        new TileInfo( "SB"      , "Tile_SignBoard"                  , string.Empty        , true , false ),   // 看板
        new TileInfo( "RV"      , "Tile"                            , "Quest_Mark_Recovery", true , false ),   // 回復ポイント
        new TileInfo( "IU"      , "Tile_Increase_Upper"             , string.Empty        , true , true ),
        new TileInfo( "ID"      , "Tile_Increase_Lower"             , string.Empty        , true , true ),
        new TileInfo( "DS"      , "Tile_Damage"                     , string.Empty        , true  , false ),
        new TileInfo( "DL"      , "Tile_Damage_Large"               , string.Empty        , true  , false ),
        new TileInfo( "JU"      , "Tile_Jump_Upper"                 , string.Empty        , true , true ),
        new TileInfo( "JD"      , "Tile_Jump_Lower"                 , string.Empty        , true , true ),
        new TileInfo( "WI"      , "Tile"                            , "Tile_Warp"         , true , true ),    // ワープイン
        new TileInfo( "WO"      , "Tile"                            , string.Empty        , true  , false ),
        new TileInfo( "P"       , "Tile"                            , string.Empty        , true , false ),   // イベント発生箇所
        new TileInfo( "R"       , "Tile_Reverse"                    , string.Empty        , true  , false ),   // 逆走ポイント

        new TileInfo( "S"       , "Tile"                            , "quest_mark_start"  , true  , false ),
        new TileInfo( "@"       , "Tile"                            , "quest_mark_goal"   , true  , false ),
        new TileInfo( "C"       , "Tile"                            , string.Empty        , true  , false ),
        new TileInfo( "T"       , "Tile"                            , string.Empty        , true  , false ),
        new TileInfo( "N"       , "Tile"                            , string.Empty        , true  , false ),
        new TileInfo( "E"       , "Tile"                            , string.Empty        , true  , false ),  // 敵（移動床ではない）
        new TileInfo( "F"       , "Tile"                            , string.Empty        , true  , false ),  // 味方
    };

    Vector2                 vecPos;

    /// <summary>
    /// Hold (column, row) of start and goal tiles in creation order. _createTile appends to them,
    /// so setup must create them before the tile loop.
    /// </summary>
    List<Vector2>           listStart;
    List<Vector2>           listGoal;

    /// <summary>
    /// One list of (row, column) positions per E_TYPE. A list is created when the first tile of
    /// that type appears, so types absent from the map stay null.
    /// </summary>
    List<Vector2>[]       listTile;

    /// <summary>
    /// Indexed [row][column]. Rows may differ in length, and cells that matched no code hold null.
    /// </summary>
    MC_TileBase[][]         cTiles;

    Quest                   cQuest;

    /// <summary>
    /// Shared by _createTile and getWorldPos_fromTilePos, so both yield the same positions.
    /// </summary>
    static Vector3      BASE_POS  = new Vector3( 0, 7 );

    //-------------------------------------------------------------------------
    string[][] _splitMapData( string sMapData )
    {
        // A trailing newline yields a last row holding one empty cell, which matches no code and
        // builds no tile.
        string[]    sLine   = sMapData.Split( '\n' );
        string[][]  sRet    = new string[ sLine.Length ][];

        for( int i = 0; i < sLine.Length; i ++ )
        {
            sRet[i] = sLine[i].Split( ',' );
        }

        return  sRet;
    }

    MC_TileBase _createTile( int x, int y, string sType, GameObject goTile, GameObject[] goParent, List<L_TEMP_RECOVERY> cLRecovery )
    {
        // Zero doubles as "not recognised". Row 0 ("-") never builds a tile either.
        int nType = 0;
        int nVal    = 0;
        for(int i=0; i<TILE_INFO.Length; i++){
            // e.g. "JU2" fails every earlier code and matches "JU" at index 10.
            if( sType.Contains( TILE_INFO[i].sType ) ){
                ///OK
                nType = i;
                // All digits in the cell join into one value, so "JU2" gives 2 and "RV12" gives
                // 12. A cell without digits keeps 0, and digits beyond int range make int.Parse
                // throw.
                string sVal = Regex.Replace(sType, "[^0-9]", string.Empty);
                if( false == string.IsNullOrEmpty(sVal)){
                    //OK
                    nVal = int.Parse( sVal );
                }
                break;
            }
        }

        if( 0 == nType ){
            return null;
        }
        
        //////////////////////////////////////
        // 回復床情報取得
        L_TEMP_RECOVERY cLRec = null;

        // Runs for every tile type. The loop does not stop at a match, so with duplicate
        // RECOVERY_IDs the last one wins. A null list or no match leaves cLRec null.
        if( null != cLRecovery ){
            for( int i=0; i<cLRecovery.Count; i++ ){
                if( nVal == cLRecovery[i].RECOVERY_ID ){
                    cLRec  = cLRecovery[i];
                }
            }
        }

        ///////////////////////////////////
        // ベースオブジェクト作成
        MC_TileBase     cTile   = null;

        // Every type from GROUND to FRIEND has a case. Items, characters, obstacles and warp-outs
        // share the ground class and differ only by the type passed to setup.
        switch( (E_TYPE)nType )
        {
        case	E_TYPE.GROUND:	        cTile = new MC_TileGround();    break;
        case	E_TYPE.START:	        cTile = new MC_TileStart();     break;
        case	E_TYPE.GORL:	        cTile = new MC_TileGoal();      break;
        case	E_TYPE.COIN:	        cTile = new MC_TileGround();    break;
        case	E_TYPE.TREASURE:	    cTile = new MC_TileGround();    break;
        case	E_TYPE.NOTE:	        cTile = new MC_TileGround();    break;
        case	E_TYPE.ENEMY:	        cTile = new MC_TileGround();    break;
        case	E_TYPE.FRIEND:	        cTile = new MC_TileGround();    break;
        case	E_TYPE.OBSTACLE:	    cTile = new MC_TileGround();    break; ///< 障害物
        case	E_TYPE.HIDDEN_PASSAGE:	cTile = new MC_TileGround();    break; ///< 隠し通路
        case    E_TYPE.SIGNBOARD:       cTile = new MC_TileSignBoard(); break; ///< 看板
        case	E_TYPE.EVENT_POINT:     cTile = new MC_TileGround();    break; ///< イベント発生箇所
        case	E_TYPE.REVARSE:	        cTile = new MC_TileGround();    break; ///< 逆走ポイント
        case	E_TYPE.MOVE_U:	        cTile = new MC_TileMove( MC_QuestDef.E_MOVE_DIR.R_UP );   break; ///< 移動床（右上）
        case	E_TYPE.MOVE_D:	        cTile = new MC_TileMove( MC_QuestDef.E_MOVE_DIR.R_DOWN ); break; ///< 移動床（右下）
        case	E_TYPE.DAMAGE_S:	    cTile = new MC_TileDamage();    break; ///< ダメージ床（小）
        case	E_TYPE.DAMAGE_L:	    cTile = new MC_TileDamage();    break; ///< ダメージ床（大）
        case	E_TYPE.JUMP_U:	        cTile = new MC_TileJump( MC_QuestDef.E_MOVE_DIR.R_UP );   break; ///< ジャンプ床（上）
        case	E_TYPE.JUMP_D:	        cTile = new MC_TileJump( MC_QuestDef.E_MOVE_DIR.R_DOWN ); break; ///< ジャンプ床（下）
        case	E_TYPE.WARP_I:	        cTile = new MC_TileWarpIn();    break; ///< ワープイン
        case	E_TYPE.WARP_O:	        cTile = new MC_TileGround();    break; ///< ワープアウト
        case	E_TYPE.RECOVERY:	    cTile = new MC_TileRecovery( cLRec );   break; ///< 回復ポイント
        }

        // Each row owns two consecutive layers, with even columns in the first and odd columns in
        // the second. e.g. x=3, y=2 gives 2*2+1 = 5.
        int     nDepthIdx   = y * 2 + x % 2;
        Transform   goTileObj = null;

        // Recovery tiles take their model name from the recovery entry. Without one, they fall
        // back to the table name and log the cell value.
        if( (int)MC_Map.E_TYPE.RECOVERY == nType){
            if( null != cLRec ){
                goTileObj   = goTile.transform.FindChild( cLRec.ASSET_NAME );
            }else{
                goTileObj   = goTile.transform.FindChild( TILE_INFO[nType].sName );
                Debug.Log("回復床の情報がありません : "+nVal);
            }
        }else{
            if( ( (int)MC_Map.E_TYPE.JUMP_U == nType ) || ( (int)MC_Map.E_TYPE.JUMP_D == nType ) ){
                // e.g. "JD3" looks up "Tile_Jump_Lower_Large", while "JD" or "JD1" uses the plain
                // name.
                if( 2 <= nVal ){
                    goTileObj   = goTile.transform.FindChild( TILE_INFO[nType].sName + TILE_NAME_LARGE );
                }else{
                    ///OK
                    goTileObj   = goTile.transform.FindChild( TILE_INFO[nType].sName );
                }
            }else{
                ///OK
                goTileObj   = goTile.transform.FindChild( TILE_INFO[nType].sName );
            }
        }
        

        GameObject  goBase  = null;
        ///////////
        /// @note 指定のオブジェクトを生成
        //例外: 上/下ジャンプ床の値2以上である
        if( goTileObj ){
            goBase  = (GameObject)MonoBehaviour.Instantiate( goTileObj.gameObject );
        }else{
            goBase  = (GameObject)MonoBehaviour.Instantiate( goTile.transform.FindChild( "Tile" ).gameObject );
        }
        // e.g. a ground cell at column 3, row 2 is named "3_2Tile".
        goBase.name = (x).ToString()+"_"+(y).ToString()+TILE_INFO[nType].sName;
        goBase.transform.SetParent( goParent[nDepthIdx].transform );
        goBase.transform.localScale = new Vector3( 1, 1, 0.1f);

        GameObject  goGmk   = null;

        // Only recovery, warp-in, start and goal rows name a gimmick. The gimmick becomes a child
        // of the tile clone.
        if( string.Empty != TILE_INFO[nType].sGmkName ){
            string  sPath   = TILE_INFO[nType].sGmkName;
            goGmk = (GameObject)MonoBehaviour.Instantiate( Singleton<AssetBundleMng>.getInstance.getAssetBundle( "quest" ).LoadAsset( sPath ) );
            goGmk.transform.SetParent( goBase.transform );
            // Recovery marks sit one unit up and well in front of the tile, at unit scale. Other
            // gimmicks sit just in front of the tile's centre.
            if( (int)MC_Map.E_TYPE.RECOVERY == nType){
                goGmk.transform.localPosition   = new Vector3( 0,1, -10 );
                goGmk.transform.localScale      = Vector3.one;
            }else{
                goGmk.transform.localPosition   = new Vector3( 0,  0, -0.1f );
            }
        }

        // Odd columns drop half the 1.9 row pitch. e.g. x=1, y=0 lands at (1.4, 6.05) after the
        // (0, 7) base, and x=2, y=0 lands at (2.8, 7).
        if( 1 == x % 2 ){
            goBase.transform.localPosition  = new Vector3( x * 1.4f, - y * 1.9f - 0.95f) + (Vector3)BASE_POS;
        }else{
            goBase.transform.localPosition  = new Vector3( x * 1.4f, - y * 1.9f) + (Vector3)BASE_POS;
        }
        
        // The tile's position is (column, row), which is also what listStart and listGoal store.
        cTile.setup( (E_TYPE)nType, nVal, goBase, goGmk, new Vector3( (x), (y), 0.0f ), cQuest );

        if( cTile.eTile == E_TYPE.START )
        {
            listStart.Add( (Vector2)cTile.vecPos );
        }
        else if( cTile.eTile == E_TYPE.GORL )
        {
            listGoal.Add( (Vector2)cTile.vecPos );
        }

        return	cTile;
    }
    //-------------------------------------------------------------------------
    E_MAPDATA_ERROR    _checkMapData( string[][] sMapData )
    {
        // One counter per TILE_INFO row. Unmatched cells are counted at index 0 together with "-".
        int[] nCheck = new int[ TILE_INFO.Length ];

        for( int i = 0; i < sMapData.Length; i ++ )
        {
            for( int j = 0; j < sMapData[i].Length; j ++ )
            {
                int     nType   = 0;

                for( int k = 0; k < TILE_INFO.Length; k ++ )
                {
                    if( sMapData[i][j].Contains( TILE_INFO[k].sType ) )
                    {
                        nType   = k;
                        break;
                    }
                }

                nCheck[nType] ++;
            }
        }

        // 出現チェック
        E_MAPDATA_ERROR     eRet    = E_MAPDATA_ERROR.CLEAN;
        // Only the first missing piece is reported, so a map lacking both start and goal returns
        // NON_START. More than one start or goal is accepted.
        if( 0 == nCheck[(int)E_TYPE.START] )
        {
            eRet    = E_MAPDATA_ERROR.NON_START;
        }
        else if( 0 == nCheck[(int)E_TYPE.GORL] )
        {
            eRet    = E_MAPDATA_ERROR.NON_GOAL;
        }

        return	eRet;
    }
    bool    _checkMoveEnable( E_TYPE eType )
    {
        return	TILE_INFO[(int)eType].bPass;
    }

    //-------------------------------------------------------------------------
    public void             setup( Quest cQuest, string sMapData, UnityEngine.Object goTile, GameObject goParent, List<L_TEMP_RECOVERY> cLRecovery )
    {
        // Must be set before any tile is built, because _createTile passes cQuest to each tile's
        // setup.
        this.cQuest = cQuest;

        listTile = new List<Vector2>[ (int)E_TYPE.MAX ];

        ///////////////////////////////////
        /// @note 破棄時エフェクト用のダミー
        GameObject[]    goDummys    = null;
        string[][]      cTest       = null;
        {
            cTest       = _splitMapData( sMapData );
            /// @note 破棄時エフェクトをどう表現するか
            ///         ・Quest内に入る表示優先度を変更したDrawObjとして用意する
            E_MAPDATA_ERROR     eRet    = _checkMapData( cTest );
            // Two layers per row match the y*2 + x%2 index used in _createTile. Layer j sits at
            // local z = -1 - j.
            goDummys    = new GameObject[cTest.Length*2];

            for( int j = 0; j < cTest.Length*2; j ++ )
            {
                goDummys[j] = GX_ugUtility.createGo( "Tile"+j, goParent );
                goDummys[j].transform.localPosition = new Vector3( 0, 0, -1-1.0f*j );
                goDummys[j].AddComponent<MC_DrawStyle>();
                // The two timing values run in opposite orders across layers. With 3 rows (6
                // layers), the first falls from 0.30 to 0.05 and the second rises from 0 to 0.25.
                goDummys[j].GetComponent<MC_DrawStyle>().setup(0.4f,
                                                               MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.UP, MC_DrawStyle.E_INTER_TYPE.BEZIERS, 0.05f*cTest.Length*2-0.05f*j, -0.8f,
                                                               MC_DrawStyle.E_ANIM_TYPE.MOVE, MC_DrawStyle.E_ANIM_MOVE_DIR.UP, MC_DrawStyle.E_INTER_TYPE.BEZIERS, 0.05f*j, -0.8f
                                                               );
                this.cQuest.addDrawParts_quest( goDummys[j] );
            }
        }

        listStart   = new List<Vector2>();
        listGoal    = new List<Vector2>();

        // Reused for every entry. Vector2 is a value type, so each Add stores its own copy.
        Vector2             pos     = new Vector2( 0, 0 );

        //////////////////////////////////
        /// @note タイルの配列

        cTiles = new MC_TileBase[ cTest.Length ][];
        for( int i = 0; i < cTiles.Length; i ++ )
        {
            cTiles[i]   = new MC_TileBase[ cTest[i].Length ];
            for( int j = 0; j < cTiles[i].Length; j ++ )
            {
                // Column j is passed as x and row i as y.
                cTiles[i][j]    = _createTile( j, i, cTest[i][j], (GameObject)goTile, goDummys, cLRecovery );
                if( null != cTiles[i][j] ){
                    if( null == listTile[ (int)cTiles[i][j].eTile ] )
                    {
                        listTile[ (int)cTiles[i][j].eTile ] = new List<Vector2>();
                    }

                    // Row goes in x and column in y, the reverse of listStart, so getItemTilePos
                    // can index cTiles[x][y] directly.
                    pos.x   = i;
                    pos.y   = j;
                    listTile[ (int)cTiles[i][j].eTile ].Add( pos );
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    public Vector3          getTileWorldPos( int x, int y)
    {                
        // Indexes cTiles[x][y], so x selects the row here, unlike getTileType. The tile's position
        // inside its layer is combined with the layer's z.
        Vector3     vec = cTiles[x][y].goTile.transform.localPosition;
        vec.z   = cTiles[x][y].goTile.transform.parent.transform.localPosition.z;
        return  vec;
    }

    /// <summary>
    /// Scans every cell in row-major order and collects the non-null tiles whose type equals eType.
    /// </summary>
    public List<MC_TileBase>    getStartTilePos( E_TYPE eType )
    {
        List< MC_TileBase > cList  = new List< MC_TileBase >();

        for( int i = 0; i < cTiles.Length; i ++ )
        {
            for( int j = 0; j < cTiles[i].Length; j ++ )
            {
                if( cTiles[i][j] != null && eType == cTiles[i][j].eTile )
                {
                    cList.Add( cTiles[i][j] );
                }
            }
        }

        return cList;
    }
    /// <summary>
    /// Reads the per-type list built in setup instead of scanning. Types absent from the map give
    /// an empty list.
    /// </summary>
    public List<MC_TileBase>    getItemTilePos( E_TYPE eType )
    {
        List< MC_TileBase > cList   = new List< MC_TileBase >();

        if( null != listTile[ (int)eType ] )
        {
            List<Vector2> l = listTile[ (int)eType ];
            for( int i = 0; i < l.Count; i ++ )
            {
                cList.Add( cTiles[(int)l[i].x][(int)l[i].y] );
            }
        }

        return cList;
    }
    /// <summary>
    /// Returns null when nIdx is past the recorded starts. Otherwise returns (column, row, 0) of
    /// the nIdx-th start in row-major order.
    /// </summary>
    public Vector3?         getStartTilePos( int nIdx = 0 )
    {
        if( listStart.Count <= nIdx )
        {
            return default(Vector3?);
        }
        return	new Vector3( (int)listStart[nIdx].x, (int)listStart[nIdx].y );
    }
    /// <summary>
    /// Same rule as getStartTilePos, applied to goals.
    /// </summary>
    public Vector3?         getGoalTilePos( int nIdx = 0 )
    {
        if( listGoal.Count <= nIdx )
        {
            return default(Vector3?);
        }
        return	new Vector3( (int)listGoal[nIdx].x, (int)listGoal[nIdx].y );
    }

    public E_TYPE           getTileType( int x, int y )
    {
        // x is the column and y the row.
        return	cTiles[y][x].eTile;
    }

    //-------------------------------------------------------------------------
    public MC_QuestDef.E_MOVE_DIR  searchPlayerMoveDir( int x, int y)
    {
        // Looks only at column x+1. An odd column's upper-right neighbour is in the same row and
        // its lower-right in the next row. For an even column, they are the previous row and the
        // same row. Bit 1 marks a passable upper-right tile and bit 2 a passable lower-right one.
        int     nNextX      = x + 1;
        int     nTileYNum   = y;
        int     nResult     = 0;

        // A tile in the last column of its row returns 0.
        if( cTiles[nTileYNum].Length <= nNextX )    return  (MC_QuestDef.E_MOVE_DIR)nResult;  //配列範囲外

        // e.g. x=3, y=3 checks cTiles[3][4] and cTiles[4][4]. x=2, y=3 checks cTiles[2][3] and
        // cTiles[3][3].
        if( x % 2 == 1 )
        {
            if( cTiles[nTileYNum][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum][nNextX].eTile].bPass == true ) { nResult = nResult | 1; }
            if (nTileYNum < (cTiles.Length - 1) && nNextX < cTiles[nTileYNum + 1].Length && cTiles[nTileYNum + 1][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum + 1][nNextX].eTile].bPass == true) { nResult = nResult | 2;}
        }
        else
        {
            if (0 <= (nTileYNum - 1) && cTiles[nTileYNum - 1][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum - 1][nNextX].eTile].bPass == true) { nResult = nResult | 1;}
            if( cTiles[nTileYNum][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum][nNextX].eTile].bPass == true ) { nResult = nResult | 2; }
        }

        return      (MC_QuestDef.E_MOVE_DIR)nResult;
    }

    /// <summary>
    /// Applies the searchPlayerMoveDir rules to both sides and returns a mask. 0x01 is upper-right,
    /// 0x02 lower-right, 0x04 upper-left and 0x08 lower-left, so 0x05 means both upper neighbours
    /// are passable.
    /// </summary>
    public int   searchEnemyMoveDir( int x, int y )
    {
        int     nNextX, nTileYNum;
        int     nResult     = 0;

        /// 右上、右下の判定
        nNextX      = x + 1;
        nTileYNum   = y;
        // Returning here also skips the left-side checks, so the last tile of a row reports 0.
        if( cTiles[nTileYNum].Length <= nNextX )    return  nResult;  ///配列範囲外
        if( x % 2 == 1 )
        {
            if( cTiles[nTileYNum       ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum][nNextX].eTile].bPass == true ) { nResult |= 0x01; }
            if( nTileYNum + 1 < cTiles.Length && nNextX < cTiles[nTileYNum + 1].Length && cTiles[nTileYNum + 1   ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum + 1][nNextX].eTile].bPass == true ) { nResult |= 0x02; }
        }
        else
        {
            if( 0 <= nTileYNum - 1 && cTiles[nTileYNum - 1   ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum - 1][nNextX].eTile].bPass == true ) { nResult |= 0x01; }
            if( cTiles[nTileYNum       ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum][nNextX].eTile].bPass == true ) { nResult |= 0x02; }
        }

        /// 左上、左下の判定
        nNextX      = x - 1;
        nTileYNum   = y;
        // Column 0 has no left neighbours and keeps only the right-side bits.
        if( nNextX < 0 )    return  nResult;  ///配列範囲外
        if( x % 2 == 1 )
        {
            if( cTiles[nTileYNum       ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum][nNextX].eTile].bPass == true ) { nResult |= 0x04; }
            if( nTileYNum + 1 < cTiles.Length && nNextX < cTiles[nTileYNum + 1].Length && cTiles[nTileYNum + 1   ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum + 1][nNextX].eTile].bPass == true ) { nResult |= 0x08; }
        }
        else
        {
            if( 0 <= nTileYNum - 1 && cTiles[nTileYNum - 1][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum - 1][nNextX].eTile].bPass == true ) { nResult |= 0x04; }
            if( cTiles[nTileYNum       ][nNextX] != null && TILE_INFO[(int)cTiles[nTileYNum][nNextX].eTile].bPass == true ) { nResult |= 0x08; }
        }

        return	nResult;
    }
    //-------------------------------------------------------------------------
    public void             playGimmickAction( int x, int y)
    {
        // x is the column and y the row, as in getTileType.
        cTiles[y][x].playGimmick();
    }
    //--------------------------------------------------------------------------------
    public  bool        isAutoMoveTile( E_TYPE eType )
    {
        // True for move, jump and warp-in tiles.
        return  TILE_INFO[(int)eType].bAutoMove;
    }

    //-------------------------------------------------------------------------
    public static Vector3 getWorldPos_fromTilePos( int x, int y )
    {
        // Gives the same x and y that _createTile assigns, with z equal to the local z of the
        // tile's layer (-1 - layer index). e.g. x=1, y=0 gives (1.4, 6.05, -2).
        int     nDepthIdx   = 1 + y * 2 + x % 2;/// タイルの深度値を計算する
        Vector3    ret;
        if( 1 == x % 2 ){
            ret = new Vector3( x * 1.4f, - y * 1.9f - 0.95f, -nDepthIdx) + (Vector3)BASE_POS;
        }else{
            ret = new Vector3( x * 1.4f, - y * 1.9f, -nDepthIdx) + (Vector3)BASE_POS;
        }
        return  ret;
    }

    /// <summary>
    /// Finds the (column, row) reached after nDis diagonal steps, with the row change depending on
    /// the starting column's parity. Any other direction returns the start unchanged.
    /// </summary>
    public static Vector3    getNextTilePos( int x, int y, MC_QuestDef.E_MOVE_DIR eDir, int nDis )
    {
        Vector3    ret;

        if( eDir == MC_QuestDef.E_MOVE_DIR.R_UP )
        {
            ///右上
            if( 0 < x % 2 ) {
                // e.g. from x=1, y=3 with nDis 2, the first step keeps row 3 and the second, from
                // even column 2, climbs to row 2, giving (3, 2).
                ret   = MC_Master.setVector( x + nDis, y - (nDis+0) / 2,        0 );
            }else{
                // e.g. from x=2, y=3, nDis 1 gives (3, 2) and nDis 2 gives (4, 2). With nDis 0,
                // (0-1)/2 truncates to 0, so the row still drops by one.
                ret   = MC_Master.setVector( x + nDis, y - (nDis-1) / 2 - 1,    0 );
            }
        }
        else if( eDir == MC_QuestDef.E_MOVE_DIR.R_DOWN )
        {
            ///右下
            if( 0 < x % 2 ){
                // e.g. from x=1, y=3, nDis 1 gives (2, 4), because a lower-right step from an odd
                // column enters the next row.
                ret   = MC_Master.setVector( x + nDis, y + (nDis-1) / 2 + 1,    0 );
            }else{
                ret   = MC_Master.setVector( x + nDis, y + (nDis+0) / 2,        0 );
            }
        }
        else if( eDir == MC_QuestDef.E_MOVE_DIR.L_UP )
        {
            ///左上
            if( 0 < x % 2 ){
                // Mirrors the right-up case with x decreasing. Parity of the starting column alone
                // decides the row change.
                ret   = MC_Master.setVector( x - nDis, y - (nDis+0) / 2,        0 );
            }else{
                ret   = MC_Master.setVector( x - nDis, y - (nDis-1) / 2 - 1,    0 );
            }
        }
        else if( eDir == MC_QuestDef.E_MOVE_DIR.L_DOWN )
        {
            ///左下
            if( 0 < x % 2 ){
                ret   = MC_Master.setVector( x - nDis, y + (nDis-1) / 2 + 1,    0 );
            }else{
                ret   = MC_Master.setVector( x - nDis, y + (nDis+0) / 2,        0 );
            }
        }else{
            ret   = MC_Master.setVector( x, y, 0 );
        }
        return  ret;
    }
}
