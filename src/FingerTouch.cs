/*
 * Turns single-pointer mouse or touch input into clicks and drags on map, city and server-list
 * objects. On each press, CheckMouseDown raycasts through two UI cameras and maps the hit object's
 * tag to a ClickType. That type is kept in nResult, along with the hit, until the next press.
 * OnGUI moves CurInput from Input_Down to Input_Drag once the pointer travels far enough,
 * streaming drag deltas to Lua panels. On release, it runs the click handler for nResult only if
 * no drag happened. More than one touch cancels the gesture by setting Input_None.
 */
using UnityEngine;

public class FingerTouch : Base
{
    /// <summary>
    /// 移动速度
    /// </summary>
    private float fCameraSpeed = 0.05f;

    /// <summary>
    /// UI相机
    /// </summary>
    private Camera UICamera;
    /// <summary>
    /// Camera of the second canvas. It is raycast first, for server-list and land map objects.
    /// </summary>
    private Camera UICamer1;
    private LayerMask mask;
    private Ray ray;
    /// <summary>
    /// Hit from the most recent press. It is read again on release to pass the clicked object to
    /// citymager.
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// Screen position of the press, used as the origin for the drag threshold.
    /// </summary>
    private Vector3 vMouseDown;
    /// <summary>
    /// Previous drag sample. Each drag delta is measured from it.
    /// </summary>
    private Vector3 vLastDrag;
    private Vector3 vMouserMove;
    private Vector3 vMouserUp;
    private Vector3 vMoveDir;
    private float fStartMoveTime;

    /// <summary>
    /// Gesture state: Input_Down after a press that hit something, Input_Drag once the pointer has
    /// moved past fCloseDist, Input_Up after release, and Input_None when a second touch appears.
    /// </summary>
    private InputType CurInput;
    private float fCloseDist;
    private NoviceGuideCtr GuideScr;
    /// <summary>
    /// When true, clicks on buildings are ignored on release.
    /// </summary>
    public bool bCityAnima = false;
    /// <summary>
    /// ClickType chosen at the last accepted press. It decides both the drag behavior and the
    /// release behavior.
    /// </summary>
    private ClickType nResult;
    private bool bScale;
    /// <summary>
    /// Objects are looked up by path under GUIRoot, which must exist when this component wakes. The
    /// drag threshold is a tenth of the screen width, for example 108 pixels on a screen 1080 wide.
    /// </summary>
    private void Awake()
    {
        GuideScr = GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1/GuideRoot").GetComponent<NoviceGuideCtr>();
        UICamera = GameObject.Find("GUIRoot").transform.FindChild("Canvas/GuiCamera").GetComponent<Camera>();
        UICamer1 = GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1").GetComponent<Camera>();
        fCloseDist = Screen.width * 0.1f;
    }

