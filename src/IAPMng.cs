/*
 * Creates one shared UnityIAPStoreListener on first Awake, initializes purchasing, and keeps this
 * object across scene loads.
 */
using UnityEngine;
using UnityEngine.Purchasing;


public class IAPMng : MonoBehaviour {

    public static UnityIAPStoreListener m_Singleton;
    
    public void Awake() {
        if ( null == m_Singleton ) {
            m_Singleton = new UnityIAPStoreListener();
            m_Singleton.InitializeIAP();
            DontDestroyOnLoad(gameObject);
        }
    }
}
