/*
 * Static helpers shared across scenes. The class keeps the current and previous scene numbers, a
 * reusable Vector3 buffer and a table of version strings. setSceneNum saves the current scene into
 * nSceneNumPrev before storing the new one, and getErrorCode prints that current scene in its
 * error text. The reflection converters turn parsed JSON dictionaries into typed objects, lists or
 * keyed dictionaries, coercing strings, longs and doubles into int, float or string properties.
 * The version checks compare MC_Config's version string against sVersion, whose indexes follow the
 * E_VERSION ordinals.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

//====================================================================================================
public class MC_Master
{
    //----------------------------------------------------------------------------------------------------
    public enum E_SCENE_NUM {
        /// <summary>
        /// Screens take multiples of 100, and a sub-screen takes the next number after its parent,
        /// as AREA_STAGE 301 follows AREA_SELECT 300. setSceneNum stores the value as an int, and
        /// getErrorCode prints it four digits wide, so QUEST_BATTLE appears as 0801.
        /// </summary>
        SYSTEM,                             //000 システム
        TITLE = 100,                        //100 タイトル
        MYROOM = 200,                       //200 マイルーム
        AREA_SELECT = 300,                  //300 エリア選択
        AREA_STAGE = 301,                   //301 ステージリスト
        CARD_TOP = 400,                     //400 カード画面
        COSTUME_TOP = 500,                  //500 見た目画面
        GACHA_TOP = 600,                    //600 ガチャ画面
        FRIENAD_TOP = 700,                  //700 フレンド管理
        QUEST_MAP = 800,                    //800 クエストマップ
        QUEST_BATTLE = 801,                 //801 クエストバトル
        QUEST_RESULT = 900,                 //900 クエストリザルト
        MAINTENANCE = 1000,
        MAX = 1001,
    };
    //----------------------------------------------------------------------------------------------------
    public enum E_ERROR_CODE {
        // サーバーエラーは別にする
        NONE = 0,
        CONNECT = 10,       // コネクトエラー ※原因はしぼり込めていないのでエラーコード以外に10番台にする
        RESTART = 11,       // ゲームを再起動してください
        TIMEOUT = 12,       // コネクトタイムアウト
        ASSET_DL = 20,      // アセットダウンロードエラー
        PEYMENT = 30,       // 課金処理に失敗しました。ゲームを再起動してください
        MAINTENANCE = 39,   // メンテナンス
        STAGE_DATA = 40,    // ステージ取得失敗
    };
    //----------------------------------------------------------------------------------------------------
    public enum E_VERSION {
        /// <summary>
        /// Each member's ordinal is its index into sVersion, and moreVarsion compares ordinals. A
        /// new version must therefore be appended here and at the same position in sVersion, in
        /// ascending order.
        /// </summary>
        NONE = 0,
        V_0_0_60,
        V_0_20_0,
        v_2_0_0,
        v_2_0_1,
        v_2_1_0,
        v_2_1_1,
        v_2_2_0,
    }
    //----------------------------------------------------------------------------------------------------
    public static int nSceneNum;
    /// <summary>
    /// Holds the scene that was current before the last setSceneNum call; setup resets it to 0, the
    /// SYSTEM value.
    /// </summary>
    public static int nSceneNumPrev;
    //----------------------------------------------------------------------------------------------------
    public static Vector3 vecBuf;
    //----------------------------------------------------------------------------------------------------
    private static string[] sVersion = {
        string.Empty,
        "0.0.60",
        "0.20.0",
        "2.0.0",
        "2.0.1",
        "2.1.0",
        "2.1.1",
        "2.2.0"
    };

    //----------------------------------------------------------------------------------------------------
    public static void setup() {
        nSceneNum = 0;
        nSceneNumPrev = 0;
        vecBuf = Vector3.zero;
    }
    //----------------------------------------------------------------------------------------------------
    public static Vector3 setVector(float x, float y, float z = 0) {
        // Writes into the shared static vecBuf and returns it. Vector3 is a struct, so each caller
        // receives a copy, but the buffer keeps the last values until the next call.
        vecBuf.x = x;
        vecBuf.y = y;
        vecBuf.z = z;
        return vecBuf;
    }
    //----------------------------------------------------------------------------------------------------
    public static void setSceneNum(E_SCENE_NUM eScene) {
        // The old scene must be saved before it is overwritten, otherwise nSceneNumPrev would
        // equal the new scene.
        nSceneNumPrev = nSceneNum;
        nSceneNum = (int)eScene;
    }
    //----------------------------------------------------------------------------------------------------
    public static string getErrorCode(int nErrorCode, int nErrorDetail = 0) {
        int nUserId = 0;
        string sRetrun = string.Empty;

        // int.Parse throws if the configured user id is empty or not numeric. An id above zero
        // adds the version line; zero or below leaves it out.
        nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
        if(0 < nUserId) {
            // Example: scene 801, error code 12 and detail 3 give the code 0801-12-3; the error
            // code is padded to two digits and the detail is printed as is.
            sRetrun = string.Format("\n\nID：{0:000,000,000}\nバージョン : {1}\nエラーコード : {2:0000}-{3:00}-{4}", MC_User.ConvertDispUserID(nUserId), Singleton<MC_Config>.getInstance.sVersion, nSceneNum, nErrorCode, nErrorDetail);
        }else{
            sRetrun = string.Format("\n\nID：{0:000,000,000}\nエラーコード : {1:0000}-{2:00}-{3}", MC_User.ConvertDispUserID(nUserId), nSceneNum, nErrorCode, nErrorDetail);
        }
        return sRetrun;
   }
    //----------------------------------------------------------------------------------------------------
    public static string getInquiryUrl() {
        string sRetrun = string.Empty;
        string sUserId = string.Empty;
        string sModel = string.Empty;
        string sOsVer = string.Empty;


        // The user id comes from the first locally stored U_STATUS record. Without one it falls
        // back to the "userid" player preference, and when that is 0 the uid parameter stays
        // empty.
        List<U_STATUS> lisUserStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>(null);
        if(lisUserStatus != null && 0 < lisUserStatus.Count) {
            sUserId = MC_User.ConvertDispUserID(lisUserStatus[0].USER_ID);
        } else {
            int nUserIdDef = PlayerPrefs.GetInt("userid", 0);
            if(nUserIdDef != 0) {   // RePlayBattleのような状態。
                sUserId = MC_User.ConvertDispUserID(nUserIdDef);
            }
        }
        sModel = string.Empty;
        sOsVer = string.Empty;
        sModel = SystemInfo.deviceModel;
        sOsVer = SystemInfo.operatingSystem;
        // Only the text before the first '/' of the OS description is kept, and spaces are then
        // removed.
        string[] strArray = sOsVer.Split('/');
        if(0 < strArray.Length) {
            sOsVer = strArray[0];
        }

        sOsVer = sOsVer.Replace(" ", string.Empty);

        // The three values are concatenated into the query string as they are, after MC_Config's
        // web URL.
        sRetrun = Singleton<MC_Config>.getInstance.sWebUrl+ "/inquiry/index.php"
            +"?uid="+sUserId
            +"&terminal="+sModel
            +"&osver="+sOsVer;
        return sRetrun;
    }
    //----------------------------------------------------------------------------------------------------
    public static void actAllGameObject(GameObject go, Func<GameObject, bool> act, bool bChild) {
        // Depth-first walk: act runs on an object before its children, and returning false from
        // act skips that object's whole subtree. A null object is ignored.
        if(null == go) { return; }
        if(false == act(go)) { return; }
        // 子を含めない場合はreturn
        if(false == bChild) { return; }
        // GetComponentInChildren checks the object itself first, so this yields go's own
        // Transform. Enumerating a Transform visits its direct children, and the recursion reaches
        // deeper levels.
        Transform transParent = go.GetComponentInChildren<Transform>();
        foreach(Transform trans in transParent) {
            actAllGameObject(trans.gameObject, act, bChild);
        } 
    }
    //----------------------------------------------------------------------------------------------------
    public static void actAllGameObject(GameObject go, Action<GameObject> act, bool bChild = true) {
        // Same walk as the Func overload, but every object in the subtree is visited, because act
        // cannot stop the descent.
        if(null == go) { return; }
        act(go);
        // 子を含めない場合はreturn
        if(false == bChild) { return; }
        Transform transParent = go.GetComponentInChildren<Transform>();
        foreach(Transform trans in transParent) {
            actAllGameObject(trans.gameObject, act, bChild);
        } 
    }
    //----------------------------------------------------------------------------------------------------
    // 桁数を取得する。
    public static int getNumDigit(int nNum) {
        // Counts the characters of the decimal text, so a minus sign counts: 0 gives 1, 1234 gives
        // 4 and -42 gives 3.
        return(nNum.ToString().Length);
    }
    //----------------------------------------------------------------------------------------------------
    public static T convartClass_fromDic<T>(Dictionary<string, object> dicJson) where T : new() {
        // Null input yields default(T), which is null for class types. Otherwise each public
        // property whose name is a key in dicJson is set, and the rest keep their constructor
        // values.
        T classReturn = default(T);
        if(dicJson == null) { return classReturn; }

        classReturn = new T();

        PropertyInfo[] arrayPropertyInfo = typeof(T).GetProperties();
        for(int i=0; i<arrayPropertyInfo.Length; ++i) {
            if(!dicJson.ContainsKey(arrayPropertyInfo[i].Name)) { continue; }

            // Int properties accept a string, from which every non-digit is stripped before
            // parsing, so "1,200" becomes 1200 and "-5" becomes 5; a string with no digits makes
            // int.Parse throw. Any other value must be a boxed long, which is cast down to int.
            if(typeof(int) == arrayPropertyInfo[i].PropertyType) {
                // intとDBのintは少し異なる。
                if(typeof(string) == dicJson[(arrayPropertyInfo[i].Name)].GetType()) {
                    arrayPropertyInfo[i].SetValue(classReturn, int.Parse(Regex.Replace((string)dicJson[(arrayPropertyInfo[i].Name)], "[^0-9]", string.Empty)), null);
                } else {
                    arrayPropertyInfo[i].SetValue(classReturn, (int)((long)dicJson[(arrayPropertyInfo[i].Name)]), null);
                }
            } else if(typeof(float) == arrayPropertyInfo[i].PropertyType) {
                // DBにはfloat型がない。現在はdouble型でやりとりしている。
                
                if(typeof(double) == dicJson[(arrayPropertyInfo[i].Name)].GetType()) {
                    // Float properties accept a boxed double, a boxed long, or a string parsed as
                    // double. A boxed int or bool matches no branch and leaves the property
                    // unchanged.
                    arrayPropertyInfo[i].SetValue(classReturn, (float)(double)dicJson[(arrayPropertyInfo[i].Name)], null);
                } else if(typeof(long) == dicJson[(arrayPropertyInfo[i].Name)].GetType()) {
                    arrayPropertyInfo[i].SetValue(classReturn, (float)(long)dicJson[(arrayPropertyInfo[i].Name)], null);
                } else if(typeof(string) == dicJson[(arrayPropertyInfo[i].Name)].GetType()) {
                    arrayPropertyInfo[i].SetValue(classReturn, (float)double.Parse((string)dicJson[(arrayPropertyInfo[i].Name)]), null);
                } else if(typeof(float) == dicJson[(arrayPropertyInfo[i].Name)].GetType()) {
                    arrayPropertyInfo[i].SetValue(classReturn, (float)double.Parse((string)dicJson[(arrayPropertyInfo[i].Name)]), null);
                }
            } else {
                // Each property that is neither int nor float is set by casting the value to
                // string, so such properties must be string-typed and the value must be a string
                // or null.
                arrayPropertyInfo[i].SetValue(classReturn, (string)dicJson[(arrayPropertyInfo[i].Name)], null);
            }
        }
        return classReturn;
    }
    //----------------------------------------------------------------------------------------------------
    public static List<T> convartClass_fromDics<T>(Dictionary<string, object> dicJson) where T : new() {
        // Each value of dicJson must itself be a Dictionary<string, object> holding one record.
        // The outer keys only reach those records, and the list follows the outer dictionary's
        // enumeration order.
        if(dicJson == null) { return null; }

        List<T> lis = new List<T>();
        PropertyInfo[] arrayPropertyInfo = typeof(T).GetProperties();
        
        for(int i=0; i<lis.Count; ++i) {
            lis[i] = default(T);
        }
        lis.Clear();

        foreach (var key in dicJson.Keys) {
            T item = default(T);
            item = new T();

            for(int i=0; i<arrayPropertyInfo.Length; ++i) {
                // Fields are converted by the same rules as in convartClass_fromDic; fields
                // missing from a record keep the values from new T().
                if(!((Dictionary<string, object>)dicJson[key]).ContainsKey(arrayPropertyInfo[i].Name)) { continue; }
                if(typeof(int) == arrayPropertyInfo[i].PropertyType) {
                    // intとDBのintは少し異なる。DBのfloatがintとして返ってくる事がある
                    if(typeof(string) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, int.Parse(Regex.Replace((string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)], "[^0-9]", string.Empty)), null);
                    } else {
                        arrayPropertyInfo[i].SetValue(item, (int)((long)((Dictionary<string, object>)dicJson[key])[arrayPropertyInfo[i].Name]), null);
                    }
                } else if(typeof(float) == arrayPropertyInfo[i].PropertyType) {
                    // DBにはfloat型がない。現在はdouble型でやりとりしている。
                    if(typeof(double) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, (float)((double)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    } else if(typeof(long) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, (float)((long)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    } else if(typeof(string) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, (float)double.Parse((string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    } else if(typeof(float) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, float.Parse((string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    }
                }else if(arrayPropertyInfo[i].Name == "CODE") {
                    // コード表に合わせるためstringで強制登録。
                    arrayPropertyInfo[i].SetValue(item, (string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)], null);
                } else {
                    // それ以外
                    arrayPropertyInfo[i].SetValue(item, (string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)], null);
                }
            }
            // One item is added per outer key, even when a record matched no property, so the list
            // count equals dicJson.Count.
            lis.Add(item);
        }
        return lis;
    }
    //----------------------------------------------------------------------------------------------------
    public static Dictionary<string, T> convartClassDic_fromDics<T>(Dictionary<string, object> dicJson, string sKeyParam) where T : new() {
        // Like convartClass_fromDics, but the result is keyed by the text of the property named
        // sKeyParam. When T has no such public property, the method returns null before reading
        // any record.
        if(dicJson == null) { return null; }
        PropertyInfo[] arrayPropertyInfo = typeof(T).GetProperties();
        
        int nParamdicKey = -1;
        for(int nCnt=0; nCnt<arrayPropertyInfo.Length; ++nCnt) {
            if(arrayPropertyInfo[nCnt].Name == sKeyParam) {
                nParamdicKey = nCnt;
                break;
            }
        }
        if(nParamdicKey < 0) { return null; }

        Dictionary<string, T> dic = new Dictionary<string, T>();
        foreach (var key in dicJson.Keys) {
            // Every record must contain the sKeyParam field, since the indexer throws on a missing
            // key. The field value's ToString becomes the dictionary key.
            string sKey = ((Dictionary<string, object>)dicJson[key])[arrayPropertyInfo[nParamdicKey].Name].ToString();

            // Records whose key text is empty or already present are skipped, so the first record
            // enumerated wins: two records with ID 5 leave one entry under "5".
            if(string.IsNullOrEmpty(sKey) || dic.ContainsKey(sKey)) { continue; }

            T item = default(T);
            item = new T();

            for(int i=0; i<arrayPropertyInfo.Length; ++i) {
                if(!((Dictionary<string, object>)dicJson[key]).ContainsKey(arrayPropertyInfo[i].Name)) { continue; }

                if(typeof(int) == arrayPropertyInfo[i].PropertyType) {
                    // intとDBのintは少し異なる。DBのfloatがintとして返ってくる事がある
                    if(typeof(string) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, int.Parse(Regex.Replace((string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)], "[^0-9]", string.Empty)), null);
                    } else {
                        arrayPropertyInfo[i].SetValue(item, (int)((long)((Dictionary<string, object>)dicJson[key])[arrayPropertyInfo[i].Name]), null);
                    }
                } else if(typeof(float) == arrayPropertyInfo[i].PropertyType) {
                    // DBにはfloat型がない。現在はdouble型でやりとりしている。
                    if(typeof(double) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, (float)((double)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    } else if(typeof(long) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, (float)((long)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    } else if(typeof(string) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, (float)double.Parse((string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    } else if(typeof(float) == ((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)].GetType()) {
                        arrayPropertyInfo[i].SetValue(item, float.Parse((string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)]), null);
                    }
                }else if(arrayPropertyInfo[i].Name == "CODE") {
                    // コード表に合わせるためstringで強制登録。
                    arrayPropertyInfo[i].SetValue(item, (string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)], null);
                } else {
                    // それ以外
                    arrayPropertyInfo[i].SetValue(item, (string)((Dictionary<string, object>)dicJson[key])[(arrayPropertyInfo[i].Name)], null);
                }
            }
            dic.Add(sKey, item);
        }
        return dic;
    }
    //----------------------------------------------------------------------------------------------------
    public static int convertDateTime(string sTime) {
        //"2014-11-15 16:19:39"
        if(string.IsNullOrEmpty(sTime)) {
            // Null or empty input returns 0. Otherwise the text must have the form "yyyy-MM-dd
            // HH:mm:ss" with a single space, or the split indexes or int.Parse throw.
            return 0;
        }
        int nReturn = 0;
        string[] sDays = sTime.Split(' ');
        string[] sDay = sDays[0].Split('-');
        string[] sTimes = sDays[1].Split(':');

        nReturn = 0;
        // Each month counts as 31 days and each year as 372 (12 × 31), and only the last two
        // digits of the year are used. Values therefore order correctly within one century, but
        // differences across month ends are not the exact elapsed time.
        int nDayValue = int.Parse(sDay[0])%100*372 + int.Parse(sDay[1])*31 + int.Parse(sDay[2]);

        int nTimeValue = int.Parse(sTimes[0])*3600 + int.Parse(sTimes[1])*60 + int.Parse(sTimes[2]);
        // Worked example: "2014-11-15 16:19:39" gives 14×372 + 11×31 + 15 = 5564 days and 16×3600
        // + 19×60 + 39 = 58779 seconds, so the result is 5564×86400 + 58779 = 480788379.
        nReturn = nDayValue*86400 + nTimeValue;
        return nReturn;
    }
    //----------------------------------------------------------------------------------------------------
    public static int getVersion() {
        // The sVersion index equals the E_VERSION ordinal. An unknown version string returns 0,
        // the same as NONE.
        for(int nCnt=0; nCnt<sVersion.Length; ++nCnt) {
            if(Singleton<MC_Config>.getInstance.sVersion == sVersion[nCnt]) {
                return nCnt;
            }
        }
        return 0;
    }
    //----------------------------------------------------------------------------------------------------
    public static bool isVarsion(params E_VERSION[] args) {
        for(int nCnt=0; nCnt<args.Length; ++nCnt) {
            if(Singleton<MC_Config>.getInstance.sVersion == sVersion[(int)args[nCnt]]) {
                return true;
            }
        }
        return false;
    }
    //----------------------------------------------------------------------------------------------------
    public static bool isVarsion(params string[] args) {
        for(int nCnt=0; nCnt<args.Length; ++nCnt) {
            if(Singleton<MC_Config>.getInstance.sVersion == args[nCnt]) {
                return true;
            }
        }
        return false;
    }
    //----------------------------------------------------------------------------------------------------
    public static bool isVarsion_enableDebug(params E_VERSION[] args) {
        // When the configured version is the V_0_0_60 entry, this returns true whatever args
        // holds; otherwise it behaves like isVarsion.
        if(Singleton<MC_Config>.getInstance.sVersion == sVersion[(int)E_VERSION.V_0_0_60]) {
            return true;
        }
        for(int nCnt=0; nCnt<args.Length; ++nCnt) {
            if(Singleton<MC_Config>.getInstance.sVersion == sVersion[(int)args[nCnt]]) {
                return true;
            }
        }
        return false;
    }
    //----------------------------------------------------------------------------------------------------
    public static bool moreVarsion_enableDebug(E_VERSION eVersion) {
        // The V_0_0_60 version passes every threshold here; any other version falls through to
        // moreVarsion.
        if(Singleton<MC_Config>.getInstance.sVersion == sVersion[(int)E_VERSION.V_0_0_60]) {
            return true;
        }

        return moreVarsion(eVersion);
    }
    //----------------------------------------------------------------------------------------------------
    public static bool moreVarsion(E_VERSION eVersion) {
        // Compares ordinals. With the configured version "2.1.0" (index 5), v_2_0_1 (4) passes and
        // v_2_2_0 (7) fails; an unknown version maps to 0, so only NONE passes.
        if(eVersion <= (MC_Master.E_VERSION)getVersion()) {
            return true;
        }
        return false;
    }
    //----------------------------------------------------------------------------------------------------
}