    /// <summary>
    /// Tests the second canvas camera first. Any hit there, even one with an unlisted tag, returns
    /// without trying the main UI camera. Both rays reach 512 units, and the layer masks limit what
    /// they can hit.
    /// </summary>
    ClickType CheckMouseDown()
    {
        int nLayerUI = LayerMask.NameToLayer("UI");
        int nServerMap = LayerMask.NameToLayer("servermap");
        mask = (1 << nLayerUI) | (1 << nServerMap);
        ray = UICamer1.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 512f, mask.value))
        {
            switch (hit.transform.tag)
            {

                case "servermap":

                    return ClickType.Click_ServerMap;

                case "landmap":
                    return ClickType.Click_LandMap;
                default:
                    return ClickType.Click_None;
            }
        }

        // The main UI camera is tested only when the first ray hits nothing. Its mask covers the
        // UI, map, city and building layers, and the hit's exact tag chooses the result.
        int nLayerMap = LayerMask.NameToLayer("Map");
        int nLayerCity = LayerMask.NameToLayer("City");
        int nLayerBuild = LayerMask.NameToLayer("Build");
        int nLayerBuildUI = LayerMask.NameToLayer("BuildUI");
        mask = (1 << nLayerUI) | (1 << nLayerMap) | (1 << nLayerCity) | (1 << nLayerBuild) | (1 << nLayerBuildUI);
        ray = UICamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 512f, mask.value))
        {
            switch (hit.transform.tag)
            {
                case "Map":

                    return ClickType.Click_MapGround;

                case "City":
                    return ClickType.Click_CityGround;

                case "Build":
                    return ClickType.Click_Build;

                case "Town":
                    return ClickType.Click_Town;

                case "BuildUI":
                    return ClickType.Click_BuildUI;

                case "Government":
                    return ClickType.Click_GovernMent;

                case "soilder":
                    return ClickType.Click_Soilder;

                case "repair":
                    return ClickType.Click_Repair;

                case "box":
                    return ClickType.Click_Box;

                case "HarvestIcon":
                    return ClickType.Click_HarvestIcon;

                default:
                    return ClickType.Click_None;
            }
        }
        return ClickType.Click_None;
    }

    Event Mouse;
    void OnGUI()
    {
        // With two or more touches the gesture is dropped, so later drag events are ignored and a
        // release runs no click handler.
        if (Input.touchCount > 1)
        {
            CurInput = InputType.Input_None;
            return;
        }
        Mouse = Event.current;
        if (Mouse != null)
        {
            if (Mouse.isMouse)
            {
                switch (Mouse.type)
                {
                    case EventType.MouseDown:
                        GuideScr.RecordTime(false);
                        nResult = CheckMouseDown();
                        // A press that hits nothing leaves CurInput unchanged, so the following
                        // drags and release do not act on it.
                        if (nResult != ClickType.Click_None)
                        {
                            vMouseDown = Input.mousePosition;
                            CurInput = InputType.Input_Down;
                            fStartMoveTime = Time.time;
                            vLastDrag = vMouseDown;

                            // Finger status is set to false for every accepted press; the switch
                            // below repeats the call for some types.
                            mapManager.SetFingerStatus(false);
                            switch (nResult)
                            {
                                case ClickType.Click_MapGround:
                                    mapManager.SetFingerStatus(false);
                                    break;

                                case ClickType.Click_Town:
                                    mapManager.SetFingerStatus(false);
                                    break;

                                case ClickType.Click_BuildUI:
                                    mapManager.SetFingerStatus(false);
                                    break;

                                case ClickType.Click_GovernMent:
                                    mapManager.SetFingerStatus(false);
                                    break;

                                default:
                                    break;
                            }
                        }
                        break;

                    case EventType.MouseDrag:
                        // Drags count only after an accepted press or while a drag is already
                        // under way.
                        if (CurInput != InputType.Input_Down && CurInput != InputType.Input_Drag)
                        {
                            break;
                        }

                        if (CurInput == InputType.Input_Down)
                        {
                            // The gesture stays a click until the pointer has moved fCloseDist
                            // from the press point.
                            if (Vector3.Distance(vMouseDown, Input.mousePosition) < fCloseDist)
                            {
                                break;
                            }
                        }

                        vMouserMove = Input.mousePosition;
                        // The first delta is measured from the press point, so it includes the
                        // whole threshold distance; for example, a 120-pixel move to the right
                        // gives (120, 0, 0).
                        vMoveDir = vMouserMove - vLastDrag;
                        CurInput = InputType.Input_Drag;
                        vLastDrag = vMouserMove;

                        switch (nResult)
                        {
                            case ClickType.Click_LandMap:
                                // Only land map and server list drags are forwarded, as the delta,
                                // to Lua panel methods.
                                Util.CallMethod("panel_landmap", "SetMapPosByFinger", vMoveDir);
                                break;

                            case ClickType.Click_ServerMap:
                                Util.CallMethod("panel_serverlist", "movemap", vMoveDir);
                                break;


                            case ClickType.Click_MapGround:
                                break;

                            case ClickType.Click_Town:
                                break;

                            case ClickType.Click_BuildUI:
                                break;

                            case ClickType.Click_GovernMent:
                                break;

                            default:
                                break;
                        }
                        break;

                    case EventType.MouseUp:
                        // Release always calls RecordTime(true) and SetFingerStatus(true),
                        // whatever the gesture state.
                        GuideScr.RecordTime(true);
                        mapManager.SetFingerStatus(true);
                        // A released drag triggers no click action for any type.
                        if (CurInput == InputType.Input_Drag)
                        {
                            switch (nResult)
                            {
                                case ClickType.Click_MapGround:
                                    break;
                                case ClickType.Click_Town:
                                    break;

                                case ClickType.Click_BuildUI:
                                    break;

                                case ClickType.Click_GovernMent:
                                    break;

                                default:

                                    break;
                            }
                        }
                        else if (CurInput == InputType.Input_Down)
                        {
                            // A release without a drag counts as a click and is handled by the
                            // type chosen at press time. hit still holds the object from that
                            // press.
                            switch (nResult)
                            {
                                case ClickType.Click_Soilder:
                                    citymager.clicksoidler();
                                    break;
                                case ClickType.Click_Repair:
                                    citymager.clickrepair();
                                    break;
                                case ClickType.Click_Box:
                                    citymager.clickboxef();
                                    break;
                                case ClickType.Click_HarvestIcon:
                                    citymager.clickHarvestIcon(hit.transform.gameObject);
                                    break;
                                case ClickType.Click_MapGround:
                                    break;

                                case ClickType.Click_Town:
                                    Util.CallMethod("panel_buildinfo", "Disable");
                                    break;

                                case ClickType.Click_BuildUI:
                                    break;

                                case ClickType.Click_GovernMent:
                                    break;

                                case ClickType.Click_Build:
                                    // Building clicks are dropped while bCityAnima is set.
                                    if (bCityAnima)
                                    {
                                        break;
                                    }
                                    citymager.BuildCallBack(hit.transform.gameObject);
                                    break;

                                case ClickType.Click_CityGround:
                                    Util.CallMethod("panel_buildinfo", "Disable");
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Input_Up ends the gesture, so drags are ignored until the next accepted
                        // press.
                        CurInput = InputType.Input_Up;
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
/// <summary>
/// States of one press, drag and release gesture, tracked in FingerTouch.CurInput.
/// </summary>
enum InputType
{
    Input_Down,
    Input_Up,
    Input_Drag,
    Input_None,
}
