/*
 * Gives game components one base class through which they reach the shared service managers. Each
 * protected property checks its private field, and on first use asks the facade singleton for the
 * manager by a string key, then keeps the reference so later reads skip the lookup. The facade
 * itself is fetched lazily, so nothing is requested until a subclass first reads one of these
 * properties. Manager derives from Base with empty Start and Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Base : MonoBehaviour {

    /// <summary>
    /// Cached facade, filled from AppFacade.Instance on the first read of facade; every manager
    /// property below goes through it.
    /// </summary>
    private AppFacade m_Facade;
    protected AppFacade facade {
        get {
            if (m_Facade == null)
                m_Facade = AppFacade.Instance;
            return m_Facade;
        }
    }

    /// <summary>
    /// One backing field per manager, null until its property is first read. A null result from the
    /// lookup is not cached, so the next read asks the facade again.
    /// </summary>
    private LuaFramework.LuaManager m_LuaMgr;
    private LuaFramework.NetworkManager m_NetMgr;
    private LuaFramework.TimerManager m_TimerMgr;
    private LuaFramework.MapManager m_MapMgr;
    private LuaFramework.ImageManger m_ImageMgr;
    private LuaFramework.GameManager m_gameMgr;
    private LuaFramework.DBManager m_dbmgr;
    private LuaFramework.PanelManager m_Panel;
    private LuaFramework.CityManager m_City;
    private LuaFramework.UpdateManager m_Update;
    private LuaFramework.MarchManager m_March;
    private LuaFramework.WarManager m_War;
    private LuaFramework.MusicManager m_Music;
    private CacheManager m_Cache;
    private LuaFramework.ChatManager m_Chat;
    private LuaFramework.SDKManager m_sdk;
    private LuaFramework.LogManager m_Log;

    protected LuaFramework.LogManager Logmager {
        get {
            if (m_Log == null)
                m_Log = facade.GetManager<LuaFramework.LogManager>("LogManager");
            return m_Log;
        }
    }

    protected CacheManager Cachemager {
        get {
            if (m_Cache == null)
                m_Cache = facade.GetManager<CacheManager>("CacheManager");
            return m_Cache;
        }
    }

    protected LuaFramework.SDKManager SDKMager {
        get {
            if (m_sdk == null)
                m_sdk = facade.GetManager<LuaFramework.SDKManager>("SDK");
            return m_sdk;
        }
    }

    protected LuaFramework.WarManager Warmager {
        get {
            if (m_War == null)
                m_War = facade.GetManager<LuaFramework.WarManager>("WarManager");
            return m_War;
        }
    }

    protected LuaFramework.UpdateManager UpdateMager {
        get {
            if (m_Update == null)
                m_Update = facade.GetManager<LuaFramework.UpdateManager>("UpdateManager");
            return m_Update;
        }
    }

    protected LuaFramework.LuaManager LuaManager {
        get {
            if (m_LuaMgr == null)
                m_LuaMgr = facade.GetManager<LuaFramework.LuaManager>("LuaManager");
            return m_LuaMgr;
        }
    }

    protected LuaFramework.NetworkManager NetManager {
        get {
            if (m_NetMgr == null)
                m_NetMgr = facade.GetManager<LuaFramework.NetworkManager>("NetworkManager");
            return m_NetMgr;
        }
    }

    protected LuaFramework.TimerManager TimerManager {
        get {
            if (m_TimerMgr == null)
                m_TimerMgr = facade.GetManager<LuaFramework.TimerManager>("TimerManager");
            return m_TimerMgr;
        }
    }

    protected LuaFramework.MapManager mapManager {
        get {
            if (m_MapMgr == null)
                m_MapMgr = facade.GetManager<LuaFramework.MapManager>("MapManager");
            return m_MapMgr;
        }
    }

    protected LuaFramework.MusicManager musicMager {
        get {
            if (m_Music == null)
                m_Music = facade.GetManager<LuaFramework.MusicManager>("MusicManager");
            return m_Music;
        }
    }

    protected LuaFramework.GameManager gamemager {
        get {
            if (m_gameMgr == null)
                m_gameMgr = facade.GetManager<LuaFramework.GameManager>("GameManager");
            return m_gameMgr;
        }
    }

    protected LuaFramework.ImageManger imagemager {
        get {
            // The type is ImageManger but the key is "ImageManager"; the key, not the type name,
            // drives the lookup.
            if (m_ImageMgr == null)
                m_ImageMgr = facade.GetManager<LuaFramework.ImageManger>("ImageManager");
            return m_ImageMgr;
        }
    }

    protected LuaFramework.DBManager dbmager {
        get {
            if (m_dbmgr == null)
                m_dbmgr = facade.GetManager<LuaFramework.DBManager>("DBManager");
            return m_dbmgr;
        }
    }

    protected LuaFramework.PanelManager Panelmager {
        get {
            if (m_Panel == null)
                m_Panel = facade.GetManager<LuaFramework.PanelManager>("PanelManager");
            return m_Panel;
        }
    }

    protected LuaFramework.CityManager citymager {
        get {
            if (m_City == null)
                m_City = facade.GetManager<LuaFramework.CityManager>("CityManager");
            return m_City;
        }
    }

    protected LuaFramework.MarchManager marchmager {
        get {
            if (m_March == null)
                m_March = facade.GetManager<LuaFramework.MarchManager>("MarchManager");
            return m_March;
        }
    }

    /// <summary>
    /// Empty virtual hook for subclasses to override. Base itself does not clear its cached manager
    /// references here.
    /// </summary>
    public virtual void Reset() { }
}

/// <summary>
/// Concrete Base subclass whose Start and Update do nothing, so a scene object gets the manager
/// properties without behaviour of its own.
/// </summary>
public class Manager : Base {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
