/*
 * getInstance finds the scene's T component on first use and caches it; if none exists it returns
 * null and searches again next time.
 */
using UnityEngine;

public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T> {
	protected static T mInstance;

    protected SingletonMono() {}

	private void Awake() {
	}

    public static T getInstance
    {
        get
        {
            if( null == mInstance )
            {
				mInstance = (T)FindObjectOfType(typeof(T));          
            }

            return mInstance;
        }
    }
}
