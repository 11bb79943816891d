/*
 * UI components that take Hashtable payloads through UpdateData: a countdown to a server-clock end
 * time, a toggle that forwards changes with stored parameters, a tree that recolours image paths
 * by key, and an effect holder that loads, shows and expires a prefab from an asset bundle. The
 * two timed parts poll from Update: the countdown at most once per unscaled second, the effect
 * holder every frame. Both consult the game manager, for server time or device level. Callbacks go
 * out by name through Util.CallMethod on a panel's name, or through Util.CallGlobalMethod.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using System;
using LuaInterface;
using UnityEngine.UI;

/// <summary>
/// Countdown label armed by UpdateData. Update then shows the whole seconds left. When the end is
/// reached it disarms and calls call_back, on panel's name when panel is set, otherwise as a global
/// method.
/// </summary>
public class UIBindChild_TmText:UIBindChild_Text
{
    public Text text;
    public GameObject panel;
    public string call_back;
    /// <summary>
    /// Start and end are milliseconds on the game manager's server clock, as the divisions by 1000
    /// assume.
    /// </summary>
    protected long mStartTm;
    protected long mEndTm;
    protected long mTotalTm;
    protected bool bStart;
    /// <summary>
    /// Unscaled time of the last refresh, so the one-second cadence ignores Time.timeScale.
    /// </summary>
    protected float lastCheckTM;
    protected string init_str;

    public UIBindChild_TmText()
    {
        init_str = "00:00:00";
    }
    // Use this for initialization
    void Start()
    {
    }

    protected void Update()
    {
        if (!bStart)
        {
            return;
        }

        if(Time.unscaledTime - lastCheckTM >= 1.0f)
        {
            GameManager game_mgr = LuaHelper.GetGameManager();
            long server_tm = game_mgr.GetCurServerTime();

            lastCheckTM = Time.unscaledTime;

            long sec_passed = (server_tm - mStartTm) / 1000 + 1;
            // Whole seconds left, truncated: with 65,500 ms to go the label shows 65 seconds.
            // Negative remainders are clamped to 0.
            long sec_diff = (mEndTm - server_tm) / 1000;
            if (sec_diff < 0)
            {
                sec_diff = 0;
            }

            text.text = MathScr.FormatSconds2(sec_diff);

            // Expiry tests the raw millisecond difference. With 400 ms left the label already
            // reads 0, but the callback waits for a later tick where the difference is 0 or below.
            if ((mEndTm - server_tm) <= 0)
            {
                // Cleared before the callback, so one UpdateData yields at most one callback.
                bStart = false;
                if (call_back != null && call_back != string.Empty)
                {
                    if (panel == null)
                    {
                        Util.CallGlobalMethod(call_back);
                    }
                    else
                    {
                        Util.CallMethod(panel.name, call_back);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Arms the countdown from startTm and endTm, plus an optional "color", and draws the first
    /// value at once. It arms even when endTm is already past; the callback then fires on the first
    /// tick, a second later, because lastCheckTM is reset here.
    /// </summary>
    protected void UpdateData(object data)
    {
        Hashtable hash = data as Hashtable;
        long start_tm = Convert.ToInt64(hash["startTm"]);
        mStartTm = start_tm;
        long end_tm = Convert.ToInt64(hash["endTm"]);
        mEndTm = end_tm;
        mTotalTm = (end_tm - start_tm);

        bStart = true;

        GameManager game_mgr = LuaHelper.GetGameManager();
        long server_tm = game_mgr.GetCurServerTime();
        lastCheckTM = Time.unscaledTime;

        long sec_passed = (server_tm - mStartTm) / 1000 + 1;
        long sec_diff = (mEndTm - server_tm) / 1000;
        if(sec_diff < 0)
        {
            sec_diff = 0;
        }
        text.text = MathScr.FormatSconds2(sec_diff);

        if (hash.ContainsKey("color"))
        {
            // The value must be a boxed Color; the cast throws for any other type.
            text.color = (Color)hash["color"];
        }
    }
}

/// <summary>
/// Forwards each change of the Toggle's value to call_back on the object named by panel. It passes
/// the five stored parameters, then the new value.
/// </summary>
public class UIBindChild_Toggle:UIBindChildBase
{
    public Transform panel;
    public string call_back;
    private object param1;
    private object param2;
    private object param3;
    private object param4;
    private object param5;
    private bool init_state;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void Awake()
    {
        Toggle toggle_comp = transform.GetComponent<Toggle>();
        if(toggle_comp != null)
        {
            // Registered once in Awake. The delegate reads the param fields at call time, so it
            // sends whatever the latest UpdateData stored.
            toggle_comp.onValueChanged.AddListener(delegate(bool bSelected)
            {
                Util.CallMethod(panel.name, call_back, param1, param2, param3, param4, param5, bSelected);
            });
        }
    }

    void OnEnable()
    {
        Toggle toggle_comp = transform.GetComponent<Toggle>();
        if(toggle_comp != null)
        {
            // Setting isOn raises onValueChanged when the value actually changes, so re-enabling
            // can invoke the callback.
            toggle_comp.isOn = init_state;
        }
    }

    protected void UpdateData(object data)
    {
        // Each absent param key resets its field to null, so values from an earlier payload do not
        // carry over.
        Hashtable hash = data as Hashtable;

        if(hash.ContainsKey("param1"))
        {
            param1 = hash["param1"];
        }
        else
        {
            param1 = null;
        }

        if(hash.ContainsKey("param2"))
        {
            param2 = hash["param2"];
        }
        else
        {
            param2 = null;
        }

        if(hash.ContainsKey("param3"))
        {
            param3 = hash["param3"];
        }
        else
        {
            param3 = null;
        }

        if(hash.ContainsKey("param4"))
        {
            param4 = hash["param4"];
        }
        else
        {
            param4 = null;
        }

        if(hash.ContainsKey("param5"))
        {
            param5 = hash["param5"];
        }
        else
        {
            param5 = null;
        }

        if (hash.ContainsKey("init"))
        {
            // Stored for later enables and also applied right away.
            init_state = Convert.ToBoolean(hash["init"]);
            // OnEnable not execute problem
            Toggle toggle_comp = transform.GetComponent<Toggle>();
            if(toggle_comp != null)
            {
                toggle_comp.isOn = init_state;
            }
        }
    }
}

/// <summary>
/// One highlightable branch: its key is matched against payload values, and its images are
/// recoloured together.
/// </summary>
[Serializable]
public class TreePath
{
    public string key;
    public List<Image> path_list = new List<Image>();
}

public class UIBindChild_TreeCtrl:UIBindChildBase
{
    public List<TreePath> paths = new List<TreePath>();

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// With a "clear" key, whatever its value, every image turns dark grey (50/255, about 0.196 per
    /// channel) and nothing else happens. Otherwise each path whose key equals a value in the table
    /// turns white. Unmatched paths keep their colour, so highlights build up until a clear.
    /// </summary>
    void UpdateData(object data)
    {
        Hashtable hash = (Hashtable)data;
        if(hash.ContainsKey("clear"))
        {
            for(int i=0; i<paths.Count; i++)
            {
                TreePath path = paths[i];
                for (int j = 0; j < path.path_list.Count; j++)
                {
                    path.path_list[j].color = new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f);
                }
            }

            return;
        }

        for(int i=0; i<paths.Count; i++)
        {
            TreePath path = paths[i];
            // Matches values, not keys, with Equals, so the payload's values must be strings equal
            // to path.key.
            if(hash.ContainsValue(path.key))
            {
                for(int j=0; j<path.path_list.Count; j++)
                {
                    path.path_list[j].color = Color.white;
                }
            }
        }
    }
}

public class UIBindEffectCtrl:UIBindChildBase
{
    /// <summary>
    /// A positive delay destroys the effect this many seconds after it was last played. Zero or
    /// below keeps it while IsOptimize passes for lowest_level, and drops or reloads it as that
    /// changes.
    /// </summary>
    public float destroy_delay_sec = 30.0f;
    public Phone_Performance_Level lowest_level = Phone_Performance_Level.LEVEL_512M;

    protected GameObject effect;
    protected float last_use_time = 0;
    protected string abName;
    protected string effectName;
    protected string uiName;
    protected bool bPlay;
    /// <summary>
    /// Set while a bundle request is pending so LoadEffect makes one request at a time; cleared at
    /// the end of the bundle callback.
    /// </summary>
    protected bool loadLock = false;

    private GameManager gamemager;

    /// <summary>
    /// Lazily caches the GameManager; every IsOptimize call here is preceded by Init.
    /// </summary>
    private void Init()
    {
        if(gamemager == null)
        {
            gamemager = AppFacade.Instance.GetManager<GameManager>("GameManager");
        }
    }

	// Update is called once per frame
	void Update () 
    {
        if (destroy_delay_sec > 0)
        {
            // need check destory delay
            if (effect != null && (Time.time - last_use_time) > destroy_delay_sec)
            {
                GameObject.Destroy(effect);
                Resources.UnloadUnusedAssets();
            }
        }
        else
        {
            // need check low end
            if (effect != null)
            {
                Init();
                if (gamemager.IsOptimize(lowest_level) == false)
                {
                    effect.SetActive(false);
                    GameObject.Destroy(effect);
                    Resources.UnloadUnusedAssets();
                    effect = null;
                }
            }
            else
            {
                if (abName != null && effectName != null)
                {
                    Init();
                    if (gamemager.IsOptimize(lowest_level) == true)
                    {
                        LoadEffect();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Ignores the payload unless it has "play", "ab" and "effect". The names are stored before the
    /// device check, so a failing device still records them for the low-end branch of Update. An
    /// existing instance only changes name and visibility; otherwise LoadEffect applies the same
    /// play state once loading finishes.
    /// </summary>
    void UpdateData(object data)
    {
        Hashtable hash = data as Hashtable;
        if(!hash.ContainsKey("play"))
        {
            return;
        }

        if(!hash.ContainsKey("ab") || !hash.ContainsKey("effect"))
        {
            return;
        }

        abName = Convert.ToString(hash["ab"]);
        effectName = Convert.ToString(hash["effect"]);
        bPlay = Convert.ToBoolean(hash["play"]);
        uiName = string.Empty;
        if(hash.ContainsKey("uiname"))
        {
            uiName = Convert.ToString(hash["uiname"]);
        }

        Init();
        if (gamemager.IsOptimize(lowest_level) == false)
        {
            return;
        }

        if (effect == null)
        {
            LoadEffect();
        }
        else
        {
            // Unlike LoadEffect, this assigns the name even when uiName is empty.
            effect.name = uiName;
            
            if (bPlay)
            {
                effect.SetActive(false);
                // need re active
                effect.SetActive(true);
                last_use_time = Time.time;
            }
            else
            {
                effect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Requests the bundle from the DB manager. In the callback it instantiates effectName, parents
    /// it at this transform's origin, and shows or hides it per bPlay.
    /// </summary>
    protected void LoadEffect()
    {
        if(abName == null || effectName == null)
        {
            return;
        }

        if (loadLock == true)
            return;

        loadLock = true;

        DBManager db_mgr = LuaHelper.GetDBManager();
        if (db_mgr != null)
        {
            db_mgr.SetDBCtr(DBCtrlType.Type_Get, abName, null, null, delegate(AssetBundle ab)
            {
                GameObject efab = ab.LoadAsset<GameObject>(effectName);
                if (efab != null)
                {
                    effect = GameObject.Instantiate(efab) as GameObject;
                    efab = null;
                    Resources.UnloadUnusedAssets();
                }
                if (effect != null)
                {
                    if (uiName != string.Empty)
                    {
                        effect.name = uiName;
                    }
                    effect.transform.parent = this.transform;
                    effect.transform.localPosition = Vector3.zero;

                    if (bPlay)
                    {
                        // we should play effect
                        effect.SetActive(false);
                        effect.SetActive(true);
                        last_use_time = Time.time;
                    }
                    else
                    {
                        effect.SetActive(false);
                    }
                }
                
                loadLock = false;
            }, true);
        }
    }
}
