/*
 * Plays a scripted siege sequence on the city map as a chain of typed chat messages. When a
 * message's callback fires, it starts a coroutine that moves the camera, toggles effect objects on
 * timers, plays sounds, logs the step and then shows the next message. Begnin must run first: it
 * calls Init, which caches scene objects and managers and moves the chat panel and cover under the
 * guide root. Each message is registered through MsgText.SetText with the next TalkOf* method as
 * its callback, so the steps run in order from Begnin through Talkof5 to TalkOfEnd. TalkOfEnd
 * restores the hidden map objects and destroys this object along with the reparented panel and
 * cover. A separate group of methods spawns and directs walking soldier animations along begin and
 * end path points.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LuaFramework;

public class CityAtkCtr : MonoBehaviour 
{
    /// <summary>
    /// Scene objects assigned in the inspector; the steps only toggle their active state, so any
    /// left unassigned makes the step that touches it fail.
    /// </summary>
    public GameObject Wall;
    public GameObject Wall1;
    public GameObject Wall2;
    public GameObject Fire;

    public GameObject Bow;
    public GameObject Break;
    public GameObject Break1;
    public GameObject blood1;

    public GameObject Boom1;
    public GameObject Boom2;

    public GameObject Cartridge_xx;

    public GameObject canhai1;
    public GameObject Oneb;

    public GameObject zhanche;
    public GameObject shibin1;
    public GameObject attack_shibin1;
    public GameObject attack_effect_1;

    public GameObject run1;
    public GameObject run2;

    public GameObject destory1;
    public GameObject destory2;

    public GameObject tanke;
    public GameObject shibin2;
    public GameObject shibin2_1;
    public GameObject attack_shibin2;
    public GameObject attack_effect2;
    public GameObject canhai2;

    /// <summary>
    /// Seven burst effects turned on 0.2 s apart in Talkof1 and again in Talkof4; Talkof2 turns
    /// them all off in between.
    /// </summary>
    public GameObject bomb_ef1;
    public GameObject bomb_ef2;
    public GameObject bomb_ef3;
    public GameObject bomb_ef4;
    public GameObject bomb_ef5;
    public GameObject bomb_ef6;
    public GameObject bomb_ef7;

    public GameObject man_feiji;       
    public GameObject feiji_effect1;
    public GameObject feiji_effect2;
    public GameObject feiji_effect3;
    public GameObject feiji_effect4;

    public GameObject feiji_boom1;
    public GameObject feiji_boom2;
    public GameObject feiji_boom3;
    public GameObject feiji_boom4;

    public GameObject feiji1;
    public GameObject feiji2;
    public GameObject feiji3;

    public GameObject feiji4;

    public GameObject canhai3;
    public GameObject hongzha;

    public GameObject my_jipao;
    public GameObject jiqiangshou;
    public GameObject my_effect;
    public GameObject wall_boom;

	/// <summary>
	/// Typewriter text inside the chat panel; each TalkOf* callback is handed to it through
	/// SetText.
	/// </summary>
	private TypeWriteText MsgText;
	private Vector3 vOrignalPos;
	private GameObject msgObj;
	private GameObject msgtextobj;
	private GameObject playerobj;
	/// <summary>
	/// Resting local position of the portrait, read once in Init; each message slides the portrait
	/// in from x = 500 back to this point.
	/// </summary>
	private Vector3 vPlayerPos;
	private GameObject AnimaCover;
	/// <summary>
	/// Soldiers made by CreateAnima; RandomCreate stops once it holds nMax, and BombClick and
	/// BackAnima iterate it. Entries are never removed here.
	/// </summary>
	private List<GameObject> AnimaList = new List<GameObject>();

	private GameObject Animapre;
	private Transform AnimaParent;

	private GameObject Animaown;

	/// <summary>
	/// Camera target near the gate, used by Talkof1, Talkof3 and MoveCamera.
	/// </summary>
	private Vector3 endpos;

	private CityManager citymager;
	private GameManager gamemager;
	private MusicManager musicmager;
	private LogManager logmager;

	/// <summary>
	/// Camera start point used only by MoveCamera before it moves on to endpos.
	/// </summary>
	private Vector3 startpos;
	public FingerTouch Touchscr;

	private NoviceGuideCtr guidescr;

	private GameObject OtherPicObj;
	private GameObject AnimaObj;

	/// <summary>
	/// Spawn cap checked before each batch; because a batch adds 3 to 5 soldiers, the list can end
	/// up to 4 over, e.g. 24 + 5 = 29.
	/// </summary>
	public int nMax = 25;

	/// <summary>
	/// Path points read in Init from children named by index; BeginList and EndList are paired by
	/// index in CreateAnima.
	/// </summary>
	private List<Transform> MyownList = new List<Transform>();
	private List<Transform> BeginList = new List<Transform>();
	private List<Transform> EndList = new List<Transform>();

	/// <summary>
	/// Bomb radius in world units, compared by Vector3.Distance with each soldier's
	/// transform.position.
	/// </summary>
	public int nBombRange = 100;

	/// <summary>
	/// Passed to ShowBeAtkAnima as true in Talkof1 and as false in TalkOfEnd.
	/// </summary>
	private bool show = true;

    /// <summary>
    /// Camera target for the last step, Talkof5.
    /// </summary>
    private Vector3 vTownPos;
    private GameObject Cameramove;
    

	private ImageManger imagemager;

    /// <summary>
    /// Parent whose children are named "1" to childCount; Talkof1 enables them in that order.
    /// </summary>
    private Transform tanke_group;

    /// <summary>
    /// Callback for the message now showing; set before SetText and cleared by each TalkOf* handler
    /// until its coroutine sets the next one.
    /// </summary>
    private Action msgcall;

	void Init()
	{
		// Guard so Init only does its work once; the reparenting, button listener and list filling
		// would otherwise be repeated on every Begnin call.
		if (msgObj != null) {
			return;
		}
        tanke_group = Util.Get<Transform>(this.gameObject,"tanke_effect");

        vTownPos = new Vector3(-1221.603f, 379.3036f, 0f);
        Cameramove = GameObject.FindGameObjectWithTag("GuiCamera");
        Touchscr = GameObject.FindGameObjectWithTag("PopupsWindow").GetComponent<FingerTouch>();
		AnimaCover = Util.Get<Transform>(transform, "AnimaCover").gameObject;
		msgObj = Util.Get<Transform>(transform, "Msg").gameObject;
		msgtextobj = Util.Get<Transform>(msgObj, "bg").gameObject;
		playerobj = Util.Get<Transform>(msgObj, "player1").gameObject;
		imagemager = AppFacade.Instance.GetManager<ImageManger>("ImageManager");
		imagemager.LoadImage2("person", "ren1", playerobj.GetComponent<Image>(), null);
		vPlayerPos = playerobj.transform.localPosition;
		// The cover and chat panel are moved out from under this object to the guide root, which
		// is why TalkOfEnd has to destroy them separately from gameObject.
		AnimaCover.transform.SetParent(GameObject.FindGameObjectWithTag("GuideRoot").transform);
		AnimaCover.transform.localPosition = new Vector3(0, 0, -100);
		// First-sibling order makes the cover render before, and so beneath, the guide root's
		// other children.
		AnimaCover.transform.SetAsFirstSibling();
		MsgText = Util.Get<TypeWriteText>(msgObj, "bg/ChatText");
		msgObj.transform.SetParent(GameObject.FindGameObjectWithTag("GuideRoot").transform);
		msgObj.transform.localPosition = Vector3.zero;
		// A click anywhere on the panel goes to BackBtnCallBack, which only finishes the typing.
		msgObj.GetComponent<Button>().onClick.AddListener(BackBtnCallBack);
        msgObj.SetActive(false);
		endpos = new Vector3 (600 , -484, 0);
		startpos = new Vector3 (1063, -484, 0);
		citymager = AppFacade.Instance.GetManager<CityManager>("CityManager");
		gamemager = AppFacade.Instance.GetManager<GameManager>("GameManager");
		musicmager = AppFacade.Instance.GetManager<MusicManager>("MusicManager");
		logmager = AppFacade.Instance.GetManager<LogManager>("LogManager");

		OtherPicObj = Util.Get<Transform>(gamemager.GUIRoot , "Canvas/CityMap/Map/Anima/other").gameObject;
        AnimaObj = Util.Get<Transform>(gamemager.GUIRoot, "Canvas/CityMap/Map/Anima/solider_an").gameObject;
		// Path lists are filled only while Animapre is still unset, so they never gain duplicate
		// entries.
		if (Animapre != null) {
			return;
		}
			Animapre = Util.Get<Transform>(transform, "anima/Move").gameObject;
			Animaown = Util.Get<Transform>(transform, "anima/Stand_own").gameObject;
			AnimaParent = Util.Get<Transform>(transform, "anima");
			Transform endpath = Util.Get<Transform>(transform, "end");
			// Children are fetched by the names "0", "1", … rather than by sibling order; a
			// missing name adds null to the list.
			for (int i = 0; i < endpath.childCount; i++) {
				Transform child = endpath.FindChild (i.ToString ());
				EndList.Add (child);
			}
			Transform beginpath = Util.Get<Transform>(transform, "begin");
			for (int i = 0; i < beginpath.childCount; i++) {
				Transform child = beginpath.FindChild (i.ToString ());
				BeginList.Add (child);
			}
			Transform myownpath = Util.Get<Transform>(transform, "Myown");
			for (int i = 0; i < myownpath.childCount; i++) {
				Transform child = myownpath.FindChild (i.ToString ());
				MyownList.Add (child);
			}
		
	}


    /// <summary>
    /// Skips straight to the full message while it is still typing; advancing to the next step is
    /// left to the callback given to SetText.
    /// </summary>
    void BackBtnCallBack()
    {
        if (MsgText.gameObject.activeInHierarchy)
        {
            MsgText.CompleteText();
        }
    }


    #region TalkCallBack

    /// <summary>
    /// Callback for the opening message: starts the step coroutine on this component before the
    /// panel is hidden, so the step keeps running while the panel is inactive.
    /// </summary>
    void TalkOfZero()
    {
        StartCoroutine(TalkOf0());
        msgObj.SetActive(false);
        msgcall = null;
    }

    void TalkOfOne()
    {
        StartCoroutine(Talkof1());
        msgObj.SetActive(false);
        msgcall = null;
    }


    void TalkOfTwo()
    {
        StartCoroutine(Talkof2());
        msgObj.SetActive(false);
        msgcall = null;
    }

    void TalkOfThree()
    {
        StartCoroutine(Talkof3());
        msgObj.SetActive(false);
        msgcall = null;
    }

    void TalkOfFour()
    {
        StartCoroutine(Talkof4());
        msgObj.SetActive(false);
        msgcall = null;
    }

    void TalkofFive()
    {
        StartCoroutine(Talkof5());
        msgObj.SetActive(false);
        msgcall = null;
    }

    /// <summary>
    /// Last step: clears the attack display, releases the touch lock set in Begnin, tells the guide
    /// the city animation is over, and shows the map objects Begnin hid.
    /// </summary>
    void TalkOfEnd()
    {
        show = false;
        gamemager.ShowBeAtkAnima(show);
        msgObj.SetActive(false);
        msgcall = null;

        Touchscr.bCityAnima = false;
        guidescr.EndCityAnima();
        // Destroy takes effect at the end of the frame, so the lines below still run.
        Destroy(gameObject);
        Destroy(msgObj);
        Destroy(AnimaCover);
        OtherPicObj.SetActive(true);
        AnimaObj.SetActive(true);

        // Counterpart of the tallk_effectend call made in Begnin.
        Util.CallGlobalMethod("tallk_effects");

        Util.CallMethod("audio", "clearsound", "gun_new");

        logmager.AddDataToList("NewbieCityAtk6","end","Newbie");
    }

    #endregion




	/// <summary>
	/// Step 0: shows the tank and its soldiers and pans the camera to the tank. After about 2.5 s
	/// in all (0.5 + 1 + 1) it shows T_6738, whose callback leads to Talkof1.
	/// </summary>
	IEnumerator TalkOf0()
	{
        tanke.SetActive(true);
        shibin2.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        shibin2_1.SetActive(true);
        logmager.AddDataToList("NewbieCityAtk0", "movetoCavalry", "Newbie");
		yield return new WaitForSeconds(1f);
		citymager.SetAutoMove (tanke.transform.localPosition,1f);
		Util.CallMethod ("audio", "playsound", "yx_march_begin");
		Bow.SetActive (true);
		yield return new WaitForSeconds (1f);
		object[] objs1 = Util.CallGlobalMethod ("GetStringbyID","T_6738");
		msgcall = TalkOfOne;
		string msgstr = (string)objs1 [0];
		msgObj.SetActive(true);
		MsgText.SetText (msgstr, "", 0.2f, 0.01f, null, msgcall, 0.3f);
		// Each message starts with the text box off screen at y = -1000 and the portrait at x =
		// 500. The portrait slides home in 0.2 s and the box rises to y = -442 after a 0.25 s
		// delay, so the box arrives just after the portrait.
		msgtextobj.transform.localPosition = new Vector3(0 , -1000 , 0);
		playerobj.transform.localPosition = new Vector3(500,vPlayerPos.y , vPlayerPos.z);
		iTween.MoveTo(playerobj, iTween.Hash("position",vPlayerPos,"time",0.2f,"islocal",true));
        iTween.MoveTo(msgtextobj, iTween.Hash("position", new Vector3(0,-442,0), "time", 0.2f,"delay",0.25f, "islocal", true));
        
	}

	/// <summary>
	/// Step 1: moves the camera to the gate, fires the tank effects, breaks the wall with a camera
	/// shake and runs the burst chain. It then clears the tank and shows T_6739 for Talkof2.
	/// </summary>
	IEnumerator Talkof1()
	{
		logmager.AddDataToList("NewbieCityAtk1","movetodoor","Newbie");
		citymager.SetAutoMove (endpos,1);
		Util.CallMethod ("audio", "playsound", "yx_march_begin");
		yield return new WaitForSeconds(1);
		yield return new WaitForSeconds(2);
		Util.CallMethod ("audio", "playsound", "gun_new");
		yield return new WaitForSeconds (0.5f);
		Cartridge_xx.SetActive (true);
		yield return new WaitForSeconds (1f);
        // Runs from 1 to childCount because the children are named from "1"; with five children
        // they appear over 0.5 s.
        for (int i = 1; i <= tanke_group.childCount; i++)
        {

            var ef = Util.Get<Transform>(tanke_group, i.ToString()).gameObject;

            ef.SetActive(true);
            yield return new WaitForSeconds(0.1f);

        }
        wall_boom.SetActive(true);
        yield return new WaitForSeconds(0.5f);
		Util.CallMethod ("audio", "playsound", "SiegeBom");
		// Wall is shown for only 0.5 s, during the shake.
		Wall.SetActive (true);
        iTween.ShakePosition(Cameramove.gameObject, new Vector3(0f, 20f, 0f), 1f);
		yield return new WaitForSeconds (0.5f);
		Wall.SetActive (false);
		Util.CallMethod ("audio", "playsound", "xinshou_king_die");
		gamemager.ShowBeAtkAnima(show);
		yield return new WaitForSeconds(0.5f);
		run1.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		run2.SetActive (true);
		destory1.SetActive (false);
		Oneb.SetActive (true);
		yield return new WaitForSeconds (3f);
		bomb_ef1.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef2.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef3.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef4.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef5.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef6.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef7.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		canhai2.SetActive (true);
		yield return new WaitForSeconds (0.2f);
        wall_boom.SetActive(false);
        // The tank effects and the wall burst are all turned off at once, with no delay between
        // them.
        for (int i = 1; i <= tanke_group.childCount; i++)
        {
            var ef = Util.Get<Transform>(tanke_group, i.ToString()).gameObject;

            ef.SetActive(false);

        }
		Wall.SetActive (false);
		tanke.SetActive (false);
		attack_effect2.SetActive (false);
		attack_shibin2.SetActive (false);
		canhai1.SetActive (true);
		object[] objs1 = Util.CallGlobalMethod ("GetStringbyID","T_6739");
		msgcall = TalkOfTwo;
		string msgstr = (string)objs1 [0];
		msgObj.SetActive(true);
		MsgText.SetText (msgstr, "", 0.2f, 0.01f, null, msgcall, 0.3f);
		msgtextobj.transform.localPosition = new Vector3(0 , -1000 , 0);
		playerobj.transform.localPosition = new Vector3(500,vPlayerPos.y , vPlayerPos.z);
		iTween.MoveTo(playerobj, iTween.Hash("position",vPlayerPos,"time",0.2f,"islocal",true));
        iTween.MoveTo(msgtextobj, iTween.Hash("position", new Vector3(0, -442, 0), "time", 0.2f, "delay", 0.25f, "islocal", true));
       
	}

	/// <summary>
	/// Step 2: brings in the player's own units and pans to the aircraft. After 2 s it clears the
	/// bursts Talkof1 left on and shows T_6740 for Talkof3.
	/// </summary>
	IEnumerator Talkof2()
	{
		logmager.AddDataToList("NewbieCityAtk2","movetoMangone","Newbie");
		man_feiji.SetActive (true);
		jiqiangshou.SetActive (true);
		my_jipao.SetActive (true);
		zhanche.SetActive (true);
		shibin1.SetActive (true);
        // Passes the world position here, while TalkOf0 passes the tank's localPosition.
        citymager.SetAutoMove(man_feiji.transform.position, 1f);
		Util.CallMethod ("audio", "playsound", "yx_march_begin");

        yield return new WaitForSeconds(2f);
		bomb_ef1.SetActive (false);
		bomb_ef2.SetActive (false);
		bomb_ef3.SetActive (false);
		bomb_ef4.SetActive (false);
		bomb_ef5.SetActive (false);
		bomb_ef6.SetActive (false);
		bomb_ef7.SetActive (false);



		object[] objs1 = Util.CallGlobalMethod ("GetStringbyID","T_6740");
		msgcall = TalkOfThree;
		string msgstr = (string)objs1 [0];
		msgObj.SetActive(true);
		MsgText.SetText (msgstr, "", 0.2f, 0.01f, null, msgcall, 0.3f);
		msgtextobj.transform.localPosition = new Vector3(0 , -1000 , 0);
		playerobj.transform.localPosition = new Vector3(500,vPlayerPos.y , vPlayerPos.z);
		iTween.MoveTo(playerobj, iTween.Hash("position",vPlayerPos,"time",0.2f,"islocal",true));
		iTween.MoveTo(msgtextobj, iTween.Hash("position", new Vector3(0,-442,0), "time", 0.2f,"delay",0.25f, "islocal", true));
       
        
	}

	/// <summary>
	/// Step 3: returns to the gate; after 4 s the four aircraft effects start 0.5 s apart. Effects
	/// two to four and the wall break each add a 1 s camera shake. One second after Wall1 and
	/// Break1 appear, wall_boom and T_6741 lead to Talkof4.
	/// </summary>
	IEnumerator Talkof3()
	{
		logmager.AddDataToList("NewbieCityAtk3","movetodoor","Newbie");
        citymager.SetAutoMove(endpos, 1f);

		Util.CallMethod ("audio", "playsound", "yx_march_begin");
		yield return new WaitForSeconds(4f);
		feiji_effect1.SetActive (true);
		yield return new WaitForSeconds (0.5f);
        iTween.ShakePosition(Cameramove.gameObject, new Vector3(0f, 20f, 0f), 1f);
        feiji_effect2.SetActive (true);
		yield return new WaitForSeconds (0.5f);
        iTween.ShakePosition(Cameramove.gameObject, new Vector3(0f, 20f, 0f), 1f);
        feiji_effect3.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		feiji_effect4.SetActive (true);
        iTween.ShakePosition(Cameramove.gameObject, new Vector3(0f, 20f, 0f), 1f);
        Util.CallMethod ("audio", "playsound", "SiegeBom");
		Wall1.SetActive (true);
		Break1.SetActive (true);
        iTween.ShakePosition(Cameramove.gameObject, new Vector3(0f, 20f, 0f), 1f);

		yield return new WaitForSeconds(1f);
        wall_boom.SetActive(true);
		object[] objs1 = Util.CallGlobalMethod ("GetStringbyID","T_6741");
		msgcall = TalkOfFour;
		string msgstr = (string)objs1 [0];
		msgObj.SetActive(true);
		MsgText.SetText (msgstr, "", 0.2f, 0.01f, null, msgcall, 0.3f);
		msgtextobj.transform.localPosition = new Vector3(0 , -1000 , 0);
		playerobj.transform.localPosition = new Vector3(500,vPlayerPos.y , vPlayerPos.z);
		iTween.MoveTo(playerobj, iTween.Hash("position",vPlayerPos,"time",0.2f,"islocal",true));
		iTween.MoveTo(msgtextobj, iTween.Hash("position", new Vector3(0,-442,0), "time", 0.2f,"delay",0.25f, "islocal", true));
       
	}

	/// <summary>
	/// Step 4, the counterattack: the four aircraft are swapped for explosions 0.5 s apart, then
	/// come the bombing and the burst chain again. The attacking units are hidden before T_6742
	/// leads to Talkof5; waits total 2 + 1.5 + 2 + 2 + 1.4 + 2 + 1 = 11.9 s.
	/// </summary>
	IEnumerator Talkof4()
	{
		logmager.AddDataToList("NewbieCityAtk4","counterattack","Newbie");
		Util.CallMethod ("audio", "playsound", "yx_train_complated");
		blood1.SetActive (true);
		my_effect.SetActive (true);
		yield return new WaitForSeconds(2f);
        wall_boom.SetActive(false);
        feiji_boom1.SetActive (true);
        feiji1.SetActive(false);
        yield return new WaitForSeconds (0.5f);

        feiji_boom2.SetActive (true);
        feiji2.SetActive(false);
        yield return new WaitForSeconds (0.5f);

        feiji_boom3.SetActive (true);
        feiji3.SetActive(false);
        yield return new WaitForSeconds (0.5f);

        feiji_boom4.SetActive (true);
        feiji4.SetActive(false);
        yield return new WaitForSeconds (2f);
		hongzha.SetActive (true);
		yield return new WaitForSeconds (2f);
        

		bomb_ef1.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef2.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef3.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef4.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef5.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef6.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		bomb_ef7.SetActive (true);
		yield return new WaitForSeconds (0.2f);

		attack_shibin1.SetActive (false);
		zhanche.SetActive (false);
		attack_effect_1.SetActive (false);
		man_feiji.SetActive (false);

		Fire.SetActive (true);
		yield return new WaitForSeconds (2f);
		Util.CallMethod ("audio", "playsound", "yx_march_begin");
		yield return new WaitForSeconds (1f);

		object[] objs1 = Util.CallGlobalMethod ("GetStringbyID","T_6742");
		msgcall = TalkofFive;
		string msgstr = (string)objs1 [0];
		msgObj.SetActive(true);
		MsgText.SetText (msgstr, "", 0.2f, 0.01f, null, msgcall, 0.3f);
		msgtextobj.transform.localPosition = new Vector3(0 , -1000 , 0);
		playerobj.transform.localPosition = new Vector3(500,vPlayerPos.y , vPlayerPos.z);
		iTween.MoveTo(playerobj, iTween.Hash("position",vPlayerPos,"time",0.2f,"islocal",true));
		iTween.MoveTo(msgtextobj, iTween.Hash("position", new Vector3(0,-442,0), "time", 0.2f,"delay",0.25f, "islocal", true));
        
	}

	/// <summary>
	/// Step 5: pans to the town and, after 1 s, calls TalkOfEnd directly rather than through
	/// another message.
	/// </summary>
	IEnumerator Talkof5()
	{
		logmager.AddDataToList("NewbieCityAtk5","movetotown","Newbie");
        
        citymager.SetAutoMove(vTownPos, 1f);

		Util.CallMethod ("audio", "playsound", "yx_march_begin");
		yield return new WaitForSeconds (1f);
		TalkOfEnd ();
	}

    


	/// <summary>
	/// Entry point, run as a coroutine by the caller; scr is kept for TalkOfEnd. It hides the map's
	/// own animation objects and locks touch with bCityAnima. After 0.1 s it shows T_6743, whose
	/// callback starts the chain at TalkOfZero.
	/// </summary>
	public IEnumerator Begnin(Vector3 vPos,NoviceGuideCtr scr)
	{

		// Must come first, since the lines below use objects Init looks up.
		Init ();
		vOrignalPos = vPos;
		OtherPicObj.SetActive(false);
		AnimaObj.SetActive(false);
        Util.CallGlobalMethod("tallk_effectend");
		guidescr = scr;
		Touchscr.bCityAnima = true;
		Util.CallMethod ("audio", "playsound", "yx_march_begin");
		vOrignalPos = vPos;
		yield return new WaitForSeconds(0.1f);

		Util.CallMethod ("audio", "playsound", "xinshou_neicheng_action1");
		object[] objs1 = Util.CallGlobalMethod ("GetStringbyID", "T_6743");
		msgcall = TalkOfZero;
		string msgstr = (string)objs1 [0];
		msgObj.SetActive(true);
		MsgText.SetText (msgstr, "", 0.2f, 0.01f, null, msgcall, 0.3f);
		msgtextobj.transform.localPosition = new Vector3(0 , -1000 , 0);
		playerobj.transform.localPosition = new Vector3(500,vPlayerPos.y , vPlayerPos.z);
		iTween.MoveTo(playerobj, iTween.Hash("position",vPlayerPos,"time",0.2f,"islocal",true));
		iTween.MoveTo(msgtextobj, iTween.Hash("position", new Vector3(0,-442,0), "time", 0.2f,"delay",0.25f, "islocal", true));
        
	}

	/// <summary>
	/// Starts RandomCreate by name, so it can also be stopped by that name.
	/// </summary>
	public void StartAnima()
	{
		StartCoroutine ("RandomCreate");
	}

	/// <summary>
	/// Moves the camera to startpos, then 1 s later on to endpos.
	/// </summary>
	IEnumerator MoveCamera()
	{

		citymager.SetAutoMove (startpos , 0.4f);
		yield return new WaitForSeconds(1);
		citymager.SetAutoMove (endpos,1);

	}

	/// <summary>
	/// Each batch size is Random.Range(3, 6), which for ints gives 3, 4 or 5.
	/// </summary>
	IEnumerator RandomCreate()
	{
		while (AnimaList.Count < nMax) {
			int nCount = UnityEngine.Random.Range(3 ,6);
			for(int i = 0; i < nCount; ++i)
			{
				CreateAnima();
			}
			yield return new WaitForSeconds(0.2f);
		}
		
	}
	/// <summary>
	/// Every soldier in AnimaList within nBombRange of vPos plays its bomb death. The soldiers stay
	/// in the list, and those from GoToCityDoor are not in it at all.
	/// </summary>
	public void BombClick(Vector3 vPos)
	{
        Debug.Log(vPos);
		for (int i = 0; i < AnimaList.Count; ++i) {
            if (Vector3.Distance(vPos, AnimaList[i].transform.position) < nBombRange)
            {
                MoveAnima move = AnimaList[i].GetComponent<MoveAnima>();
                if (move != null)
                {
                    move.PlayDieAnimaByBomb();
                }
            }
		}
	}

	/// <summary>
	/// Sends every soldier in AnimaList back; objects without MoveAnima are skipped.
	/// </summary>
	void BackAnima()
	{
		for (int i = 0; i < AnimaList.Count;++i )
		{
			MoveAnima move = AnimaList[i].GetComponent<MoveAnima>();
			if(move != null)
			{
				move.PlayBackAnima();
			}
		}
	}

	/// <summary>
	/// Spawns one soldier per child of soilderendpath, 0.5 s apart, each walking the shared
	/// soilderpath points and ending at its own endpoint.
	/// </summary>
	IEnumerator GoToCityDoor()
	{
		Transform soilderpath = Util.Get<Transform>(transform, "soilderpath");
		// One extra slot at the end holds the endpoint, overwritten on each pass of the loop
		// below.
		Transform[] path1 = new Transform[soilderpath.childCount+1] ;
		for(int i = 0; i < soilderpath.childCount; ++i)
		{
			path1[i] = soilderpath.FindChild(i.ToString());
		}
		Transform soilderendpos = Util.Get<Transform>(transform, "soilderendpath");
		Transform[] path2 = new Transform[soilderendpos.childCount];
		for(int i = 0; i < soilderendpos.childCount; ++i)
		{
			path2[i] = soilderendpos.FindChild(i.ToString());
		}

		for(int j = 0;j<soilderendpos.childCount;++j)
		{
		path1[path1.Length-1] = path2[j];
		GameObject obj = GameObject.Instantiate(Animapre) as GameObject;
		obj.SetActive(true);
		obj.transform.SetParent(AnimaParent);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		MoveAnima scr = obj.GetComponent<MoveAnima>();
		scr.nLoopType = 3;
		scr.fSpeed = 120;
		// Copied into a new array for each soldier, because path1's last slot changes on the next
		// pass and would otherwise redirect soldiers already walking.
		scr.WalkPath = new Transform[path1.Length];
		for(int i = 0; i < path1.Length; ++i)
		{
			scr.WalkPath[i] = path1[i];
		}
		scr.SetAnimaType(0);
		scr.StartAnima();
			yield return new WaitForSeconds(0.5f);

		}
	}

	/// <summary>
	/// Spawns one soldier from Animapre with a two-point path: a BeginList point to the EndList
	/// point at the same index.
	/// </summary>
	void CreateAnima()
	{
		GameObject obj = GameObject.Instantiate(Animapre) as GameObject;
		obj.SetActive(true);
		obj.transform.SetParent(AnimaParent);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		MoveAnima scr = obj.GetComponent<MoveAnima>();
		// Random.Range(0, 2) yields 0 or 1 for ints.
		int rtype = UnityEngine.Random.Range (0, 2);
		rtype = rtype > 1 ? 1 : rtype;

		int nStart = UnityEngine.Random.Range (0, BeginList.Count);
		// Type 0 starts from the first ten points, type 1 from index 10 onward.
		if (rtype == 0) 
		{
			nStart = UnityEngine.Random.Range (0, 10);
		} 
		else
		{
			nStart = UnityEngine.Random.Range (10, BeginList.Count);
		}
		// Clamps to the last index: with 8 points, a type 0 pick of 9 becomes 7.
		nStart = nStart > BeginList.Count - 1 ? BeginList.Count - 1 : nStart;
		scr.WalkPath = new Transform[2];
		scr.WalkPath [0] = BeginList [nStart];
		scr.WalkPath [1] = EndList [nStart];
		scr.SetAnimaType (rtype);
		scr.StartAnima();
		AnimaList.Add(obj);
	}

	/// <summary>
	/// Places one standing copy of Animaown at each Myown point's local position and starts it;
	/// these copies are not added to AnimaList.
	/// </summary>
	void CreatOtherAnima()
	{
		for (int i = 0; i < MyownList.Count; ++i) {
			GameObject obj = GameObject.Instantiate(Animaown) as GameObject;
			obj.SetActive(true);
			obj.transform.SetParent(AnimaParent);
			obj.transform.localPosition = MyownList[i].localPosition;
			obj.transform.localScale = Vector3.one;
			Atkstandanima scr = obj.GetComponent<Atkstandanima>();
			obj.GetComponent<Atkstandanima>().StartOtherAnima();
		}
	}
	

}
