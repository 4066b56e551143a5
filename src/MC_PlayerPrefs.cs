/*
 * Wraps Unity's PlayerPrefs behind a singleton, so callers name values by the E_KEY enum instead
 * of raw key strings. Each enum value indexes the KEY table, which supplies the stored key name
 * and the type that getData uses to choose the matching getter. Raw string keys are also accepted
 * for string values. Writes go through PlayerPrefs and are flushed by save(). Serialize and
 * Deserialize turn objects into Base64 text, which can then be stored as a string value.
 */
using UnityEngine;

using System;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class MC_PlayerPrefs : Singleton<MC_PlayerPrefs>
{
    /// <summary>
    /// Each member's integer value is used as an index into KEY, so the order here must match the
    /// order of the KEY entries.
    /// </summary>
    public enum E_KEY
    {
        MENTENANCE_STARTDATE = 0,
        MENTENANCE_ENDDATE,
        QUEST_SPEEDUP
    }

    // 키이름당 데이터타입
    private class KEY_DATA
    {
        public string sKey;
        public Type type;

        public KEY_DATA(string sKey, Type type)
        {
            this.sKey = sKey;
            this.type = type;
        }
    }
    // 키 정보 저장
    private KEY_DATA[] KEY = new KEY_DATA[]{
                                            new KEY_DATA("StartDate", typeof(string)), 
                                            new KEY_DATA("EndDate", typeof(string)), 
                                            new KEY_DATA("QuestSpeedUpFlag", typeof(float))
                                           };

    public MC_PlayerPrefs() : base()
    {

    }

    // 저장
    public void save()
    {
        PlayerPrefs.Save();
    }

    // 지정 덱이터 삭제
    public void delete(E_KEY eKey)
    {
        PlayerPrefs.DeleteKey(KEY[(int)eKey].sKey);
    }

    // 지정 덱이터 삭제
    public void delete(string sKey)
    {
        PlayerPrefs.DeleteKey(sKey);
    }

    // 전체 데이터 삭제
    public void deleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    #region setData()
    public void setData(E_KEY eKey, int nData)
    {
        PlayerPrefs.SetInt(KEY[(int)eKey].sKey, nData);
    }
    public void setData(E_KEY eKey, float fData)
    {
        PlayerPrefs.SetFloat(KEY[(int)eKey].sKey, fData);
    }
    public void setData(E_KEY eKey, string sData)
    {
        PlayerPrefs.SetString(KEY[(int)eKey].sKey, sData);
    }
    public void setData(string sKey, string sData)
    {
        PlayerPrefs.SetString(sKey, sData);
    }

    #endregion

    #region getData()
    /// <summary>
    /// For a key that has not been stored, the result is the getter's default (0, 0f or an empty
    /// string).
    /// </summary>
    public object getData(E_KEY eKey)
    {
        if (typeof(int) == KEY[(int)eKey].type)
        {
            return PlayerPrefs.GetInt(KEY[(int)eKey].sKey);
        }
        else if (typeof(float) == KEY[(int)eKey].type)
        {
            return PlayerPrefs.GetFloat(KEY[(int)eKey].sKey);
        }
        else if (typeof(string) == KEY[(int)eKey].type)
        {
            return PlayerPrefs.GetString(KEY[(int)eKey].sKey);
        }

        return 0;
    }

    public string getData(string sKey)
    {
        return PlayerPrefs.GetString(sKey);
    }

    #endregion

    #region toString()
    /// <summary>
    /// Builds text such as "StartDate : a, EndDate : b, QuestSpeedUpFlag : 0", with a comma placed
    /// before every entry after the first.
    /// </summary>
    public string toString()
    {
        string str = string.Empty;
        for (int i = 0; i < this.KEY.Length; i++)
        {
            if (0 < i)
            {
                str += ", ";
            }
            str += string.Format("{0} : {1}", this.KEY[i].sKey, this.getData((E_KEY)i));
        }
        return str;
    }
    #endregion

    // Stream으로-Object *반드시[Serializeable]이 앞에 붙은 class 인것만 가능
    public string Serialize<T>(T obj)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream memoryStream = new MemoryStream();
        bf.Serialize(memoryStream, obj);
        return System.Convert.ToBase64String(memoryStream.GetBuffer());
    }

    // Object로
    public T Deserialize<T>(string str)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream memStream = new MemoryStream(System.Convert.FromBase64String(str));
        return (T)bf.Deserialize(memStream);
    }
}
