/*
 * Wraps Unity's logging and editor pause so each call reaches UnityEngine.Debug only in a debug
 * build, and adds a static stopwatch shared by all callers: TimeStart resets the start time and
 * lap table, TimeLap stores seconds since that start under a key, and the EndTime methods turn
 * them into text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>デバッグライブラリ.</summary>
public static class Debug
{
	static float					fStartTime;
	/// <summary>
	/// Stays null until the first TimeStart, and TimeLap returns 0 without recording anything while
	/// it is null.
	/// </summary>
	static Dictionary< string, float >	dicLapTime;

	/// <summary>true:デバッグ版.</summary>
	public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

	/// <summary>
	/// Global-namespace code that calls Debug binds to this class instead of UnityEngine.Debug, so
	/// each wrapper names the Unity type in full.
	/// </summary>
	public static void Break()
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.Break();
		}
	}

	public static void Log( object message )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.Log( message );
		}
	}

	public static void Log( object message, UnityEngine.Object context )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.Log( message, context );
		}
	}

	public static void LogWarning( object message )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.LogWarning( message );
		}
	}

	public static void LogWarning( object message, UnityEngine.Object context )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.LogWarning( message, context );
		}
	}

	public static void LogError( object message )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.LogError( message );
		}
	}

	public static void LogError( object message, UnityEngine.Object context )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.LogError( message, context );
		}
	}

	public static void LogException( System.Exception e )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.LogException( e );
		}
	}

	public static void LogException( System.Exception e, UnityEngine.Object context )
	{
		if( isDebugBuild ) {
			UnityEngine.Debug.LogException( e, context );
		}
	}

	public static void TimeStart() {
		if(null == dicLapTime)	dicLapTime = new Dictionary<string, float>();
		dicLapTime.Clear();
		fStartTime = Time.realtimeSinceStartup;
	}

	public static float TimeLap( string sKey = "" ) {
		if(null == dicLapTime)	return 0;

		float f = Time.realtimeSinceStartup-fStartTime;
		// An empty or already used key is replaced by the current lap count, e.g. a third lap with
		// key "" is stored as "2".
		if(string.IsNullOrEmpty (sKey) || dicLapTime.ContainsKey (sKey))	sKey = "" + dicLapTime.Count;
		dicLapTime.Add (sKey, f);
		return f;
	}

	public static string EndTime_ToString() {

		string s = "";
		if(null != dicLapTime && 0 < dicLapTime.Count)	{
			
			int	n = 0;
			float	fPrev = 0;
			foreach(string sKey in dicLapTime.Keys)	{
				++n;
				if(0 == fPrev)	s += string.Format("Lap[{0}] : {1}( - )【{2}】\n", n, dicLapTime[sKey], sKey);
				else			s += string.Format("Lap[{0}] : {1}( {2} )【{3}】\n", n, dicLapTime[sKey], dicLapTime[sKey]-fPrev, sKey);
				fPrev = dicLapTime[sKey];
			}
		}
		s = string.Format("EndTime : {0}【LapCount:{1}】", (Time.realtimeSinceStartup - fStartTime), dicLapTime.Count);
		return s;
	}

	public static string EndTime_ToString_InLaptime() {
		
		string s = "";
		if(null != dicLapTime && 0 < dicLapTime.Count)	{
			int	n = 0;
			float	fPrev = 0;
			foreach(string sKey in dicLapTime.Keys)	{
				++n;
				// The first lap shows "-" as it has no predecessor; later laps show the gap to the
				// previous one, e.g. laps at 0.5 and 1.2 give 0.7.
				if(0 == fPrev)	s += string.Format("Lap[{0}] : {1}( - )【{2}】\n", n, dicLapTime[sKey], sKey);
				else			s += string.Format("Lap[{0}] : {1}( {2} )【{3}】\n", n, dicLapTime[sKey], dicLapTime[sKey]-fPrev, sKey);
				fPrev = dicLapTime[sKey];
			}
		}
		s += "EndTime : " + (Time.realtimeSinceStartup - fStartTime);
		return s;
	}
}
