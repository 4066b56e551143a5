/*
 * Plays background music and sound effects through two AudioSources added to a scene object found
 * at init, using clips registered by name. Clips come from Resources or from the caller, each
 * tagged SYS or GAME so that ordinary unloads keep SYS clips. Fades and delayed starts only set a
 * state and a start time; update must then be called repeatedly, because only it advances that
 * state and writes the faded volume. Effective volume is the channel volume times the master
 * volume.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioMng : Singleton<AudioMng> 
{
    public enum E_LOAD_TYPE
    {
        SYS = 0,
        GAME,
    };
    
    public enum E_STATE
    {
        WAIT = 0,
        DELEY,
        ACT_IN,
        ACT_OUT,
        MAX
    };
    
    // MARK : -.
    
    private class AudioClipInfo
    {
        public AudioClipInfo( string sName, string sPath, E_LOAD_TYPE eType ) {
            sAudioName  = sName;
            sAudioPath  = sPath;
            eLoadType   = eType;
        }
        public string sAudioName;
        public string sAudioPath;
        public AudioClip clip;
        public E_LOAD_TYPE eLoadType;
    };
    
    // MARK : -.
    
    private string HIERARCHY_PATH = "Common/Sound";
    private GameObject      goSound;
    public  AudioSource     audioBGM;
    public  AudioSource     audioSE;

    private E_STATE         eBgmState;
    private float           fFadeTime;
    private float           fFadeStartTime;
    private float           fVolumeMaster;
    private float           fVolumeBGM;
    private float           fVolumeSE;

    private Dictionary<string, AudioClipInfo> audioClips;

    // 同期用.
    public int      nBeat;
    /// <summary>
    /// Holds the current music clip's sample rate from AudioClip.frequency; nBeat is zeroed
    /// whenever music stops.
    /// </summary>
    public int      nBgmSaples;

    // MARK : -.
    
    private void _updateBgm()
    {
        switch ( eBgmState )
        {
            case E_STATE.WAIT:
                {
                    
                }
                break;

            case E_STATE.DELEY:
                {
                    // Here fFadeStartTime is a future start time: playBGM_deley with fTime 2 at
                    // time 10 stores 12, and the first update after 12 starts playback.
                    float fDelta = Time.time - fFadeStartTime;
                    if ( 0 < fDelta )
                    {
                        audioBGM.Play();
                        eBgmState = E_STATE.WAIT;
                    }
                }
                break;

            case E_STATE.ACT_IN:
                {
                    // Progress runs from 0 to 1 over fFadeTime and scales the target volume:
                    // fFadeTime 2, one second in, BGM 0.8, master 1 gives 0.5 × 0.8 = 0.4; at 1 or
                    // more it clamps and returns to WAIT.
                    float fDelta = (Time.time - fFadeStartTime) / fFadeTime;
                    if ( 1.0f <= fDelta ) {
                        eBgmState   = E_STATE.WAIT;
                        fDelta      = 1.0f;
                    }
                    audioBGM.volume = fDelta * (fVolumeBGM * fVolumeMaster);
                }
                break;
            
            case E_STATE.ACT_OUT:
                {
                    // Progress runs from 1 down to 0; when it reaches zero the music stops and the
                    // volume is put back to the full target, so a later playBGM without a fade is
                    // not left silent.
                    float fDelta = (fFadeTime - ( Time.time - fFadeStartTime )) / fFadeTime;
                    if ( fDelta <= 0.0f ) {
                        eBgmState = E_STATE.WAIT;
                        audioBGM.Stop();
                        nBeat   = 0;
                        fDelta  = 1.0f;
                    }
                    audioBGM.volume = fDelta * (fVolumeBGM * fVolumeMaster);
                }
                break;
        }
    }

    private void _updateVolume() {
        audioBGM.volume = fVolumeBGM * fVolumeMaster;
        audioSE.volume  = fVolumeSE * fVolumeMaster;
    }
    
    // MARK : -.

    public void init()
    {
        // The object at HIERARCHY_PATH must exist when init runs, since Find returns null
        // otherwise and AddComponent then throws; each init adds two more AudioSources to it.
        goSound = GameObject.Find(HIERARCHY_PATH);
        audioBGM                = goSound.AddComponent<AudioSource>();
        audioSE                 = goSound.AddComponent<AudioSource>();
        audioBGM.loop           = true;
        fVolumeMaster           = 1.0f;
        fVolumeBGM              = 1.0f;
        fVolumeSE               = 1.0f;
        eBgmState               = E_STATE.WAIT;

        audioClips              = new Dictionary<string, AudioClipInfo>();
    }
    
    public void remove()
    {
    }
    
    // MARK : -.

    public void update()
    {
        _updateBgm();
    }
    
    // MARK : -.
    
    public void loadAudioClip( string sName, string sPath, E_LOAD_TYPE eType = E_LOAD_TYPE.GAME )
    {
        if ( true == audioClips.ContainsKey(sName) ) { return; }  
        
        AudioClipInfo aci = new AudioClipInfo( sName, sPath, eType );
        audioClips.Add( sName, aci );
        // sPath and sName are joined with no separator, so sPath needs its own trailing slash:
        // "Sound/" plus "bgm" gives "Sound/bgm". If nothing loads, the entry stays with a null
        // clip, so later loads under that name are ignored and play calls return early.
        audioClips[sName].clip = (AudioClip)Resources.Load( sPath + sName );
    }

    public void setAudioClip(string sKey, AudioClip audioClip, E_LOAD_TYPE eType = E_LOAD_TYPE.GAME )
    {
        if ( true == audioClips.ContainsKey(sKey) ) { return; }

        AudioClipInfo aci = new AudioClipInfo(sKey, string.Empty, eType);
        audioClips.Add(sKey, aci);
        audioClips[sKey].clip = audioClip;
    }

    public void unloadAudioClip( bool bForcing = false )
    {
        if ( 0 == audioClips.Count ) { return; }  

        // Removing an entry invalidates the foreach enumerator, so each removal breaks out and the
        // scan restarts; the loop ends after a full pass removes nothing, leaving only SYS clips
        // unless bForcing.
        bool bLoop = true;
        while ( bLoop )
        {
            bLoop = false;
            foreach ( var key in audioClips ) 
            {
                if ( false == bForcing ) {
                    if ( E_LOAD_TYPE.SYS == key.Value.eLoadType ) {
                        continue;
                    }
                }
                Resources.UnloadAsset(key.Value.clip);
                key.Value.clip = null;
                audioClips.Remove(key.Key);
                bLoop = true;
                break;
            }
        }
    }
    
    public void unloadAudioClip( string sKey, bool bForcing = false )
    {
        if ( 0 == audioClips.Count ) { return; }  
        
        AudioClipInfo aci = null;
        // A missing key leaves aci null and nothing happens; without bForcing a SYS clip is kept.
        audioClips.TryGetValue( sKey, out aci );
        if ( null != aci ) {
            if ( false == bForcing ) {
                if ( E_LOAD_TYPE.SYS == aci.eLoadType ) { return; }
            }
            if ( null != aci.clip) {
                Resources.UnloadAsset(aci.clip);
            }
            audioClips.Remove(sKey);
        }
    }
    
    public bool isLoadAudioClip( string sKey ) {
        return (audioClips.ContainsKey(sKey) && null != audioClips[sKey].clip) ? true : false;
    }

    // MARK : -.
    
    public void stop()
    {
        stopBGM();
        stopSE();
    }

    // MARK : -.
    
    public void setVolumeMaster( float fVolume )
    {
        fVolumeMaster = fVolume;
        _updateVolume();
    }

    // MARK : -.
    
    public void playBGM( string sKey, float fFadeTime = 0 ) 
    {
        // The negation uses UnityEngine.Object's bool conversion, so a null or destroyed clip also
        // returns early.
        if ( false == audioClips.ContainsKey(sKey) || !audioClips[sKey].clip ) {
            return;
        }

        nBgmSaples      = audioClips[sKey].clip.frequency;
        audioBGM.clip   = audioClips[sKey].clip;
        audioBGM.Play();

        // With a fade the clip still starts at once, but at zero volume, and update raises it;
        // without a fade the volume is left as it was.
        if ( 0 < fFadeTime )
        {
            audioBGM.volume     = 0;
            this.fFadeTime      = fFadeTime;
            this.fFadeStartTime = Time.time;
            eBgmState           = E_STATE.ACT_IN;
        }
        else
        {
            eBgmState           = E_STATE.WAIT;
        }
    }

    public void playBGM_deley( string sKey, float fTime = 0 ) 
    {
        if ( false == audioClips.ContainsKey(sKey) || !audioClips[sKey].clip ) {
            return;
        }

        nBgmSaples      = audioClips[sKey].clip.frequency;
        audioBGM.clip   = audioClips[sKey].clip;
        // Play is not called here; update starts it once Time.time passes this point, and since
        // that test is strictly greater, even fTime 0 starts on a later frame.
        fFadeStartTime  = Time.time + fTime;
        eBgmState = E_STATE.DELEY;
    }

    public void stopBGM( float fFadeTime = 0 ) 
    {
        if ( 0 < fFadeTime )
        {
            this.fFadeTime      = fFadeTime;
            this.fFadeStartTime = Time.time;
            eBgmState           = E_STATE.ACT_OUT;
        }
        else
        {
            audioBGM.Stop();
            nBeat   = 0;
            eBgmState = E_STATE.WAIT;
        }
    }

    public bool isPlayBgm() {
        if ( null == audioBGM ) { return false; }
        return audioBGM.isPlaying;
    }
    
    public void setVolumeBgm( float fVolume )
    {
        fVolumeBGM = fVolume;
        _updateVolume();
    }

    // MARK : -.
    
    public void playSE( string sKey ) 
    {
        if ( false == audioClips.ContainsKey(sKey) || !audioClips[sKey].clip ) {
            return;
        }

        audioSE.loop = true;
        // PlayOneShot layers clips on the one effect source, so effects overlap, and stopSE halts
        // them all together.
        audioSE.PlayOneShot( audioClips[sKey].clip );
    }

    public void stopSE() 
    {
        if ( false == isPlaySe() ) { return; }
        audioSE.Stop();
    }
    
    public bool isPlaySe() {
        if ( null == audioSE ) { return false; }
        return audioSE.isPlaying;
    }
    
    public void setVolumeSe( float fVolume )
    {
        fVolumeSE = fVolume;
        _updateVolume();
    }
}
