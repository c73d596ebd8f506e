/*
 * Plays and tracks the game's sounds from one persistent object. Each effect, music track or hero
 * voice gets its own child GameObject with an AudioSource. The clip is loaded from Resources by
 * name and the child is named after it, so later calls can find it with transform.Find.
 * Non-looping children destroy themselves after the clip length through DOTween delayed calls.
 * PlayEffect counts the playing copies of each name in AudioDictionary and caps them; the delayed
 * PlayClipEnd or DestroyAudio lowers the count again. Room background sound borrows the persistent
 * source held by JalranoPoint. PauseAllAudio and ResumeAllAudio share the pausedSources list.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioCtrl: MonoBehaviour
{
    public static AudioCtrl Ins = null;

    /// <summary>
    /// Limit on how many copies of one effect name PlayEffect lets play at the same time.
    /// </summary>
    private const int MaxAudioCount = 10;
    private const string ResourcePath = "Audio/";
    private const string StreamingAssetsPath = "";

    #region 资源加载
    private enum eResType
    {
        AB,
        CLIP
    }
    #endregion

    #region 音乐播放
    /// <summary>
    /// Looping music on its own child object. StopBGM destroys that object, and MuteAduio leaves
    /// this source alone.
    /// </summary>
    private AudioSource BGMAudioSource;
    private AudioSource LastAudioSource;
    /// <summary>
    /// Single hero voice. PlayHeroAudio destroys the previous object before starting a new one, so
    /// at most one plays at once.
    /// </summary>
    private AudioSource HeroAudioSoure;
    /// <summary>
    /// Borrowed from JalranoPoint, so StopRoomBgAudio stops it rather than destroying it.
    /// </summary>
    private AudioSource RoomBgAudioSource;
    #endregion

    /// <summary>
    /// Count of PlayEffect copies now playing, per sound name. An entry is added at 0 on the first
    /// request and raised for each copy started. It is removed when the count falls to 0.
    /// </summary>
    private Dictionary<string, int> AudioDictionary = new Dictionary<string, int>();

    /// <summary>
    /// Name of the room background now playing. PlayRoomBg ignores a request for this same name,
    /// and StopRoomBgAudio clears it so the name can start again.
    /// </summary>
    private string roomBgName = string.Empty; 

    /// <summary>
    /// Sources that PauseAllAudio paused; ResumeAllAudio plays only these again.
    /// </summary>
    private List<AudioSource> pausedSources = new List<AudioSource>();

    /// <summary>
    /// The first instance becomes Ins and survives scene loads, and so do its child sound objects.
    /// A later copy destroys its own GameObject.
    /// </summary>
    private void Awake()
    {     
        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Ins != this)
        {
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Plays an effect unless MaxAudioCount copies of that name are already counted. Example: ten
    /// button clicks within one clip length raise the count from 0 to 10. An eleventh click is
    /// skipped until the first click's delayed PlayClipEnd lowers the count to 9. A looping effect
    /// schedules no PlayClipEnd, so its count stays until DestroyAudio runs. When this call starts
    /// nothing, it returns whatever LastAudioSource already held, which is null if no effect has
    /// played yet.
    /// </summary>
    public AudioSource PlayEffect(string audioname, float volume = 1.0f, bool isLoop = false)
    {
        #region 资源Resources加载

        if (AudioDictionary.ContainsKey(audioname))
        {
            if(AudioDictionary[audioname] < MaxAudioCount)
            {
                AudioClip expectAudioClip = GetAudioClip(audioname, eResType.CLIP);
                if(expectAudioClip != null)
                {
                    if (!isLoop)
                    {
                        // Schedules the count decrement for when this copy ends. PlayClip
                        // separately schedules destroying the object after the same delay.
                        DOVirtual.DelayedCall(expectAudioClip.length, () => { PlayClipEnd(expectAudioClip, audioname); });
                    }
                    LastAudioSource = PlayClip(expectAudioClip, volume, isLoop, audioname);
                    AudioDictionary[audioname]++;
                }
            }           
        }
        else
        {
            // The entry is created before the clip loads. A name whose clip fails to load
            // therefore stays at 0, and later calls take the branch above.
            AudioDictionary.Add(audioname, 0);
            AudioClip expectAudioClip = GetAudioClip(audioname, eResType.CLIP);
            if (expectAudioClip != null)
            {
                if (!isLoop)
                {
                    DOVirtual.DelayedCall(expectAudioClip.length, () => { PlayClipEnd(expectAudioClip, audioname); });
                }
                LastAudioSource = PlayClip(expectAudioClip, volume, isLoop, audioname);
                AudioDictionary[audioname]++;
            }
        }

        return LastAudioSource;
        
        #endregion

    }

    /// <summary>
    /// With a plain name, Transform.Find searches direct children only. Only the first child with
    /// the sound's name is paused, and other copies keep playing.
    /// </summary>
    public void PauseAudio(string audioname)
    {
        Transform objTransform = transform.Find(audioname);
        GameObject Obj = objTransform != null ? objTransform.gameObject : null;
        if (Obj != null)
        {
            AudioSource audioSource = Obj.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                audioSource.Pause();
            }
        }
        
    }

    /// <summary>
    /// Pauses every active, playing source in the loaded scenes except objects named after the
    /// button-click sound, so clicks stay audible. An already paused source is not playing, so
    /// repeated calls don't add it twice.
    /// </summary>
    public void PauseAllAudio()
    {
        AudioSource[] audioSource = FindObjectsOfType<AudioSource>();
        if (audioSource != null && audioSource.Length > 0)
        {
            for (int i = 0; i < audioSource.Length; i++)
            {
                if (audioSource[i].gameObject.name != AudioVar.Ins.btnClick && audioSource[i].isPlaying)
                {
                    audioSource[i].Pause();
                    pausedSources.Add(audioSource[i]);
                }
            }
        }
    }

    /// <summary>
    /// Plays again only the sources that PauseAllAudio recorded, then empties the record. Sources
    /// paused by PauseAudio or PauseBGM stay paused.
    /// </summary>
    public void ResumeAllAudio()
    {
        AudioSource[] audioSource = FindObjectsOfType<AudioSource>();
        if (audioSource != null && audioSource.Length > 0)
        {
            for (int i = 0; i < audioSource.Length; i++)
            {
                if (audioSource[i].gameObject.name != AudioVar.Ins.btnClick && pausedSources.Contains(audioSource[i]))
                {
                    audioSource[i].Play();
                }
            }
        }
        pausedSources.Clear();
    }

    public void MuteAduio(bool isMute)
    {
        AudioSource[] audioSource = FindObjectsOfType<AudioSource>();
        if (audioSource != null && audioSource.Length > 0)
        {
            for (int i = 0; i < audioSource.Length; i++)
            {
                //  Don't mute Music!
                if (audioSource[i] != BGMAudioSource && audioSource[i] != RoomBgAudioSource)
                {
                    audioSource[i].mute = isMute;
                }
            }
        }
    }

    public void MuteMusic(bool isMute)
    {
        if (BGMAudioSource != null)
        {
            BGMAudioSource.mute = isMute;
        }

        if (RoomBgAudioSource != null)
        {
            RoomBgAudioSource.mute = isMute;
        }
    }

    /// <summary>
    /// Only the exact timeScale values 0 and 1 act. Any other value, such as 0.5, leaves sound as
    /// it is.
    /// </summary>
    public void AudioStateChange()
    {
        if (Time.timeScale == 0)
        {
            PauseAllAudio();
        }
        else if (Time.timeScale == 1)
        {
            ResumeAllAudio();
        }
    }

    /// <summary>
    /// Destroys the first child with the sound's name. That child's pending PlayClipEndDestroy call
    /// then sees a destroyed object, which compares equal to null, and returns without acting.
    /// </summary>
    public void StopAudio(string audioname)
    {
        Transform objTransform = transform.Find(audioname);
        GameObject obj = objTransform != null ? objTransform.gameObject : null;
        if (obj != null)
        {
            Destroy(obj);
        }
    }

    public void BGMSetVolume(float volume)
    {
        if(BGMAudioSource != null)
        {
            BGMAudioSource.volume = volume;
        }
    }

    /// <summary>
    /// Destroys any current BGM first, so a null name just silences music. The new source loops, so
    /// no destroy timer is set. Its mute follows the music setting, replacing the effect setting
    /// that PlayClip applied.
    /// </summary>
    public void PlayBGM(string audioname, float volume = 1.0f)
    {
        StopBGM();
        if (audioname != null)
        {
            AudioClip expectAudioClip = GetAudioClip(audioname, eResType.CLIP);
            if (expectAudioClip != null)
            {
                BGMAudioSource = PlayClip(expectAudioClip, volume, true, audioname);
                BGMAudioSource.mute = UserInfo.getIns().IsMuteMusic();
            }
        }
    }

    /// <summary>
    /// Points the shared JalranoPoint source at one of two fixed clips, matched by the exact names
    /// roomBg1 and roomBg2. Any other name logs an error and plays whatever clip the source already
    /// holds. An empty name, or the name already recorded, does nothing.
    /// </summary>
    public void PlayRoomBg(string audioname, float volume = 1.0f)
    {
        if (audioname != string.Empty && roomBgName != audioname)
        {
            if (audioname == "roomBg1")
            {
                JalranoPoint.Instance._audioSource.clip = JalranoPoint.Instance._bgm1;
            }
            else if (audioname == "roomBg2")
            {
                JalranoPoint.Instance._audioSource.clip = JalranoPoint.Instance._bgm2;
            }
            else
            {
                Debug.LogError("*************Cannot find BGM: " + audioname);
            }
            JalranoPoint.Instance._audioSource.pitch = 1.0f;
            JalranoPoint.Instance._audioSource.loop = true;
            JalranoPoint.Instance._audioSource.volume = volume;
            JalranoPoint.Instance._audioSource.mute = UserInfo.getIns().IsMuteMusic();
            JalranoPoint.Instance._audioSource.Play();
            RoomBgAudioSource = JalranoPoint.Instance._audioSource;
            roomBgName = audioname;
            RoomBgAudioSource.mute = UserInfo.getIns().IsMuteMusic();
        }
    }

    public void StopRoomBgAudio()
    {
        if (RoomBgAudioSource != null)
        {
            // A UnityEngine.Object converts to false once destroyed, so a destroyed owner is
            // skipped.
            if (RoomBgAudioSource.gameObject)
            {
                // Stop only: the source belongs to the shared JalranoPoint object, kept across scenes.
                RoomBgAudioSource.Stop();
                RoomBgAudioSource = null;
                roomBgName = string.Empty;
            }
        }
    }

    public void PauseBGM()
    {
        if (BGMAudioSource != null)
        {
            BGMAudioSource.Pause();
        }
    }

    public void StopBGM()
    {
        if (BGMAudioSource != null)
        {
            if (BGMAudioSource.gameObject)
            {
                Destroy(BGMAudioSource.gameObject);
                BGMAudioSource = null;
            }            
        }
    }

    public void BGMReplay()
    {
        if(BGMAudioSource != null)
        {
            BGMAudioSource.Play();
        }
    }

    public void PlayHeroAudio(string audioname, float volume = 1.0f, bool isLoop = false)
    {
        StopHeroAudio();
        if (audioname != null)
        {
            AudioClip expectAudioClip = GetAudioClip(audioname, eResType.CLIP);
            if (expectAudioClip != null)
            {
                HeroAudioSoure = PlayClip(expectAudioClip, volume, isLoop, audioname);
            }
        }
    }

    public void StopHeroAudio()
    {
        if (HeroAudioSoure != null)
        {
            if (HeroAudioSoure.gameObject)
            {
                Destroy(HeroAudioSoure.gameObject);
                HeroAudioSoure = null;
            }
        }
    }

    /// <summary>
    /// Every caller in this file passes CLIP, which loads through Resources.
    /// </summary>
    private AudioClip GetAudioClip(string aduioname, eResType type = eResType.CLIP)
    {

        AudioClip importantAudioClip = null;

        switch (type)
        {
            case eResType.AB:
                break;
            case eResType.CLIP:
                #region 资源加载 Resources
                importantAudioClip = GetResAudioClip(aduioname);
                #endregion
                break;
            default:
                break;
         }
        return importantAudioClip;
    }


    private IEnumerator GetAbAudioClip(string aduioname)
    {
        yield return null;
    }

    /// <summary>
    /// Loads Audio/&lt;name&gt; from any Resources folder. A missing asset, or one that is not an
    /// AudioClip, gives null through the as cast.
    /// </summary>
    private AudioClip GetResAudioClip(string audioname)
    {
        return Resources.Load(ResourcePath + audioname) as AudioClip;
    }

    /// <summary>
    /// Creates a child GameObject named after the sound, or SoundClip when no name is given, so
    /// Find-based calls can locate it. Mute follows the effect setting from UserInfo, and music
    /// callers override it afterwards. A null clip returns null and creates nothing.
    /// </summary>
    private AudioSource PlayClip(AudioClip audioClip, float volume = 1.0f, bool isLoop = false, string audioname = null)
    {
        AudioSource source = null;

        if (audioClip == null)
        {
            return source;
        }

        GameObject soundPlayerObj = new GameObject(audioname == null ? "SoundClip" : audioname);
        soundPlayerObj.transform.parent = transform;

        source = soundPlayerObj.AddComponent<AudioSource>();
        source.clip = audioClip;
        source.pitch = 1.0f;
        source.loop = isLoop;
        source.volume = volume;
        source.mute = UserInfo.getIns().IsMuteAudio();
        source.Play();

        // With pitch 1, the clip length equals the playback time, so a 1.5 s clip's object is
        // destroyed 1.5 s after it starts.
        if (!isLoop)
        {
            DOVirtual.DelayedCall(audioClip.length, () => { PlayClipEndDestroy(audioClip, soundPlayerObj); });
        }

        return source;
    }

    private void PlayClipEndDestroy(AudioClip audioclip,GameObject soundobj)
    {
        if (soundobj == null || audioclip == null)
        {
            return;
        }

        Destroy(soundobj);
    }

    /// <summary>
    /// Lowers the count PlayEffect raised and drops the entry at 0. Example: two copies give 2, the
    /// first to finish leaves 1, and the second removes the key.
    /// </summary>
    private void PlayClipEnd(AudioClip audioclip,string audioname)
    {
        if (audioclip != null && audioname != null && AudioDictionary.ContainsKey(audioname))
        {
            AudioDictionary[audioname]--;
            if (AudioDictionary[audioname] <= 0)
            {
                AudioDictionary.Remove(audioname);
            }
        }
    }

    /// <summary>
    /// Ends a PlayEffect copy at once, for example a looping one that has no timer. Component.name
    /// is the GameObject name, which PlayClip set to the sound name, so this lowers the right count
    /// and then destroys the object.
    /// </summary>
    public void DestroyAudio(AudioSource audio)
    {
        PlayClipEnd(audio.clip, audio.name);
        PlayClipEndDestroy(audio.clip, audio.gameObject);
    }

    public void PlayBtnClick()
    {
        PlayEffect(AudioVar.Ins.btnClick, AudioVar.Ins.btnClickVol);
    }

    public void PlayBtnWrong()
    {
        PlayEffect(AudioVar.Ins.btnWrong, AudioVar.Ins.btnWrongVol);
    }

    /// <summary>
    /// Destroys the GameObject of every active source in the loaded scenes and clears all per-name
    /// counts.
    /// </summary>
    public void DestroyAllAudio()
    {
        AudioSource[] audioSource = FindObjectsOfType<AudioSource>();
        if (audioSource != null && audioSource.Length > 0)
        {
            for (int i = 0; i < audioSource.Length; i++)
            {
                AudioDictionary.Clear();
                Destroy(audioSource[i].gameObject);
            }
        }
    }

}
