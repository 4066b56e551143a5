/*
 * Small numeric helpers: a one-dimensional quadratic Bezier, and two conversions between an angle
 * and a 2D vector. Both conversions put 0 along +y, with angles growing toward +x.
 */
using UnityEngine;

public class MC_Math 
{
    //======================================================================
    public static float getBezPoint(float fStart, float fP1, float fEnd, float fInter) {
        float fVal;
        // Quadratic Bezier on one axis: fInter 0 returns fStart, 1 returns fEnd, and 0.5 returns
        // 0.25·fStart + 0.5·fP1 + 0.25·fEnd.
        fVal = (1-fInter)*(1-fInter)*fStart;
        fVal = fVal + 2*fInter*(1-fInter)*fP1;
        fVal = fVal + fInter*fInter*fEnd;  
        return fVal;
    }
    //----------------------------------------------------------------------
    public static Vector3 getPos_fromDirAndDis(float fDir, float fDis) {
        Vector3 vecReturn = Vector3.zero;

        // fDir is in radians, whereas getDirection returns degrees.
        vecReturn.x = Mathf.Sin(fDir)*fDis;
        vecReturn.y = Mathf.Cos(fDir)*fDis;
        return vecReturn;
    }
    //----------------------------------------------------------------------
    /// <summary>
    /// 2次元ベクトル間の距離を計算
    /// </summary>
    public static float getDistance(Vector2 vec0, Vector2 vec1) {
        return Vector2.Distance(vec0, vec1);
    }
    //----------------------------------------------------------------------
    //　ベクトルから角度計算
    public static int getDirection(float x, float y)
    {
        // The result is in whole degrees from 0 to 359: (0,1) gives 0, (1,0) gives 90, (0,-1)
        // gives 180 and (-1,0) gives 270.
        float angle = Mathf.Acos(x / Mathf.Sqrt(x * x + y * y));

        angle = angle / Mathf.PI * 180;

        if (y < 0)
        {
            angle = 360 - angle;
        }
        int nRet = Mathf.FloorToInt(angle);

        nRet -= 90;
        if(nRet < 0) { nRet += 360; }

        if (nRet != 0 && nRet != 180) { nRet = 360-nRet; }

        return nRet;   
    }
    //----------------------------------------------------------------------
}
