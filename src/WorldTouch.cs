/*
 * Turns mouse and single-touch events into map clicks and drags. A press raycasts to find what was
 * hit and stores the hit and its click type; later drag and release events then dispatch to
 * mapManager or to Lua panels based on that stored result. State persists between events in
 * CurInput (Down, Drag, Up), nResult and hit, so a release acts on what the press hit, not on what
 * lies under the pointer at release.
 */
using UnityEngine;

public class WorldTouch : Base {
	private Camera UICamera;
	private Camera WorldCamera;
	private float fCloseDist;

	private LayerMask mask;
	private Ray ray;
	private RaycastHit hit;
	private ClickType nResult;
	private Event Mouse;
	private InputType CurInput;
	private Vector3 vLastDrag;
	private Vector3 vMoveDir;
	private Vector3 vMouseDown;

	void Start ()
	{
		Transform go = GameObject.Find ("GUIRoot").transform;
		if( go == null )
		{
			return ;
		}
		UICamera = Util.Get<Camera> (go,"Canvas1/GuiCamera1");
		WorldCamera = Util.Get<Camera> (go,"Canvas3/MapCamera");
		// A press must move more than this distance before it counts as a drag: 5% of screen
		// width, which is 54 pixels on a 1080-wide screen.
		fCloseDist = Screen.width * 0.050f;
	}

	/// <summary>
	/// UI layers are tested first through the UI camera, within 512 units. Any UI hit returns at
	/// once, even one with an unknown tag, so world objects behind the UI are never picked. Only
	/// when nothing is hit does the method cast from the map camera, within 2048 units, on the Map
	/// and Build layers.
	/// </summary>
	ClickType CheckMouseDown()
	{
		int DbUI = LayerMask.NameToLayer("UI");
		int nSvrMap = LayerMask.NameToLayer("servermap");
		mask = (1 << DbUI | 1 << nSvrMap); 
		ray = UICamera.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out hit, 512, mask.value))	
		{
			switch(hit.transform.tag)
			{
			case "servermap":
				return  ClickType.Click_ServerMap;
			case "landmap":
				return  ClickType.Click_LandMap;
			}
			return ClickType.Click_None;
		}
		
		DbUI = LayerMask.NameToLayer("Map");
		nSvrMap = LayerMask.NameToLayer("Build");
		mask = (1 << DbUI | 1 << nSvrMap); 
		ray = WorldCamera.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out hit, 2048, mask.value))	
		{
			switch(hit.transform.tag)
			{
			case "Map":
				return  ClickType.Click_MapGround;
			case "Government":
				return ClickType.Click_GovernMent;
			case "BuildUI":
				return ClickType.Click_BuildUI;
			case "Wonder":
				return ClickType.Click_Wonder;
			}
		}
		return ClickType.Click_None;
	}

	// Update is called once per frame
	void Update () {
	}

	void OnGUI()
	{
		// A second finger resets the gesture, so a pinch never ends as a click or a drag.
		if( Input.touchCount > 1 )
		{
			CurInput = InputType.Input_None;
			return ;
		}
	
		Mouse = Event.current;
		if( Mouse != null && Mouse.isMouse )
		{
			switch(Mouse.type)
			{
			case EventType.MouseDown:
				nResult = CheckMouseDown();
				// A press that hits nothing leaves nResult as Click_None and starts no gesture.
				if( nResult == ClickType.Click_None )
				{
					break;
				}
				CurInput = InputType.Input_Down;
				vMouseDown = Input.mousePosition;
				vLastDrag = Input.mousePosition;
				switch(nResult)
				{
				case ClickType.Click_LandMap:
					break;
				case ClickType.Click_ServerMap:
					break;
				default:
					// World-space hits notify the map as soon as the press happens; the two UI map
					// types wait for a drag or a release.
					mapManager.OnClickMap();
					break;
				}
				break;
			case EventType.MouseDrag:
				if( CurInput != InputType.Input_Down && CurInput != InputType.Input_Drag )
				{
					break;
				}
				// Drag events are ignored until the pointer leaves the fCloseDist radius around
				// the press point, so a slightly shaky tap still counts as a click.
				if( CurInput == InputType.Input_Down && Vector3.Distance(vMouseDown, Input.mousePosition) < fCloseDist )
				{
					break;
				}
				// This is the offset since the previous drag event, which the Lua panel scripts
				// use to pan their maps.
				vMoveDir = Input.mousePosition - vLastDrag;
				CurInput = InputType.Input_Drag;
				vLastDrag = Input.mousePosition;
				switch(nResult)
				{
				case ClickType.Click_LandMap:
					Util.CallMethod("panel_landmap","SetMapPosByFinger", new object[]{vMoveDir});
					break;
				case ClickType.Click_ServerMap:
					Util.CallMethod("panel_serverlist","movemap", new object[]{vMoveDir});
					break;
				}
				break;
			case EventType.MouseUp:
				// A drag that ends on world objects only tells the map that the press is over. A
				// press released without dragging counts as a click and runs the handler for what
				// was hit.
				if( CurInput == InputType.Input_Drag )
				{
					switch(nResult)
					{
					case ClickType.Click_MapGround:
					case ClickType.Click_Town:
					case ClickType.Click_Wonder:
					case ClickType.Click_BuildUI:
					case ClickType.Click_GovernMent:
						mapManager.OnBtnUpByMap();
						break;
					}
				}
				else if( CurInput == InputType.Input_Down )
				{
					switch(nResult)
					{
					case ClickType.Click_LandMap:
						// hit still holds the raycast made at press time, so the click uses the
						// press position.
						mapManager.ClickLandMapCallBack(hit.point,hit.transform.position, hit.transform.parent);
						break;
					case ClickType.Click_MapGround:
						mapManager.MapClick();
						mapManager.OnBtnUpByMap();
						break;
					case ClickType.Click_BuildUI:
						mapManager.ClickCaptiveHeroBtn(hit.transform.parent.gameObject);
						mapManager.OnBtnUpByMap();
						break;
					case ClickType.Click_GovernMent:
						mapManager.GovernmentCallback();
						mapManager.OnBtnUpByMap();
						break;
					case ClickType.Click_Wonder:
						mapManager.WonderCallback(hit.transform);
						mapManager.OnBtnUpByMap();
						break;
					}
				}
				// Up blocks any further drag handling until the next press that hits something.
				CurInput = InputType.Input_Up;
				break;
			}
		}
	}
}
