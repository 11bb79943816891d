/*
 * Caches and assigns images for Unity UI Image components and material textures, taking sprites
 * and textures out of asset bundles requested through dbmager.SetDBCtr and pictures fetched over
 * HTTP. Bundle sprites live in ImageList, keyed by sprite name and then by bundle key, and each
 * entry records the Images using that sprite so ClearUIPic and RemoveUIpic can blank them;
 * DependImageList holds sprites looked up by name only, and TexList tracks which materials use
 * each texture. Web pictures pass through a chain: the in-memory caches, a bundle, bytes stored
 * under the picture name, and finally a queue. The DownLoadWebPic coroutine, started in Awake,
 * drains that queue one download at a time. Background downloads need AddPicToDown calls before
 * LoadDownLoadHistory, whose callback queues every registered name that is not yet in the saved
 * history.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using System.Text;
using UnityEngine.UI;


namespace LuaFramework
{
    /// <summary>
    /// Each loader tries the caches first and, on a hit, runs its callback before returning;
    /// otherwise it hands a lambda to dbmager.SetDBCtr and reports from there, whenever dbmager
    /// invokes it.
    /// </summary>
    public class ImageManger : Base
    {
        /// <summary>
        /// One cached texture plus the materials whose mainTexture this class set to it; RemoveTex
        /// and ClearTex null those materials' mainTexture before the entry is dropped.
        /// </summary>
        public class TextureData
        {
            public string strName;
            public Texture2D tex;
            public List<Material> RefList = new List<Material>();
        }

        /// <summary>
        /// One sprite name across bundles: Piclist maps the bundle key it was loaded under to the
        /// sprite from that bundle, so the same name in two bundles yields two entries, and RefList
        /// holds the Images IsSetImage assigned it to.
        /// </summary>
        public class SpriteData
        {
            public string strName;
            public Dictionary<string, Sprite> Piclist = new Dictionary<string, Sprite>();
            public List<Image> RefList = new List<Image>();
        }

        /// <summary>
        /// A queued web picture request; Pic and call may be null, as for background downloads
        /// queued by AddToDownLoadList, in which case the result only lands in WebImageList and the
        /// stored bytes.
        /// </summary>
        public class WebPicData
        {
            public string strPic;
            public string strfolder;
            public Image Pic;
            public Action<bool> call;
        }


        /// <summary>
        /// Texture name to its cache entry; filled by both LoadTexture overloads and emptied by
        /// RemoveTex with bCheckRef, ClearTex and RemoveAllPic.
        /// </summary>
        private Dictionary<string, TextureData> TexList = new Dictionary<string, TextureData>();
        /// <summary>
        /// Sprite name to its per-bundle sprites; GetPic looks up the name first and the bundle key
        /// second.
        /// </summary>
        private Dictionary<string, SpriteData> ImageList = new Dictionary<string, SpriteData>();
        /// <summary>
        /// Sprites found by name alone and assigned without reference tracking, so the clearing
        /// methods never blank Images that show them.
        /// </summary>
        private Dictionary<string, Sprite> DependImageList = new Dictionary<string, Sprite>();
        /// <summary>
        /// Sprites built from downloaded or stored PNG bytes, keyed by picture name only;
        /// RemoveAllPic and ClearAllUiPic leave this cache intact.
        /// </summary>
        private Dictionary<string, Sprite> WebImageList = new Dictionary<string, Sprite>();
        /// <summary>
        /// Pending web requests drained by DownLoadWebPic; entries are not deduplicated, but a
        /// repeat is served from WebImageList once the first download has finished.
        /// </summary>
        private Queue<WebPicData> WebDownLoadList = new Queue<WebPicData>();
        /// <summary>
        /// Base addresses tried in insertion order for every download; with none registered, every
        /// download fails at once.
        /// </summary>
        private List<string> strWebPicUrl = new List<string>();

        /// <summary>
        /// Scratch width and height that GetImageSize writes through out parameters before a
        /// Texture2D is created.
        /// </summary>
        private int nW;
        private int nH;
        /// <summary>
        /// Folder to the picture names queued for background download once the history has loaded.
        /// </summary>
        private Dictionary<string, List<string>> DownLoadOnBack=new Dictionary<string, List<string>>();

        /// <summary>
        /// Keeps the DownLoadWebPic loop running; OnDestroy clears it.
        /// </summary>
        private bool bDownLoadPic;

        /// <summary>
        /// Names already downloaded and saved. The check uses the name only, so the same name under
        /// two folders counts as downloaded for both.
        /// </summary>
        private List<string> DownLoadHistory = new List<string>();
        /// <summary>
        /// Comma-terminated list of every history name, written whole under the downloadhistory key
        /// on each save; for example, when it holds a,b, and c is added, a,b,c, is stored.
        /// </summary>
        private StringBuilder HistoryBuilder = new StringBuilder();

        private List<string> DelList = new List<string>();
        /// <summary>
        /// The coroutine is started by name because a string-based StopCoroutine, as used in
        /// OnDestroy, only stops coroutines started by that same name.
        /// </summary>
        void Awake()
        {
            bDownLoadPic = true;
            StartCoroutine("DownLoadWebPic");
        }


        /// <summary>
        /// Asks the global getwebimagesize method for a folder's pixel size, falling back to 64 by
        /// 64 when it returns null or fewer than two values. The result only sizes the Texture2D
        /// before LoadImage, which replaces that size with the decoded image's own.
        /// </summary>
        public void GetImageSize(string strName,out int nW,out int nH)
        {
            nW = 64;
            nH = 64;

            // Any folder whose name contains research, such as research_2, is looked up as
            // research, so all of them share one size.
            if (strName.IndexOf("research") != -1)
            {
                strName = "research";
            }
            object[] param  = Util.CallGlobalMethod("getwebimagesize", new object[] { strName});

            if (param == null || param.Length < 2)
            {
                nW = 64;
                nH = 64;
            }
            else
            {
                // Convert.ToInt32 rounds a fractional value to the nearest integer; for example,
                // 127.6 gives 128.
                nW = Convert.ToInt32(param[0]);
                nH = Convert.ToInt32(param[1]);
            }
        }

        /// <summary>
        /// Registers a picture for background download. A name already listed under the same folder
        /// is ignored, but the same name under another folder is kept in both lists. Nothing is
        /// queued here: only AddToDownLoadList, run from the LoadDownLoadHistory callback, turns
        /// these entries into downloads.
        /// </summary>
        public void AddPicToDown(string strFolder, string strname)
        {
            Util.Logred("add pic " + strFolder + " " + strname);
            if (DownLoadOnBack.ContainsKey(strFolder))
            {
                if (!DownLoadOnBack[strFolder].Contains(strname))
                {
                    DownLoadOnBack[strFolder].Add(strname);
                }
            }
            else
            {
                List<string> strlist = new List<string> ();
                strlist.Add(strname);
                DownLoadOnBack.Add(strFolder, strlist);
            }
        }


        public void LoadDownLoadHistory()
        {
            // Reads the saved history, then queues background downloads; the queueing runs even
            // when the read fails, in which case every registered name is queued.
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "downloadhistory", null, (DBCtrData data) =>
            {
                if (data.bSucces)
                {
                    string strHistory = Encoding.UTF8.GetString(data.ByteData);
                    // The stored string ends with a comma, so the last split token is empty and is
                    // skipped below.
                    string[] words = strHistory.Split(new char[] { ',' });
                    for (int i = 0; i < words.Length; i++)
                    {
                        if (words[i] == string.Empty)
                            continue;
                        // Loading passes no save flag, so rebuilding the list and HistoryBuilder
                        // writes nothing back to storage.
                        AddToHistoryList(words[i]);
                    }
                }
                Util.Logred("WebPic 下载历史 加载完毕");
                AddToDownLoadList();
            }, null, false);
        }

        /// <summary>
        /// Adds a name only once and appends it to HistoryBuilder; with bSaveToDB, the whole
        /// accumulated list replaces the stored downloadhistory record.
        /// </summary>
        private void AddToHistoryList(string strname, bool bSaveToDB = false)
        {
            if (!DownLoadHistory.Contains(strname))
            {
                DownLoadHistory.Add(strname);
                HistoryBuilder.Append(strname + ",");
                if (bSaveToDB)
                {
                    dbmager.SetDBCtr(DBCtrlType.Type_Updata, "downloadhistory", Encoding.UTF8.GetBytes(HistoryBuilder.ToString()), null, null, false);
                }
            }
        }

        /// <summary>
        /// Enqueues every registered folder and name pair not in the history, with no Image and no
        /// callback, so each download only fills WebImageList and the stored bytes. A second call
        /// would enqueue the same pairs again, and the coroutine would then serve those repeats
        /// from the cache.
        /// </summary>
        private void AddToDownLoadList()
        {
            foreach (KeyValuePair<string, List<string>> kp in DownLoadOnBack)
            {
                List<string> strlist = kp.Value;
                for (int i = 0; i < strlist.Count; i++)
                {
                    if (DownLoadHistory.Contains(strlist[i]))
                    {
                        continue;
                    }
                    WebPicData data = new WebPicData();
                    data.strPic = strlist[i];
                    data.Pic = null;
                    data.strfolder = kp.Key;
                    data.call = null;
                    WebDownLoadList.Enqueue(data);
                    Util.Logred("Need Down load "+strlist[i]);
                }
            }
        }


        /// <summary>
        /// Adds a base address once; DownLoadPNGImage tries the addresses in the order they were
        /// added.
        /// </summary>
        public void SetWebUrl(string strUrl)
        {
            if (!strWebPicUrl.Contains(strUrl))
            {
                strWebPicUrl.Add(strUrl);
            }
        }

        /// <summary>
        /// Reports whether the picture is in the web cache and assigns it only when an Image is
        /// given; a null pic still returns true when the picture is cached.
        /// </summary>
        bool SetWebPic(string strName, Image pic)
        {
            if (WebImageList.ContainsKey(strName))
            {
                if (pic != null)
                {
                    pic.sprite = WebImageList[strName];
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A later sprite for the same name replaces the earlier one.
        /// </summary>
        private void AddToWebPicList(string strname,Sprite pic)
        {
            if (WebImageList.ContainsKey(strname))
            {
                WebImageList[strname] = pic;
            }
            else
            {
                WebImageList.Add(strname, pic);
            }
        }


        /// <summary>
        /// Runs for the life of the component. Each pass empties the queue, serving cached pictures
        /// through SetWebPic and otherwise waiting on DownLoadPNGImage as a nested coroutine, so
        /// downloads happen strictly one after another. Once the queue is empty it sleeps for a
        /// second, so a newly queued request can wait up to about that long before it starts.
        /// </summary>
        IEnumerator DownLoadWebPic()
        {
            while(bDownLoadPic)
            {
                while(WebDownLoadList.Count>0)
                {
                    WebPicData data =  WebDownLoadList.Dequeue();
                    if (data != null)
                    {
                        // A picture fetched for an earlier entry, including an earlier duplicate
                        // of this one, is taken from the cache without downloading it again.
                        if (SetWebPic(data.strPic, data.Pic))
                        {
                            if (data.call != null)
                            {
                                data.call(true);
                            }
                        }
                        else
                        {
                            // Yielding the nested IEnumerator makes this loop wait until that
                            // download ends, whether it succeeds or fails, before taking the next
                            // entry.
                            yield return DownLoadPNGImage(data.strPic, data.Pic, data.strfolder, data.call);
                        }
                    }
                }
                yield return new WaitForSeconds(1.0f);
            }
            yield return 0;
        }


        /// <summary>
        /// Tries each base address in turn and stops at the first one that yields a decodable
        /// picture. The address is the base, the platform string and the folder joined directly,
        /// then a slash, the name and .png. On success the sprite is cached and assigned, its bytes
        /// are stored under the picture name and the name is saved to history; once every address
        /// has failed, call receives false.
        /// </summary>
        IEnumerator DownLoadPNGImage(string strname,Image pic,string strfloder,Action<bool> call)
        {
            for (var i = 0; i < strWebPicUrl.Count; i++)
            {
                WWW www = new WWW(strWebPicUrl[i] + UpdateMager.GetCurPlatform() +  strfloder + "/" + strname + ".png");
                Util.Log(strWebPicUrl[i] + UpdateMager.GetCurPlatform() + strfloder + "/" + strname + " download", true, false, "<color=#ff0000>");
                yield return www;
                // A failed request is only logged, and the loop moves on to the next base address.
                if (www.error != null)
                {
                    Util.Log(strWebPicUrl[i] + UpdateMager.GetCurPlatform() + strfloder + " / " + strname + " downloadfail", true, false, "<color=#ff0000>");
                }
                else if (www.isDone)
                {
                    try
                    {
                        Texture2D tex = www.texture;
                        tex.filterMode = FilterMode.Bilinear;
                        tex.wrapMode = TextureWrapMode.Clamp;
                        // The downloaded texture is re-encoded to PNG so that the bytes stored
                        // below can be decoded again later by LoadWebPicByLocal.
                        byte[] bytes = tex.EncodeToPNG();
                        GetImageSize(strfloder, out nW, out nH);
                        Texture2D tex1 = new Texture2D(nW, nH);
                        // Decoding those bytes into a fresh texture acts as the check: only when
                        // it succeeds is the sprite built, and it is built from the downloaded
                        // tex, with its pivot at the bottom-left corner.
                        if(tex1.LoadImage(bytes))
                        {
                            Util.Log("Load webpic by Http", true, false, "<color=#ff0000>");
                            Sprite tempSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height)
                                                        , new Vector2(0.0f, 0.0f));
                            AddToWebPicList(strname,tempSp );
                            if (pic!=null)
                            {
                                pic.sprite = tempSp;
                            }
                            // The bytes are stored under the picture name alone, the same key
                            // LoadWebPicByLocal reads back.
                            dbmager.SetDBCtr(DBCtrlType.Type_Updata, strname, bytes, null, null, false);
                            AddToHistoryList(strname, true);
                            if (call!=null)
                            {
                                call(true);
                            }
                            www.Dispose();
                            // yield break ends the whole routine here, so later base addresses are
                            // not tried.
                            yield break;
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while decoding or storing is logged and treated like a
                        // failed address.
                        Util.Log(e.ToString(), true, false, "<color=#ffffff>");
                    }
                }
                www.Dispose();
            }
            
            Util.Log(strname + ".png downloadfail", true, false, "<color=#ff0000>");
            if (call!=null)
            {
                call(false);
            }
            yield return 0;
        }

        /// <summary>
        /// Shows a web picture through four stages in order: a bundle sprite under the lowercased
        /// folder as bundle key, then the web cache, then the folder's bundle via LoadImage3, and
        /// finally LoadWebPicByLocal, which reads stored bytes or queues a download. A missing or
        /// empty name or folder reports success without showing anything.
        /// </summary>
        public void LoadWebImgae(string strname,Image pic,string strfloder,Action<bool> call=null)
        {
            if (strname == null   || strfloder == null || strname ==string.Empty || strfloder == string.Empty)
            {
                if (call != null )
                {
                    call(true);
                }
                return;
            }
            // The lowercased folder is used by every later stage, both as the bundle key and in
            // the download address.
            strfloder = strfloder.ToLower();
            if (IsSetImage(strfloder, strname, pic))
            {
                if (call != null )
                {
                    call(true);
                }
                return;
            }
            else
            {
                if (SetWebPic(strname, pic))
                {
                    if(call != null )
                    {
                        call(true);
                    }
                    return;
                }
                else
                {
                    // LoadImage3 reports false for a null Image, so with no Image and no cached
                    // copy the request falls through to the stored bytes. If the Image is
                    // destroyed before the bundle callback arrives, LoadImage3 never calls back
                    // and the chain stops there.
                    LoadImage3(strfloder, strname, pic, (bool bact) => {
                        if (bact)
                        {
                            if (call != null )
                            {
                                call(true);
                            }
                            Util.Logred("本地加载" + strname+"成功");
                        }
                        else
                        {
                            LoadWebPicByLocal(strfloder, strname, pic, call);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Reads the picture's stored bytes by name. Bytes that decode become a sprite that is
        /// assigned, reported and cached, while a failed read or undecodable bytes queue a download
        /// that carries the same Image and callback.
        /// </summary>
        void LoadWebPicByLocal(string strfloder,string strname,Image pic, Action<bool> call = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strname, null, (DBCtrData data) =>
            {
                if (data.bSucces)
                {
                    GetImageSize(strfloder, out nW, out nH);
                    Texture2D tex = new Texture2D(nW, nH);
                    if (tex.LoadImage(data.ByteData))
                    {
                        Sprite tempSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height)
                                                    , new Vector2(0.0f, 0.0f));
                        if (pic != null)
                        {
                            pic.sprite = tempSp;
                        }

                        // The callback runs before the sprite enters WebImageList, so a web cache
                        // lookup made inside it will not find this picture yet.
                        if (call != null)
                        {
                            call(true);
                        }
                        AddToWebPicList(strname, tempSp);
                        Util.Log("Load webpic " + strname + "by db", true, false, "<color=#ff0000>");
                        return;
                    }
                    // The bytes were read but did not decode, so the picture is fetched again.
                    WebPicData data2 = new WebPicData();
                    data2.strPic = strname;
                    data2.Pic = pic;
                    data2.strfolder = strfloder;
                    data2.call = call;
                    WebDownLoadList.Enqueue(data2);
                }
                else
                {
                    // The web cache is checked again because a queued download may have finished
                    // while the read was pending.
                    if (SetWebPic(strname, pic))
                    {
                        if (call != null)
                        {
                            call(true);
                        }
                        return;
                    }
                    else
                    {
                        Util.Log(strname + " is no exit ,go to down load", true, false, "<color=#ff0000>");
                        WebPicData data1 = new WebPicData();
                        data1.strPic = strname;
                        data1.Pic = pic;
                        data1.strfolder = strfloder;
                        data1.call = call;
                        WebDownLoadList.Enqueue(data1);
                    }
                }
            }, null, false);
        }

        /// <summary>
        /// Detaches one material from a cached texture, clearing its mainTexture only if it was
        /// registered. With bCheckRef, an entry left with no materials is dropped, its bundle is
        /// released through dbmager.RemoveBundle under the texture name, and unused assets are
        /// unloaded. Without bCheckRef, the texture stays cached even at zero references.
        /// </summary>
        public void RemoveTex(string strName, Material mater, bool bCheckRef = false)
        {
            if (TexList.ContainsKey(strName))
            {
                List<Material> RefList = TexList[strName].RefList;
                if (TexList[strName].RefList.Contains(mater))
                {
                    mater.mainTexture = null;
                    TexList[strName].RefList.Remove(mater);
                }

                if (bCheckRef)
                {
                    if (TexList[strName].RefList.Count == 0)
                    {
                        TexList[strName].tex = null;
                        TexList.Remove(strName);
                        dbmager.RemoveBundle(strName);
                        Resources.UnloadUnusedAssets();
                    }
                }
            }
        }

        /// <summary>
        /// Forcibly drops a texture: every registered material loses its mainTexture regardless of
        /// the count, and the bundle is released, but unlike RemoveTex no asset unloading follows.
        /// </summary>
        public void ClearTex(string strName)
        {
            if (TexList.ContainsKey(strName))
            {
                List<Material> RefList = TexList[strName].RefList;
                for (int i = 0; i < RefList.Count; i++)
                {
                    RefList[i].mainTexture = null;

                }
                RefList.Clear();
                TexList[strName].tex = null;
                TexList.Remove(strName);
                dbmager.RemoveBundle(strName);
            }
        }

        /// <summary>
        /// Blanks every tracked material, releases each texture's bundle, and empties the texture,
        /// bundle sprite and depend caches before unloading assets and forcing a collection. Images
        /// showing bundle sprites are not blanked here, and WebImageList is kept.
        /// </summary>
        void RemoveAllPic()
        {
            foreach(var kp in TexList)
            {
                List<Material> RefList = kp.Value.RefList;
                for (int i = 0; i < RefList.Count; i++)
                {
                    RefList[i].mainTexture = null;

                }
                RefList.Clear();
                kp.Value.tex = null;
                dbmager.RemoveBundle(kp.Key);
            }
            ImageList.Clear();
            TexList.Clear();
            DependImageList.Clear();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }




        /// <summary>
        /// Stops tracking one Image for a sprite name and clears its sprite; an Image not in that
        /// sprite's list, such as one showing a depend sprite, is left unchanged.
        /// </summary>
        public void RemoveUIpic(string strName, Image image)
        {
            if (ImageList.ContainsKey(strName))
            {
                List<Image> RefList = ImageList[strName].RefList;
                if (RefList.Contains(image))
                {
                    image.sprite = null;
                    RefList.Remove(image);
                }
            }
        }

        /// <summary>
        /// Binds a cached texture to a material and records the reference, first detaching the
        /// material from the texture it currently shows, found by that texture's name. Returns true
        /// whenever the name is cached, even for a null material. Rebinding the same texture
        /// removes and then re-adds the material, leaving the list unchanged.
        /// </summary>
        bool isSetTexture(string name, Material mater)
        {
            if (TexList.ContainsKey(name))
            {
                if (mater != null)
                {
                    if (mater.mainTexture != null)
                    {
                        // RemoveTex runs without bCheckRef here, so the previous texture stays
                        // cached even if this was its last material.
                        RemoveTex(mater.mainTexture.name, mater);
                    }
                    Texture2D tex = TexList[name].tex;
                    tex.wrapMode = TextureWrapMode.Clamp;
                    tex.filterMode = FilterMode.Bilinear;
                    mater.mainTexture = tex;
                    RecordRefByTex(TexList[name], mater);
                }
                return true;
            }
            return false;
        }

        void RecordRefByTex(TextureData tex, Material mater)
        {
            if (!tex.RefList.Contains(mater))
            {
                tex.RefList.Add(mater);
            }
        }

        /// <summary>
        /// Copies every sprite in the bundle into DependImageList by sprite name; a name already
        /// present is replaced, so the bundle loaded last wins.
        /// </summary>
        public void SetABToDependImage(AssetBundle ab)
        {
            Sprite[] pics = ab.LoadAllAssets<Sprite>();

            for (int i = 0; i < pics.Length; i++)
            {
                if (!DependImageList.ContainsKey(pics[i].name))
                {
                    DependImageList.Add(pics[i].name, pics[i]);
                }
                else
                {
                    DependImageList[pics[i].name] = pics[i];
                }
            }
        }


        /// <summary>
        /// Requests a bundle and stores its sprites as depend sprites; call runs whether or not the
        /// bundle loaded, so it signals completion only, not success.
        /// </summary>
        public void LoadDependImage(string strAB, Action call = null)
        {
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, (AssetBundle ab) =>
            {
                if (ab == null)
                {
                    Util.Log(strAB + "Load Fail!!", true, false, "<color=#ffffff>");
                }
                else
                {
                    SetABToDependImage(ab);
                }

                if (call != null)
                {
                    call();
                }
            },true);
        }

        /// <summary>
        /// Preloads a bundle's sprites under the bundle key Ab without assigning any Image. It
        /// returns at once when any bundle has already supplied a sprite named strpic. Unlike the
        /// other loaders, it overwrites an existing sprite stored for the same name and bundle key.
        /// </summary>
        public void LoadImageAb(string Ab, string strpic, Action call = null)
        {
            if (ImageList.ContainsKey(strpic))
            {
                if (call != null)
                {
                    call();
                }
                return;
            }
            dbmager.SetDBCtr(DBCtrlType.Type_Get, Ab, null, null, (AssetBundle ab) =>
            {
                if (ab == null)
                {
                    // A failed load is logged only when strpic is still unregistered.
                    if (ImageList.ContainsKey(strpic))
                    {
 
                    }
                    else
                    {
                        Util.Log(Ab + "Load Fail!!", true, false, "<color=#ffffff>");
                    }
                    // call runs on failure too, with nothing to tell it apart from success.
                    if (call != null)
                    {
                        call();
                    }

                }
                else
                {
                    Sprite[] pics = ab.LoadAllAssets<Sprite>();
                    for (int i = 0; i < pics.Length; i++)
                    {
                        if (!ImageList.ContainsKey(pics[i].name))
                        {
                            SpriteData data = new SpriteData();
                            data.strName = pics[i].name;
                            data.Piclist.Add(Ab, pics[i]);
                            ImageList.Add(pics[i].name, data);
                        }
                        else
                        {
                            SpriteData data = ImageList[pics[i].name];
                            if (!data.Piclist.ContainsKey(Ab))
                            {
                                data.Piclist.Add(Ab, pics[i]);
                            }
                            else
                            {
                                data.Piclist[Ab] = pics[i];
                            }
                        }
                    }
                    if (call != null)
                    {
                        call();
                    }
                }
            },true);
        }




 


        /// <summary>
        /// Blanks and disables every tracked Image that still shows this sprite, compared by sprite
        /// name because an Image in the list may by now show a different sprite and is then
        /// skipped. The list is emptied afterwards, while the sprites stay cached.
        /// </summary>
        public void ClearUIPic(string strPic)
        {
            if (ImageList.ContainsKey(strPic))
            {
                List<Image> RefList = ImageList[strPic].RefList;
                for (int i = 0; i < RefList.Count; i++)
                {
                    // The null check also skips Images destroyed since they were recorded, because
                    // Unity's equality treats destroyed objects as null.
                    if (RefList[i] != null && RefList[i].sprite != null && RefList[i].sprite.name == strPic)
                    {
                        RefList[i].sprite = null;
                        RefList[i].enabled = false;
                    }

                  
                }
                RefList.Clear();
            }
        }


        /// <summary>
        /// Blanks the tracked Images for every sprite name, drops all bundle sprites and unloads
        /// unused assets; DependImageList and WebImageList are untouched.
        /// </summary>
        public void ClearAllUiPic()
        {
            foreach (var kp in ImageList)
            {
                ClearUIPic(kp.Key);
                kp.Value.Piclist.Clear();
               
            }
            ImageList.Clear();

            Resources.UnloadUnusedAssets();
        }


        /// <summary>
        /// A two-level lookup, by sprite name first and then by the bundle key it was loaded under;
        /// for example, a sprite named icon loaded from bundle ui is found only as GetPic with ui
        /// and icon. Returns null when either level is missing.
        /// </summary>
        Sprite GetPic(string strAB, string strPic)
        {
            if (ImageList.ContainsKey(strPic))
            {
                SpriteData data = ImageList[strPic];
                if (data.Piclist.ContainsKey(strAB))
                {
                    return data.Piclist[strAB];
                }
            }
            return null;
        }

        /// <summary>
        /// Assigns a cached sprite to an Image and returns whether it could. A bundle sprite moves
        /// the Image from its previous sprite's reference list to this one; otherwise a depend
        /// sprite found by name alone is assigned without tracking. A null Image always returns
        /// false, so callers such as LoadImage go on to request the bundle.
        /// </summary>
        bool IsSetImage(string strAB, string strPic, Image image)
        {

            if (image != null)
            {
                
                Sprite pic = GetPic(strAB, strPic);
                if (pic != null)
                { 
                    if(image.sprite != null)
                    {
                        // RemoveUIpic also clears the Image's sprite. If the previous sprite has
                        // the same name, the Image is removed and then re-added below, leaving the
                        // list as it was.
                        RemoveUIpic(image.sprite.name,image); 
                    }
                   
                    image.sprite = null;
                    image.sprite = pic;


                    SpriteData data = ImageList[strPic];
                    if (!data.RefList.Contains(image))
                    {
                        data.RefList.Add(image);
                    }
                    return true;
                }
                    

                // Depend sprites are matched on strPic only, so strAB plays no part in this
                // branch.
                if (DependImageList.ContainsKey(strPic))
                {
                    image.sprite = null;
                    image.sprite = DependImageList[strPic];
                    return true;
                }

            }

            return false;
        }


        //frompicmanagerbylua
        public void LoadImage1FromLua(string strpic, string strPath, Action<bool> call = null)
        {
            // Finds the Image at strPath under gamemager.GUIRoot and shows the sprite named strpic
            // from the bundle of the same name, so strpic serves as both bundle key and sprite
            // name. An empty strpic returns without invoking call.
            if (strpic == null || strpic == string.Empty)
            {
                return;
            }
            // Everything up to and including the eight-character GUIRoot/ segment is stripped, so
            // Canvas/GUIRoot/Panel/Icon becomes Panel/Icon.
            int iindex = strPath.IndexOf("GUIRoot/");
            if (iindex >= 0)
            {
                strPath = strPath.Substring(iindex + 8);
            }
            Image image = Util.Get<Image>(gamemager.GUIRoot, strPath);
            if (image == null)
            {
                if (call != null)
                {
                    call(false);
                }
                return;
            }
            // The Image is hidden while loading so a stale sprite does not show; only a successful
            // assignment enables it again.
            image.enabled = false;
            if (IsSetImage(strpic, strpic, image))
            {
                image.enabled = true;
                if (call != null)
                {
                    call(true);
                }
                return;
            }


            dbmager.SetDBCtr(DBCtrlType.Type_Get, strpic, null, null, (AssetBundle ab) =>
            {
                // A destroyed Image compares equal to null in Unity, so the callback gives up here
                // without invoking call.
                if (image == null)
                {
                    return;
                }
                if (ab == null)
                {
                    // When the bundle request fails, a sprite registered meanwhile by another load
                    // can still be shown.
                    if (IsSetImage(strpic, strpic, image))
                    {
                        image.enabled = true;
                        if (call != null)
                        {
                            call(true);
                        }
                    }
                    else
                    {
                        image.enabled = false;
                        Util.Log(strpic + "Load Fail!!!!!!!!", true, false, "<color=#ffffff>");
                        if (call != null)
                        {
                            call(false);
                        }
                    }
                }
                else
                {
                    Sprite[] pics = ab.LoadAllAssets<Sprite>();
                    for (int i = 0; i < pics.Length; i++)
                    {
                        if (!ImageList.ContainsKey(pics[i].name))
                        {
                            SpriteData data = new SpriteData();
                            data.strName = pics[i].name;
                            data.Piclist.Add(strpic, pics[i]);
                            ImageList.Add(pics[i].name, data);
                        }
                        else
                        {
                            SpriteData data = ImageList[pics[i].name];
                            // Unlike LoadImageAb, an existing sprite under this bundle key is kept
                            // rather than replaced.
                            if (!data.Piclist.ContainsKey(strpic))
                            {
                                data.Piclist.Add(strpic, pics[i]);
                            }
                        }
                    }
                    if (IsSetImage(strpic, strpic, image))
                    {
                        image.enabled = true;
                        if (call != null)
                        {
                            call(true);
                        }
                    }
                    else
                    {
                        image.enabled = false;
                        if (call != null)
                        {
                            call(false);
                        }
                    }
                }
            },true);
        }


        //frompicmanagerbylua
        public void LoadImageFromLua(string strAb,string strpic,string strPath, Vector2 vSize, Action<bool> call = null)
        {
            // Works like LoadImage1FromLua but with a separate bundle key and sprite name, and
            // empty arguments return without invoking call.
            if (strpic == null || strpic == string.Empty || strAb == null || strAb == string.Empty)
            {
                return;
            }
            int iindex = strPath.IndexOf("GUIRoot/");
            if (iindex >= 0)
            {
                strPath = strPath.Substring(iindex + 8);
            }
            Image image = Util.Get<Image>(gamemager.GUIRoot,strPath); 
            if (image == null)
            {
                if (call != null)
                {
                    call(false);
                }
                return;
            }
            
            // The size is applied before any loading, so the Image is resized even when the load
            // fails.
            image.GetComponent<RectTransform>().sizeDelta = vSize;
            image.enabled = false;
            if (IsSetImage(strAb, strpic, image))
            {
                image.enabled = true;
                if (call != null)
                {
                    call(true);
                }
                return;
            }


            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAb, null, null, (AssetBundle ab) =>
            {
                if (image == null)
                {
                    return;
                }
                if (ab == null)
                {
                    if (IsSetImage(strAb, strpic, image))
                    {
                        image.enabled = true;
                        if (call != null)
                        {
                            call(true);
                        }
                    }
                    else
                    {
                        image.enabled = false;
                        if (call != null)
                        {
                            call(false);
                        }
                    }
                }
                else
                {
                    Sprite[] pics = ab.LoadAllAssets<Sprite>();
                    for (int i = 0; i < pics.Length; i++)
                    {
                        if (!ImageList.ContainsKey(pics[i].name))
                        {
                            SpriteData data = new SpriteData();
                            data.strName = pics[i].name;
                            data.Piclist.Add(strAb, pics[i]);
                            ImageList.Add(pics[i].name, data);
                        }
                        else
                        {
                            SpriteData data = ImageList[pics[i].name];
                            if (!data.Piclist.ContainsKey(strAb))
                            {
                                data.Piclist.Add(strAb, pics[i]);
                            }
                        }
                    }
                    if (IsSetImage(strAb, strpic, image))
                    {
                        image.enabled = true;
                        if (call != null)
                        {
                            call(true);
                        }
                    }
                    else
                    {
                        image.enabled = false;
                        if (call != null)
                        {
                            call(false);
                        }
                    }
                }
            },true);
        }



        /// <param name="call">strAb   strpic image call  params</param>
        public void LoadImage2(string Ab, string strpic, Image image, Action<object[]> call = null, params object[] objectarray)
        {
            // Loads sprite strpic from bundle Ab into the given Image and hands objectarray back
            // to call. call receives no success flag and runs on both success and failure; it is
            // skipped only for empty arguments, a null Image, or an Image destroyed before the
            // bundle arrives.
            if (strpic == null || strpic == string.Empty || Ab == null || Ab == string.Empty)
            {
                return;
            }
            if (image == null)
            {
                return;
            }
            if (IsSetImage(Ab, strpic, image))
            {
                image.enabled = true;
                if (call != null)
                {
                    call(objectarray);
                }
                return;
            }

            dbmager.SetDBCtr(DBCtrlType.Type_Get, Ab, null, null, (AssetBundle ab) =>
            {
                if(image == null)         //phone进后台在加载图片。导致image为null
                {
                    return;
                }
                if (Ab == "build")
                {
                    Ab = "build";
                }
                if (ab == null)
                {
                    if (IsSetImage(Ab, strpic, image))
                    {
                        image.enabled = true;
                    }
                    else
                    {
                        image.enabled = false;
                   
                    }
                    if (call != null)
                    {
                        call(objectarray);
                    }
                }
                else
                {
                    Sprite[] pics = ab.LoadAllAssets<Sprite>();
                    for (int i = 0; i < pics.Length; i++)
                    {
                        if (!ImageList.ContainsKey(pics[i].name))
                        {
                            SpriteData data = new SpriteData();
                            data.strName = pics[i].name;
                            data.Piclist.Add(Ab, pics[i]);
                            ImageList.Add(pics[i].name, data);
                        }
                        else
                        {
                            SpriteData data = ImageList[pics[i].name];
                            if (!data.Piclist.ContainsKey(Ab))
                            {
                                data.Piclist.Add(Ab, pics[i]);
                            }
                        }
                    }
                    if (IsSetImage(Ab, strpic, image))
                    {
                        image.enabled = true;
                    }
                    else
                    {
                        image.enabled = false;
                    }
                    if (call != null)
                    {
                        call(objectarray);
                    }
                }
            }, true);
        }



        /// <param name="call">strAb   strpic image call  params</param>
        public void LoadImage3(string Ab, string strpic, Image image, Action<bool> call = null)
        {
            // Works like LoadImage2 but reports success as a bool. Every early exit for empty
            // arguments or a null Image reports false, which LoadWebImgae relies on to move on to
            // the stored bytes.
            if (strpic == null || strpic == string.Empty || Ab == null || Ab == string.Empty)
            {
                if (call != null)
                {
                    call(false);
                }
                return;
            }
            if (image == null)
            {
                if (call != null)
                {
                    call(false);
                }
                return;
            }
            if (IsSetImage(Ab, strpic, image))
            {
                image.enabled = true;
                if (call != null)
                {
                    call(true);
                }
                return;
            }

            dbmager.SetDBCtr(DBCtrlType.Type_Get, Ab, null, null, (AssetBundle ab) =>
            {
                if (image == null)         //phone进后台在加载图片。导致image为null
                {
                    // No result is reported in this case, so a caller waiting on call, such as
                    // LoadWebImgae's fallback chain, gets no answer.
                    return;
                }
                    if (ab == null)
                    {
                        if (IsSetImage(Ab, strpic, image))
                        {
                            image.enabled = true;
                            if (call != null)
                            {
                                call(true);
                            }
                        }
                        else
                        {
                            image.enabled = false;
                            if (call != null)
                            {
                                call(false);
                            }
                        }
                    }
                    else
                    {
                        Sprite[] pics = ab.LoadAllAssets<Sprite>();
                        for (int i = 0; i < pics.Length; i++)
                        {
                            if (!ImageList.ContainsKey(pics[i].name))
                            {
                                SpriteData data = new SpriteData();
                                data.strName = pics[i].name;
                                data.Piclist.Add(Ab, pics[i]);
                                ImageList.Add(pics[i].name, data);
                            }
                            else
                            {
                                SpriteData data = ImageList[pics[i].name];
                                if (!data.Piclist.ContainsKey(Ab))
                                {
                                    data.Piclist.Add(Ab, pics[i]);
                                }
                            }
                        }
                        if (IsSetImage(Ab, strpic, image))
                        {
                            image.enabled = true;
                            if (call != null)
                            {
                                call(true);
                            }
                        }
                        else
                        {
                            image.enabled = false;
                            if (call != null)
                            {
                                call(false);
                            }
                        }
                    }
               
            }, true);
        }


        /// <summary>
        /// Loads the sprite whose name and bundle key are both strpic into an Image; call signals
        /// completion only, and the Image is enabled or disabled to match the outcome. A null Image
        /// is allowed: it always misses the cache, so the bundle is requested, but the callback
        /// then returns before registering any sprites.
        /// </summary>
        public void LoadImage(string strpic, Image image, Action call = null, bool bDepend = false)
        {
            if (strpic == null || strpic == string.Empty)
            {
                return;
            }
            if (IsSetImage(strpic, strpic, image))
            {
                if (call != null)
                {
                    call();
                }
                if (image != null)
                {
                    image.enabled = true;
                }
                return;
            }

            dbmager.SetDBCtr(DBCtrlType.Type_Get, strpic, null, null, (AssetBundle ab) =>
            {
                if (image == null)         //phone进后台在加载图片。导致image为null
                {
                    if (call != null)
                    {
                        call();
                    }
                    return;
                }

                if (ab == null)
                {
                    if (IsSetImage(strpic, strpic, image))
                    {
                        if (image != null)
                        {
                            image.enabled = true;
                        }
                    }
                    else
                    {
                        if (image != null)
                        {
                            image.enabled = false;
                        }
                    }
                    if (call != null)
                    {
                        call();
                    }
                }
                else
                {
                    Sprite[] pics = ab.LoadAllAssets<Sprite>();
                    // With bDepend, the sprites go into DependImageList under the key strpic
                    // rather than their own names. Because that key is checked on each pass, only
                    // the first sprite, pics[0], is kept.
                    if (bDepend)
                    {
                        for (int i = 0; i < pics.Length; i++)
                        {
                            if (!DependImageList.ContainsKey(strpic))
                            {
                                DependImageList.Add(strpic, pics[i]);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pics.Length; i++)
                        {
                            if (!ImageList.ContainsKey(pics[i].name))
                            {
                                SpriteData data = new SpriteData();
                                data.strName = pics[i].name;
                                data.Piclist.Add(strpic, pics[i]);
                                ImageList.Add(pics[i].name, data);
                            }
                            else
                            {
                                SpriteData data = ImageList[pics[i].name];
                                if (!data.Piclist.ContainsKey(strpic))
                                {
                                    data.Piclist.Add(strpic, pics[i]);
                                }
                            }
                        }
                    }
                             

                    // With bDepend this can succeed through the depend branch of IsSetImage, which
                    // looks up strpic itself.
                    if (IsSetImage(strpic, strpic, image))
                    {
                        if (image != null)
                        {
                            image.enabled = true;
                        }
                    }
                    else
                    {
                        if (image != null)
                        {
                            image.enabled = false;
                        }
                    }
                    if (call != null)
                    {
                        call();
                    }
                }

            },true);
        }

        /// <summary>
        /// Binds the texture named strPic from bundle strAB to a material, after registering every
        /// texture in the bundle by its own name; the first texture cached for each name is kept.
        /// call signals completion, not whether the texture was bound.
        /// </summary>
        public void LoadTexture(string strAB, string strPic, Material mater, Action call = null)
        {
            if (isSetTexture(strPic, mater))
            {
                if (call != null)
                {
                    call();
                }
                return;
            }
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strAB, null, null, (AssetBundle ab) =>
            {
                if(ab == null)
                {
                    // On a failed request the texture may still be bound if another load cached it
                    // in the meantime.
                    if (isSetTexture(strPic, mater))
                    {
  
                    }
                    if (call != null)
                    {
                        call();
                    }
                }
                else
                {
                    Texture2D[] pics = ab.LoadAllAssets<Texture2D>();
                    if (pics == null)
                    {
                        Util.Log(strPic + "Load Fail!!!!!!!!", true, false, "<color=#ffffff>");
                        if (call != null)
                        {
                            call();
                        }
                    }

                    for (int i = 0; i < pics.Length; i++)
                    {
                        if (!TexList.ContainsKey(pics[i].name))
                        {
                            TextureData data = new TextureData();
                            data.strName = pics[i].name;
                            data.tex = pics[i];
                            TexList.Add(pics[i].name, data);
                        }
                    }


                    if (isSetTexture(strPic, mater))
                    {
                        
                    }
                    if (call != null)
                    {
                        call();
                    }
                }
            },true);
        }

        /// <summary>
        /// Binds a texture loaded by name from the bundle of the same name; the cache key is
        /// strName rather than the asset's own name. In the success path, call runs only when
        /// isSetTexture reports the entry cached.
        /// </summary>
        public void LoadTexture(string strName, Material mater, Action call = null)
        {
            if (isSetTexture(strName, mater))
            {
                if (call != null)
                {
                    call();
                }
                return;
            }
            dbmager.SetDBCtr(DBCtrlType.Type_Get, strName, null, null, (AssetBundle ab) =>
            {
                if(ab == null)
                {
                    isSetTexture(strName, mater);

                    if (call != null)
                    {
                        call();
                    }
                }
                else
                {
                    Texture2D pic = ab.LoadAsset<Texture2D>(strName);
                    if (!TexList.ContainsKey(strName))
                    {
                        TextureData data = new TextureData();
                        data.strName = strName;
                        data.tex = pic;
                        TexList.Add(strName, data);
                    }
                    if (isSetTexture(strName, mater))
                    {
                        if (call != null)
                        {
                            call();
                        }
                    }
                }

            },true);
        }


        void OnDestroy()
        {
            // Releases all cached textures and bundle sprites first, then ends the download loop
            // both by clearing its flag and by stopping it by name.
            RemoveAllPic();
            bDownLoadPic = false;
            StopCoroutine("DownLoadWebPic");
            Util.Log("~ImageManager was destroyed", true, false, "<color=#ffffff>");
        }

    }
}
