/*
 * Plays background music and sound effects under one Unity object. Clips are prefabs loaded from
 * asset bundles through dbmager, instantiated as children and cached by name: music in
 * BackMusicList, effects in sounds. After each use, a TimerManager entry releases the bundle. Only
 * CurBackMusic plays as background. Switching fades it down with an iTween value tween, then
 * starts the new source and fades it up through string callbacks on this object. On/off flags and
 * volumes live on gamemager, with volumes as percentages that are scaled to 0–1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LuaFramework
{
    public class MusicManager : Base
    {
        /// <summary>
        /// One volume fade on an AudioSource: from fStart to fEnd over fTime seconds, starting at
        /// fStartTime.
        /// </summary>
        class SoundVolumeData
        {
            public AudioSource scr;

            public float fStart;

            public float fEnd;

            public float fStartTime;

            public float fTime = 0.3f;


        }

        /// <summary>
        /// The one background source in use; ChangeBackMusic replaces it and the tween callbacks
        /// write its volume.
        /// </summary>
        AudioSource CurBackMusic;

        List<SoundVolumeData> SoundList = new List<SoundVolumeData>();
        
        Hashtable sounds = new Hashtable();

        Hashtable BackMusicList = new Hashtable();

        public MusicManager()
        {

        }



        public GameManager getGamemanager()
        {
            return gamemager;
        }

        // 音量更新
        void UpdateSoundVolume()
        {
            // Runs every 0.1 s from Awake. With fTime 0.3 and 0.15 s elapsed, fcur is 0.5 and the
            // volume lands halfway from fStart to fEnd. Once fcur passes 1, the end volume is set
            // and the entry is dropped.
            for (int i = 0;i<SoundList.Count;i++)
            {

                SoundVolumeData Datav = SoundList[i];

                float fcur = Time.time - Datav.fStartTime;

                fcur /= Datav.fTime;

                if(fcur>1.0f)
                {
                    Datav.scr.volume = Datav.fEnd;

                    // i-- undoes the loop increment, so the entry that slides into slot i after
                    // RemoveAt is not skipped.
                    SoundList.RemoveAt(i--);
                }
                else
                {
                    Datav.scr.volume = Mathf.Lerp(Datav.fStart,Datav.fEnd, fcur);
                }
            }
        }

        void Awake()
        {
             InvokeRepeating("UpdateSoundVolume", 0.1f, 0.1f);
        }

        void LoadBackSound(AssetBundle ab, string name)
        {
            GameObject prefab = ab.LoadAsset<GameObject>(name);

            if (prefab != null)
            {
                GameObject go = (GameObject)Instantiate(prefab);

                go.SetActive(true);

                // Cached before switching, so a later PlayBacksound with this name finds it
                // through GetMusic instead of loading the bundle again.
                AddBackMusic(name, go);

                go.transform.SetParent(gameObject.transform, false);

                go.transform.localPosition = Vector3.zero;

                ChangeBackMusic(go.GetComponent<AudioSource>());

                go.name = prefab.name;

                TimerManager.StartAllTimer();
                // The bundle name reaches the callback as its object argument p and is handed to
                // dbmager.RemoveBundle.
                TimerManager.Add(1.0f, (object p) =>
                {
                    dbmager.RemoveBundle((string)p);
                }, name);
            }
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        public void PlayBacksound(string name)
        {
            // With music off nothing is loaded or switched.
            if (!gamemager.bMusicON)
                return;
           
            GameObject go = GetMusic(name);
            if (go == null)
            {
                // On a cache miss the bundle arrives through a callback; a null bundle is only
                // logged and the current track keeps playing.
                dbmager.SetDBCtr(DBCtrlType.Type_Get, name, null, null, (AssetBundle ab) =>
                {
                    if (ab == null)
                    {
                        Util.Log("Music " + name + "no Exits!!!!", true, false, "<color=#ffffff>");

                        return;
                    }

                    LoadBackSound(ab, name);
                }, true);
            }
            else
            {
                ChangeBackMusic(go.GetComponent<AudioSource>());
            }
        }

        /// <summary>
        /// 改变背景音乐
        /// </summary>
        /// <param name="scr">执对像</param>
        public void ChangeBackMusic(AudioSource scr)
        {
              // The stored percentage becomes a 0–1 volume, so 80 gives 0.8.
              float fCur = ((float)gamemager.nMusicVolume)*0.01f;
            if (CurBackMusic != null)
            {
                 // The fade-out time in seconds is the target volume capped at 0.5: 80% fades out
                 // over 0.5 s, 30% over 0.3 s.
                 float fCur1 = fCur < 0.5f ? fCur:0.5f;

                // The swap runs only after the fade-out completes. It stops and hides the old
                // source, then activates the new one at volume 0. It re-checks bMusicON, since the
                // flag can change during the fade, and then fades the new source up over 0.5 s.
                // Passing the current source restarts it.
                SetBackMusicVolue(0.0f, fCur1, true, ()=>
                {

                    CurBackMusic.Stop();

                    CurBackMusic.gameObject.SetActive(false);

                    CurBackMusic = scr;

                    CurBackMusic.gameObject.SetActive(true);

                    CurBackMusic.volume = 0.0f;

                    if (gamemager.bMusicON)
                    {
                        
                        CurBackMusic.Play();
                        SetBackMusicVolue(fCur, 0.5f, true, null);
                    }
                    else
                    {
                        CurBackMusic.Stop();
                    }

                });
                

            }
            else
            {
                // First track: nothing to fade out, so it plays at once and tweens from its
                // present volume to fCur.
                CurBackMusic = scr;

                if (gamemager.bMusicON)
                {
                    CurBackMusic.Play();
                    SetBackMusicVolue(fCur, 0.5f, true, null);
                }
                else
                {
                    CurBackMusic.Stop();
                }
            }
        }

        /// <summary>
        /// fTime is the tween length in seconds. With bLerp false, the volume is set at once and
        /// call is not invoked.
        /// </summary>
        public void SetBackMusicVolue(float fValue, float fTime = 0.5f,bool bLerp = true,System.Action call = null)
        {
            if (CurBackMusic == null)
            {
                return;
            }
            if (bLerp)
            {
                // iTween sends UpdateBackMucicVolue to this object with each interpolated value,
                // so these strings must match the method names below.
                Hashtable args = iTween.Hash("from", CurBackMusic.volume, "to", fValue, "time", fTime, "onupdate", "UpdateBackMucicVolue", "onupdatetarget", gameObject);

                if (call != null)
                {
                    args.Add("oncomplete", "OnBackMusicLerpComplete");
                    args.Add("oncompletetarget", gameObject);
                    // The callback travels as oncompleteparams and comes back as the object
                    // argument of OnBackMusicLerpComplete.
                    args.Add("oncompleteparams", call);
                }

                iTween.ValueTo(gameObject, args);
            }
            else
            {
                CurBackMusic.volume = fValue;
            }
        }

        private void OnBackMusicLerpComplete(object call)
        {
            System.Action act = call as System.Action;
            if (act != null)
                act();
        }

        void UpdateBackMucicVolue(float fvalue)
        {
            if (CurBackMusic == null)
            {
                return;
            }
            CurBackMusic.volume = fvalue;
        }
        private void LoadSound(AssetBundle ab, string name,Transform parent, bool bWorldPos ,Vector3 vPos) 
        {
            GameObject prefab = ab.LoadAsset<GameObject>(name);

            GameObject go = (GameObject)Instantiate(prefab);

            go.SetActive(true);

            Add(name, go);

            // A null parent places the effect under this manager; bWorldPos decides whether vPos
            // is a world position or relative to the parent.
            if (parent == null)
                go.transform.SetParent(gameObject.transform, false);
            else
                go.transform.SetParent(parent, false);

            if (bWorldPos)
                go.transform.position = vPos;
            else
                go.transform.localPosition = vPos;

            AudioSource os = go.GetComponent<AudioSource>();

            os.Play();

            os.volume = ((float)gamemager.nSoundVolume) * 0.01f;

            go.name = prefab.name;

            TimerManager.StartAllTimer();
            TimerManager.Add(1.0f, (object p) =>
            {
                dbmager.RemoveBundle((string)p);
            }, name);

        }

        /// <summary>
        /// 播放音效
        /// </summary>
        public void Playsound(string name ,Vector3 vPos,bool bWorldPos = true,Transform parent = null)
        {
            if (!gamemager.bSoundON)
                return;

            AudioSource os = null;
            // A cached effect replays on its existing AudioSource, so it restarts instead of
            // layering a second copy; the new vPos and parent are not applied.
            GameObject go = Get(name);

            if (go == null)
            {
                dbmager.SetDBCtr(DBCtrlType.Type_Get, name, null, null, (AssetBundle ab) =>
                {
                    if (ab == null)
                    {
                        Util.Log("Sound " + name + " No Exit", true, false, "<color=#ffffff>");

                        return;
                    }

                    LoadSound(ab, name,parent,bWorldPos,vPos);
                }, true);
            }else
            {

                os = go.GetComponent<AudioSource>();


                os.Play();

                os.volume = ((float)gamemager.nSoundVolume) * 0.01f;

                TimerManager.StartAllTimer();
                TimerManager.Add(1.0f, (object p) =>
                {
                    dbmager.RemoveBundle((string)p);
                }, name);
            }
                     
        }

        public float GetSoundTime(string strKey)
        {
            // Gives the playback position in seconds, or 0 when the effect is not cached or its
            // object has been destroyed.
            GameObject go = Get(strKey);

            if (go == null)
                return 0.0f;

            return go.GetComponent<AudioSource>().time;

        }


        // 添加声音
        void Add(string key,GameObject value)
        {
            // 判定是否已存在
            if ((sounds[key] as GameObject) != null || value == null)
            {
                return;
            }

            // The check above casts to GameObject, so Unity's comparison treats a destroyed object
            // as absent and lets it be replaced; a live entry keeps the key.
            sounds[key] = value;

        }

        // 添加背景声音
        void AddBackMusic(string key,GameObject  value)
        {
            // The older object under the same key is destroyed first, so each key keeps one music
            // object.
            if (BackMusicList.ContainsKey(key))
            {
                if (BackMusicList[key] != null)
                {
                    Destroy((GameObject)BackMusicList[key]);
                }

                BackMusicList[key] = value;
            }
            else
            {
                BackMusicList.Add(key, value);
            }
        }

        GameObject GetMusic(string key)
        {
            if (BackMusicList.ContainsKey(key))
            {

                if (BackMusicList[key] == null)
                {
                    BackMusicList.Remove(key);

                    return null;
                }

                return BackMusicList[key] as GameObject;
            }
            return null;
        }

        GameObject Get(string key)
        {
            if (sounds.ContainsKey(key))
            {

                if (sounds[key] == null)
                {
                    sounds.Remove(key);
                    
                    return null;
                }
                
                return sounds[key] as GameObject;
            }
            return null;
        }


        public void SetSoundValum(string str, float fValue)
        {
            GameObject Gobj = Get(str);

            if (Gobj == null)
                return;

            AudioSource audio = Gobj.GetComponent<AudioSource>();

            audio.volume = fValue;
        }

        /// <summary>
        /// 开关音乐
        /// </summary>
        public void EnableMusic(bool bAct)
        {
            // An unchanged flag returns early, so repeated calls don't restart the track.
            if (gamemager.bMusicON == bAct)
                return;

            gamemager.bMusicON = bAct;

            if (CurBackMusic != null)
            {
                if (gamemager.bMusicON)
                {
                    CurBackMusic.Play();
                    SetBackMusicVolue((float)gamemager.nMusicVolume * 0.01f, 0.0f, false);
                }
                else
                {
                    CurBackMusic.Stop();
                }
            }
            else
            {
                if (gamemager.bMusicON)
                {
                    // With no track yet, Util.CallMethod invokes audio's playcitybackmusic with
                    // the track from citymager in the city state, otherwise playworldbackmusic
                    // with mapManager's track.
                    if (gamemager.GetGameState() == (int)GameState.GS_CITY)
                    {
                        Util.CallMethod("audio", "playcitybackmusic", citymager.GetBackMusic());
                    }
                    else
                    {
                        Util.CallMethod("audio", "playworldbackmusic", mapManager.GetBackMusic());
                    }
                }
                
            }
        }
        /// <summary>
        /// 开关音效
        /// </summary>
        public void EnableSound(bool bAct)
        {


            if (gamemager.bSoundON == bAct)
                return;

            gamemager.bSoundON = bAct;

            // Turning effects off destroys all cached effect objects; turning them on loads
            // nothing until the next Playsound.
            if (!bAct)
                ClearSound();
        }

        public void EnableEffect(bool bAct)
        {
            gamemager.bEffectON = bAct;
        }

        public void StopSound(string str)
        {
            GameObject Gobj = Get(str);

            if (Gobj == null)
                return;

            AudioSource audio = Gobj.GetComponent<AudioSource>();

            audio.Stop();

        }

        /// <summary>
        /// 关闭当前背景音乐
        /// </summary>
        public void StopCurMusic()
        {
            if (CurBackMusic != null)
                CurBackMusic.Stop();
        }


        /// <summary>
        /// 设置 背景音乐的大小
        /// </summary>
        public void SetMusicVolume(float fValue)
        {
            // fValue is 0–1, so 0.5 stores 50. A value that truncates to 0 (below 0.01) turns
            // music off. The exact fValue is then applied without a tween.
            gamemager.nMusicVolume = (int)(fValue * 100.0f);
            EnableMusic((gamemager.nMusicVolume > 0));
            SetBackMusicVolue(fValue, 0, false);
        }

        /// <summary>
        /// 设置 音效的大小
        /// </summary>
        public void SetSoundVolume(float fValue)
        {
            // Same conversion for effects: 0.004 truncates to 0, which switches effects off and
            // clears them.
            gamemager.nSoundVolume = (int)(fValue * 100.0f);
            EnableSound((gamemager.nSoundVolume>0));
        }


        // 清除所有声音
        public void ClearAll()
        {
            // The tables are cleared only after both loops, since a Hashtable can't be modified
            // while it is being enumerated.
            foreach (DictionaryEntry go in sounds)
            {                
                Destroy((GameObject )go.Value);

            }
            foreach (DictionaryEntry de in BackMusicList)
            {
                GameObject go = (GameObject)de.Value;

                Destroy(go);

            }
            sounds.Clear();
            BackMusicList.Clear();
        }

        public void ClearSound()
        {
            foreach (DictionaryEntry go in sounds)
            {
                Destroy((UnityEngine.GameObject)go.Value);
            }

            sounds.Clear();
        }

        public void ClearMusic(string strKey)
        {
            if (BackMusicList.ContainsKey(strKey))
            {
                if (BackMusicList[strKey] != null)
                {
                    Destroy((GameObject)BackMusicList[strKey]);
                }

                BackMusicList.Remove(strKey);
            }

        }

        public void ClearSound(string strKey)
        {
            // The Hashtable indexer gives null for a missing key, so an unknown key does nothing.
            if (sounds[strKey] != null)
            {
                Destroy((GameObject)sounds[strKey]);
                sounds.Remove(strKey);
                Resources.UnloadUnusedAssets();
            }

        }

        void OnDestroy()
        {
            CancelInvoke("UpdateSoundVolume");
            ClearAll();

            Resources.UnloadUnusedAssets();

            Util.Log("~Musicmager Destroy", true, false, "<color=#ffffff>");

        }

    }
}
