/*
 * Stages a scripted siege animation for one march object and then sends it home or removes it.
 * InitWar sorts the march's numbered children into three soldier groups, records their world
 * positions and computes attack slots; StartWar restores those positions and starts two coroutines
 * at once. BeginAnima tweens the groups to their slots, and WarAnima loops through attack rounds,
 * firing pooled arrows and stones, showing a fire effect and deleting random entries of AtkList.
 * All tween completions are routed to callbacks on the war manager's GameObject. When WarAnima's
 * loop ends, ReturnBack closes the war and either destroys the march or plays its return
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LuaFramework
{
    public class WarData : MonoBehaviour
    {

        /// <summary>
        /// The march being animated. InitWar sets it, its MarchObj parents every soldier clone and
        /// projectile, and InitWar moves it onto the target position.
        /// </summary>
        public WarMarchData CurData = null;
        public List<Animator> AnimaList = new List<Animator>();//正在使用的动画对象

        //UI special storage begin
        List<Animator> Anima1List = new List<Animator>();
        /// <summary>
        /// Anima1List holds children "0" to "7" (driven as cavalry), Anima2List children "8" to
        /// "19" (bowmen) and Anima3List the rest (siege units). Each list grows on demand in
        /// GetAnimaByAnimaList.
        /// </summary>
        List<Animator> Anima2List = new List<Animator>();
        List<Animator> Anima3List = new List<Animator>();
        /// <summary>
        /// Captured before InitWar moves the march, so BackToHomeAnima can return it to where it
        /// started.
        /// </summary>
        Vector3 MarchOrignalPos;//玩家行军返回的相对于本地位置的坐标
        Vector3 vDestPos = Vector3.zero;//目标野蛮城的位置
        //UI special stoarage end
        
        public List<SoilderData> AtkList = new List<SoilderData>();//攻击发起者
        /// <summary>
        /// Three lists, one per soldier group in the same order, holding world positions recorded
        /// in InitWar and reapplied in StartWar.
        /// </summary>
        List<List<Vector3>> vPosLists = new List<List<Vector3>>();//三种大军移动位置的缓存

        /// <summary>
        /// The child named "March", used as the template for any soldier a group needs beyond its
        /// existing members.
        /// </summary>
        GameObject MarchPre = null;//行军prefab
        /// <summary>
        /// Arrow and stone pools, each capped in practice at 10 objects by the wrap-around cursors
        /// below.
        /// </summary>
        List<GameObject> ArowList = new List<GameObject>();//存储飞箭
        List<GameObject> StoneList = new List<GameObject>();//存储投石
        /// <summary>
        /// Direction folded into 0 to 4 by StartWar (for example 7 becomes 2, with a 180 degree
        /// mirror), used to index MathScr.RunAnimaArray for the cavalry.
        /// </summary>
        public int nCurDir;

        int nCount = 0;

        WarManager warMager;//战斗系统
        MarchManager marchmager;//行军管理系统

        /// <summary>
        /// Attack slots around the march origin: 12 bowman slots on radius 170 and 3 siege slots on
        /// radius 230, rebuilt by SetAtkPos.
        /// </summary>
        Vector3[] vPosArray1 = null;
        Vector3[] vPosArray2 = null;

        /// <summary>
        /// WarAnima keeps looping while this is true. If it is still true when ReturnBack runs, the
        /// march is destroyed instead of being sent home.
        /// </summary>
        public bool bBattle = true;
        /// <summary>
        /// Round-robin cursors into ArowList and StoneList. They wrap to 0 once they reach 10.
        /// </summary>
        int nArowUseIndex = 0;
        int nStoneUseIndex = 0;
        /// <summary>
        /// Unscaled start time of the battle, so the fire effect appears after 6 real seconds even
        /// if time scale changes.
        /// </summary>
        float nStartBattleTime = 0;
        GameObject FireObj = null;
        /// <summary>
        /// Ensures the fire effect is spawned at most once per StartWar.
        /// </summary>
        bool bFireShown = false;

        /// <summary>
        /// vCirclePos points outward from the origin toward the attackers' side, and vLinePos runs
        /// perpendicular to it. Direction 5 and unknown values leave both at zero, so every slot
        /// collapses to the origin.
        /// </summary>
        void SetAtkPos(int nDir)
        {
            Vector3 vLinePos = Vector3.zero;
            Vector3 vCirclePos = Vector3.zero;
            switch (nDir)
            {
                case 0://上
                    vLinePos.x = 1; vLinePos.y = 0; vCirclePos.x = 0; vCirclePos.y = -1;
                    break;
                case 1:
                    vLinePos.x = 1; vLinePos.y = 1; vCirclePos.x = 1; vCirclePos.y = -1;
                    break;
                case 2://右
                    vLinePos.x = 0; vLinePos.y = 1; vCirclePos.x = 1; vCirclePos.y = 0;
                    break;
                case 3:
                    vLinePos.x = -1; vLinePos.y = 1;vCirclePos.x = 1; vCirclePos.y = 1;
                    break;
                case 4://下
                    vLinePos.x = -1; vLinePos.y = 0; vCirclePos.x = 0; vCirclePos.y = 1;
                    break;
                case 6:
                    vLinePos.x = 1; vLinePos.y = -1; vCirclePos.x = -1; vCirclePos.y = -1;
                    break;
                case 7:
                    vLinePos.x = 0; vLinePos.y = -1; vCirclePos.x = -1; vCirclePos.y = 0;
                    break;
                case 8:
                    vLinePos.x = -1; vLinePos.y = -1; vCirclePos.x = -1; vCirclePos.y = 1;
                    break;
            }

            // Both arrays are reallocated on every call, so no slots from a previous direction are
            // left behind.
            vPosArray1 = new Vector3[12];
            vPosArray2 = new Vector3[3];
            vPosArray1[0] = Vector3.zero + vCirclePos.normalized * 170;//中间的弓兵
            vPosArray2[0] = (Vector3.zero) + vCirclePos.normalized * 230;//中间的攻城锤的位置

            int nIndex = 1;
            // Fans bowmen out along vLinePos in 50-unit steps on alternating sides, then projects
            // each point back onto the 170 circle. For direction 2 (circle (1,0), line (0,1)),
            // slot 0 is (170,0), and slot 1 starts from (170,50), length about 177.2, and lands
            // near (163.1,48.0). Slot 2 is its mirror (163.1,-48.0), slot 3 uses offset +100, and
            // so on.
            for (int i = 1; i < 12; i+=2)
            {
                Vector3 vSrc = vPosArray1[0] + vLinePos.normalized * 50 * nIndex;
                vCirclePos = vSrc - Vector3.zero;
                vPosArray1[i] = Vector3.zero + vCirclePos.normalized * 170;
                // At i == 11 only the + side is written, because slot 12 would be outside the
                // 12-element array.
                if (i > 10)
                {
                    break;
                }
                vSrc = vPosArray1[0] - vLinePos.normalized * 50 * nIndex;
                vCirclePos = vSrc - Vector3.zero;
                vPosArray1[i + 1] = Vector3.zero + vCirclePos.normalized * 170;
                nIndex = nIndex + 1;
            }

            nIndex = 1;
            // Siege slots follow the same scheme with 40-unit steps on radius 230. The single pass
            // writes slot 1 at +40 and slot 2 at -40.
            for (int i = 1; i < 3;i+=2)
            {
                Vector3 vSrc = vPosArray2[0] + vLinePos.normalized * 40 * nIndex;
                vCirclePos = vSrc - Vector3.zero;
                vPosArray2[i] = Vector3.zero + vCirclePos.normalized * 230;
                if (i > 1)
                {
                    break;
                }
                vSrc = vPosArray2[0] - vLinePos.normalized * 40 * nIndex;
                vCirclePos = vSrc - Vector3.zero;
                vPosArray2[i + 1] = Vector3.zero + vCirclePos.normalized * 230;
                nIndex = nIndex + 1;
            }
        }

        /// <summary>
        /// Destroys every pooled arrow and stone and empties both pools, so the next Get call
        /// instantiates fresh objects under the current march.
        /// </summary>
        void ClearPre()
        {
            for(int i = 0; i < ArowList.Count; i++)
            {
                GameObject obj = ArowList[i];
                if(obj != null)
                {
                    Destroy(obj);
                    obj = null;
                }
            }

            ArowList.Clear();

            for(int i = 0; i < StoneList.Count; i++)
            {
                GameObject obj = StoneList[i];
                if(obj != null)
                {
                    Destroy(obj);
                    obj = null;
                }
            }

            StoneList.Clear();
        }

        /// <summary>
        /// 获取一支可用的飞箭
        /// </summary>
        GameObject GetArowObj()
        {
            GameObject obj = null;
            // The pool grows by one per call until it holds 10 arrows. From then on the cursor
            // cycles through indices 0 to 9 and hands back existing objects.
            nArowUseIndex = nArowUseIndex >= 10 ? 0 : nArowUseIndex;
            if (nArowUseIndex < ArowList.Count)
            {
                obj = ArowList[nArowUseIndex];
                nArowUseIndex = nArowUseIndex + 1;
                return obj;
            }

            // New arrows sit under the march object with a neutral local transform, so the local
            // coordinates used in StartAorwAnim are in the march's space.
            obj = GameObject.Instantiate(warMager.GetArowPre());
            obj.transform.SetParent(CurData.MarchObj.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localPosition = Vector3.zero;
            ArowList.Add(obj);
            nArowUseIndex = nArowUseIndex + 1; 
            return obj;
        }

        //获取可用飞石
        GameObject GetStoneObj()
        {
            // Same wrap-at-10 pooling as GetArowObj, applied to stones.
            nStoneUseIndex = nStoneUseIndex >= 10 ? 0 : nStoneUseIndex;
            GameObject obj = null;
            if (nStoneUseIndex < StoneList.Count)
            {
                obj = StoneList[nStoneUseIndex];
                nStoneUseIndex = nStoneUseIndex + 1;
                return obj;
            }

            obj = GameObject.Instantiate(warMager.GetStonePre());
            obj.transform.SetParent(CurData.MarchObj.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localPosition = Vector3.zero;
            StoneList.Add(obj);
            nStoneUseIndex = nStoneUseIndex + 1;
            return obj;
        }

        public void StartMangoneAnima(Vector3 vSrc, Vector3 vDest, float fTime = 0.8f)
        {
            // Scatters the impact point by up to 30 units on x and y and forces z to 0. This means
            // callers aiming at Vector3.zero get a spread of hits.
            vDest = new Vector3(UnityEngine.Random.Range(vDest.x - 30, vDest.x + 30), UnityEngine.Random.Range(vDest.y - 30, vDest.y + 30), 0);
            UnityEngine.GameObject obj = GetStoneObj();
            obj.transform.Find("Stone").gameObject.SetActive(true);
            obj.transform.Find("Hit").gameObject.SetActive(false);
            obj.SetActive(true);
            obj.transform.localPosition = vSrc;

            // Builds a four-point arc: the source, a point 40% along raised by nOffset, a point
            // 80% along raised by half as much, and the destination. For src (0,-200) and dest
            // (0,0), ignoring jitter, nOffset is 200*0.5+50 = 150, giving lifts of 150 at (0,-120)
            // and 75 at (0,-40).
            Vector3 vDir = vDest - vSrc;
            Vector3[] path = new Vector3[4];
            path[0] = vSrc;

            //路线的中间两个偏移量
            float nOffset = Mathf.Abs(vDest.y - vSrc.y) * 0.5f + 50;
            Vector3 vMid = vSrc + vDir.normalized * vDir.magnitude * 0.4f;
            obj.transform.localPosition = vMid;
            // The lift is applied in world space and then read back as localPosition. The arc
            // therefore rises along world up whatever the parent's rotation or scale.
            obj.transform.position = obj.transform.position + new Vector3(0, 1, 0) * nOffset;
            path[1] = obj.transform.localPosition;//第一个偏移量
            vMid = vSrc + vDir.normalized * vDir.magnitude * 0.8f;
            obj.transform.localPosition = vMid;
            obj.transform.position = obj.transform.position + new Vector3(0, 1, 0) * nOffset * 0.5f;
            path[2] = obj.transform.localPosition;//第二个偏移量
            path[3] = vDest;
            // Resets to the source so the tween starts there rather than at the last probe point.
            obj.transform.localPosition = vSrc;

            // Completion calls OnStoneObjAnimaComplete on the war manager's GameObject, with the
            // stone as the parameter.
            iTween.MoveTo(obj, iTween.Hash("path", path, "movetopath", false, "time", fTime, "islocal", true, "oncomplete", "OnStoneObjAnimaComplete", "oncompletetarget", warMager.gameObject, "oncompleteparams", obj, "easetype", iTween.EaseType.easeInCubic));
        }

        public void StartAorwAnim(Vector3 vSrc, Vector3 vDest, float fTime = 0.5f, string strCall = "OnArowObjAnimaComplete")
        {
            // Scatters the target by up to 20 units on x and y, with z forced to 0.
            vDest = new Vector3(UnityEngine.Random.Range(vDest.x - 20, vDest.x + 20), UnityEngine.Random.Range(vDest.y - 20, vDest.y + 20), 0);
            UnityEngine.GameObject obj = GetArowObj();
            obj.transform.Find("Arow").gameObject.SetActive(true);
            obj.transform.Find("Hit").gameObject.SetActive(false);
            obj.SetActive(true);
            obj.transform.localPosition = vSrc;

            Vector3 vDir = vDest - vSrc;
            Vector3 vDirUp = new Vector3(0, 1, 0);
            // Acos of the dot with up gives the angle from straight up in radians, from 0 to pi.
            // It is converted to degrees with 3.14 as pi, so a rightward shot gives about 90.05.
            float nAngle = Mathf.Acos(Vector3.Dot(vDir.normalized, vDirUp));
            float nAngleResult = (nAngle / 3.14f) * 180;
            // A positive z rotation turns counter-clockwise, so targets to the right need a
            // negative angle. In the example the arrow becomes -90.05 and points right.
            if (vDest.x > vSrc.x)
            {
                nAngleResult = -nAngleResult;
            }

            obj.transform.localEulerAngles = new Vector3(0, 0, nAngleResult);

            // strCall names the completion method on the war manager's GameObject. WarAnima passes
            // a different one for arrows shot back from the town.
            iTween.MoveTo(obj, iTween.Hash("position", vDest, "islocal", true, "time", fTime, "oncomplete", strCall, "oncompletetarget", warMager.gameObject, "oncompleteparams", obj, "easetype", iTween.EaseType.easeInCubic));
        }

        public void InitWar(WarMarchData March,Vector3 vpos,WarManager war,MarchManager march)
        {
            // Slots depend only on March.nDir, so they are ready before any soldier is moved.
            SetAtkPos(March.nDir);
            // Must be read before the march is moved to vpos below.
            MarchOrignalPos = March.MarchObj.transform.localPosition;
            CurData = March;
            warMager = war;
            marchmager = march;
            vPosLists.Clear();
            AnimaList.Clear();
            Anima1List.Clear();
            Anima2List.Clear();
            Anima3List.Clear();
            AnimaList.Clear();
            nCount = 0;
            MarchPre = CurData.MarchObj.transform.Find("March").gameObject;
            
            List<Vector3> vPos1 = new List<Vector3>();
            List<Vector3> vPos2 = new List<Vector3>();
            List<Vector3> vPos3 = new List<Vector3>();

            vPosLists.Add(vPos1);
            vPosLists.Add(vPos2);
            vPosLists.Add(vPos3);

            // Iterates childCount - 1 times and looks children up by the names "0", "1" and so on.
            // Those names must exist without gaps, or Find returns null and the position read
            // fails.
            for (int i = 0; i < CurData.MarchObj.transform.childCount - 1; i++)
            {
                Transform trans = CurData.MarchObj.transform.Find(i.ToString());
                nCount = nCount + 1;
                // Splits children by index: 0 to 7 into group 1, 8 to 19 into group 2 and 20
                // onward into group 3.
                if (i < 8)
                {
                    vPos1.Add(trans.position);
                    Anima1List.Add(trans.GetComponent<Animator>());
                }
                else if (i < 20)
                {
                    vPos2.Add(trans.position);
                    Anima2List.Add(trans.GetComponent<Animator>());
                }
                else
                {
                    vPos3.Add(trans.position);
                    Anima3List.Add(trans.GetComponent<Animator>());
                }
            }
            // With fewer than 9 or 21 numbered children a group would be empty, so it is seeded
            // with a clone of the previous group's last soldier. GetAnimaByAnimaList always needs
            // an element [0] to copy from, which in turn requires at least one numbered child. The
            // seed has no recorded position, so StartWar leaves it where it is.
            if (Anima2List.Count == 0) Anima2List.Add(Instantiate(Anima1List[Anima1List.Count - 1], CurData.MarchObj.transform));
            if (Anima3List.Count == 0) Anima3List.Add(Instantiate(Anima2List[Anima2List.Count - 1], CurData.MarchObj.transform));

            vDestPos = vpos;
            // Positions were recorded in world space before this move. When StartWar writes them
            // back, soldiers stay at their old world spots while the march origin jumps to the
            // target, and BeginAnima then marches them in.
            CurData.MarchObj.transform.localPosition = vpos;
            CurData.MarchObj.transform.localEulerAngles = Vector3.zero;
            StartWar();
        }

        /// <summary>
        /// Returns the existing animator at nIndex, or clones MarchPre beside element 0 and copies
        /// its position, rotation and controller. A clone is always appended at the end, whatever
        /// nIndex is, so indices line up only when callers ask one past the current count. An
        /// unknown group number returns null.
        /// </summary>
        Animator GetAnimaByAnimaList(int nAnima, int nIndex)
        {
            switch (nAnima)
            {
                case 1:
                    if (nIndex < Anima1List.Count)
                    {
                        return Anima1List[nIndex];
                    }

                    GameObject obj1 = GameObject.Instantiate(MarchPre);
                    obj1.transform.SetParent(Anima1List[0].transform.parent);
                    obj1.transform.position = Anima1List[0].transform.position;
                    obj1.transform.localEulerAngles = Anima1List[0].transform.localEulerAngles;
                    obj1.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    obj1.SetActive(true);
                    Animator ani1 = obj1.GetComponent<Animator>();
                    ani1.runtimeAnimatorController = Anima1List[0].runtimeAnimatorController;
                    Anima1List.Add(ani1);
                    return ani1;

                case 2:
                    if (nIndex < Anima2List.Count)
                    {
                        return Anima2List[nIndex];
                    }

                    GameObject obj2 = GameObject.Instantiate(MarchPre);
                    obj2.transform.SetParent(Anima2List[0].transform.parent);
                    obj2.transform.position = Anima2List[0].transform.position;
                    obj2.transform.localEulerAngles = Anima2List[0].transform.localEulerAngles;
                    obj2.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    obj2.SetActive(true);
                    Animator ani2 = obj2.GetComponent<Animator>();
                    ani2.runtimeAnimatorController = Anima2List[0].runtimeAnimatorController;
                    Anima2List.Add(ani2);
                    return ani2;

                case 3:
                    if (nIndex < Anima3List.Count)
                    {
                        return Anima3List[nIndex];
                    }

                    GameObject obj3 = GameObject.Instantiate(MarchPre);
                    obj3.transform.SetParent(Anima3List[0].transform.parent);
                    obj3.transform.position = Anima3List[0].transform.position;
                    obj3.transform.localEulerAngles = Anima3List[0].transform.localEulerAngles;
                    obj3.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    obj3.SetActive(true);
                    Animator ani3 = obj3.GetComponent<Animator>();
                    ani3.runtimeAnimatorController = Anima3List[0].runtimeAnimatorController;
                    Anima3List.Add(ani3);
                    return ani3;
            }

            return null;
        }

        /// <summary>
        /// Adds eight close-combat slots from warMager.vPosArray: nStart, then nStart+1, nStart-1,
        /// +2, -2, +3, -3 and +4, wrapped into 0 to 15. For nStart 15 the order is 15, 0, 14, 1,
        /// 13, 2, 12, 3. vPosArray therefore needs at least 16 entries.
        /// </summary>
        void SetCloseCombatPos(int nStart,ref List<AtkDirData> dirlist)
        {
            int nIndex = 1;
            AtkDirData data = new AtkDirData();
            data.vPos = warMager.vPosArray[nStart];
            // The quarter of the ring picks the facing: slots 0 to 3 get 8, 4 to 7 get 6, 8 to 11
            // get 1 and 12 to 15 get 3.
            switch(nStart / 4) {
                case 0:
                    data.nDir = 8;
                    break;
                case 1:
                    data.nDir = 6;
                    break;
                case 2:
                    data.nDir = 1;
                    break;
                case 3:
                    data.nDir = 3;
                    break;
            }
            dirlist.Add(data);

            for (int i = 1; i < 8; i+=2)
            {
                data = new AtkDirData();
                int nStep = nStart + nIndex;
                // A single subtraction is enough, since nStart is at most 15 and the offset at
                // most 4.
                nStep = nStep > 15 ? nStep - 16 : nStep;
                data.vPos = warMager.vPosArray[nStep];
                switch (nStep / 4)
                {
                    case 0:
                        data.nDir = 8;
                        break;
                    case 1:
                        data.nDir = 6;
                        break;
                    case 2:
                        data.nDir = 1;
                        break;
                    case 3:
                        data.nDir = 3;
                        break;
                }

                dirlist.Add(data);

                // The last pass adds only +4, which brings the total to exactly eight entries.
                if (i == 7)
                    break;

                nIndex = -nIndex;
                nStep = nStart + nIndex;
                nStep = nStep < 0 ? 16 + nStep : nStep;
                data = new AtkDirData();
                data.vPos = warMager.vPosArray[nStep];
                switch (nStep / 4)
                {
                    case 0:
                        data.nDir = 8;
                        break;
                    case 1:
                        data.nDir = 6;
                        break;
                    case 2:
                        data.nDir = 1;
                        break;
                    case 3:
                        data.nDir = 3;
                        break;
                }

                dirlist.Add(data);

                nIndex = -nIndex;
                nIndex += 1;
            }


        }

        IEnumerator BeginAnima()
        {
            List<AtkDirData> dirlist = new List<AtkDirData>();
            // Maps each supported direction to a starting slot. Direction 5 or any other value
            // leaves dirlist empty, and the cavalry loop below then fails on dirlist[i].
            switch (CurData.nDir)
            {
                case 0:
                    SetCloseCombatPos(7, ref dirlist);
                    break;
                case 1:
                    SetCloseCombatPos(9, ref dirlist);
                    break;
                case 2:
                    SetCloseCombatPos(11, ref dirlist);
                    break;
                case 3:
                    SetCloseCombatPos(13, ref dirlist);
                    break;
                case 4:
                    SetCloseCombatPos(15, ref dirlist);
                    break;
                case 6:
                    SetCloseCombatPos(5, ref dirlist);
                    break;
                case 7:
                    SetCloseCombatPos(3, ref dirlist);
                    break;
                case 8:
                    SetCloseCombatPos(1, ref dirlist);
                    break;
            }


            FunParms parm = null;
            // All eight cavalry start together, with a random 0.1 to 0.2 s delay and a 1 to 1.5 s
            // run. They play the run clip for nCurDir at speed 4 and start the smoke effect.
            for (int i = 0; i < 8; i++)
            {
                parm = new FunParms();
                parm.anima = GetAnimaByAnimaList(1, i);
                parm.nDir = dirlist[i].nDir;
                parm.data = this;
                parm.anima.Play(MathScr.RunAnimaArray[nCurDir], 0);
                parm.anima.transform.transform.GetComponent<MarchObjCtr>().StartAnima(2, nCurDir, marchmager.GetSmoke());
                parm.anima.speed = 4;

                parm.animatype = AnimaType.CavalryMarch;

                // The completion callback receives a FunParms carrying this WarData, the soldier
                // type and the slot's facing, so the war manager can turn the soldier into an
                // attacker.
                iTween.MoveTo(parm.anima.gameObject, iTween.Hash("position", dirlist[i].vPos, "delay", UnityEngine.Random.Range(0.1f, 0.2f), "islocal", true, "time", UnityEngine.Random.Range(1.0f, 1.5f), "oncomplete", "AnimaCompeteCallBack", "oncompletetarget", warMager.gameObject, "oncompleteparams", parm, "easetype", iTween.EaseType.easeInCubic));
            }

            yield return new WaitForSeconds(0.1f);

            // Bowmen go from slot 11 down to 0, one every 0.3 s, so the last starts about 3.3 s
            // after the first. They move at a constant 40 units per second.
            for (int i = 11; i >= 0; i--)
            {
                parm = new FunParms();
                parm.animatype = AnimaType.BowMarch;
                parm.anima = GetAnimaByAnimaList(2, i);
                int nNextDir = MathScr.GetDir(parm.anima.transform.localPosition, vPosArray1[i]);
                // Directions 6 to 8 are shown as 1 to 3 mirrored by a 180 degree Y turn. Values up
                // to 5 index RunAnimaArray directly.
                if (nNextDir > 5)
                {
                    parm.anima.transform.localEulerAngles = new Vector3(0, 180, 0);
                    nNextDir = nNextDir - 5;
                }
                else
                {
                    parm.anima.transform.localEulerAngles = Vector3.zero;
                }
                parm.data = this;
                parm.anima.Play(MathScr.RunAnimaArray[nNextDir], 0);
                iTween.MoveTo(parm.anima.gameObject, iTween.Hash("position", vPosArray1[i], "islocal", true, "speed", 40, "oncomplete", "AnimaCompeteCallBack", "oncompletetarget", warMager.gameObject, "oncompleteparams", parm, "easetype", iTween.EaseType.linear));

                yield return new WaitForSeconds(0.3f);
            }

            // Siege units start 0.5 s after the last bowman, all three at once.
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < 3; i++)
            {
                parm = new FunParms();
                parm.anima = GetAnimaByAnimaList(3, i);
                int nNextDir = MathScr.GetDir(parm.anima.transform.localPosition, vPosArray2[i]);
                if (nNextDir > 5)
                {
                    parm.anima.transform.localEulerAngles = new Vector3(0, 180, 0);
                    nNextDir = nNextDir - 5;
                }
                else
                    parm.anima.transform.localEulerAngles = Vector3.zero;

                parm.animatype = AnimaType.MangoneMarch;
                parm.data = this;
                parm.anima.Play(MathScr.RunAnimaArray[nNextDir], 0);

                iTween.MoveTo(parm.anima.gameObject, iTween.Hash("position", vPosArray2[i], "islocal", true, "speed", 40.0f, "oncomplete", "AnimaCompeteCallBack", "oncompletetarget", warMager.gameObject, "oncompleteparams", parm, "easetype", iTween.EaseType.linear));
            }
        }

        /// <summary>
        /// Directions of 5 or more are mirrored, so for example 6 becomes 1 with a 180 degree Y
        /// turn, and every soldier takes the same facing.
        /// </summary>
        void StartWar()
        {
            Vector3 vPosition = Vector3.zero;
            nCurDir = CurData.nDir;
            if (CurData.nDir >= 5)
            {
                vPosition.y = 180;//调整角度
                nCurDir = CurData.nDir - 5;
            }

            // Bounded by both counts, so seeded or cloned soldiers without a recorded position are
            // not moved.
            for (int i = 0; i < Anima1List.Count && i < vPosLists[0].Count; i++)
            {
                Anima1List[i].transform.position = vPosLists[0][i];
                Anima1List[i].transform.localEulerAngles = vPosition;
            }

            for (int i = 0; i < Anima2List.Count && i < vPosLists[1].Count; i++)
            {
                Anima2List[i].transform.position = vPosLists[1][i];
                Anima2List[i].transform.localEulerAngles = vPosition;
            }

            for (int i = 0; i < Anima3List.Count && i < vPosLists[2].Count; i++)
            {
                Anima3List[i].transform.position = vPosLists[2][i];
                Anima3List[i].transform.localEulerAngles = vPosition;
            }

            // BeginAnima is not awaited. WarAnima runs alongside it and waits 1 s before its first
            // round.
            StartCoroutine(BeginAnima());
            bBattle = true;
            nStartBattleTime = Time.unscaledTime;
            bFireShown = false;
            StartCoroutine(WarAnima());
        }

        List<int> AtkSort = new List<int>();
        IEnumerator WarAnima()
        {
            yield return new WaitForSeconds(1.0f);

            int nTime = 0;
            int nTotal = 10;
            int nDieAnima = 0;
            WarData data = this;

            Util.CallMethod("audio", "playsound", "gun_new");
            float fStartTime = Time.time;
            // Ends normally only when bBattle is false and the server time has reached StartTime.
            // It also stops after 20 scaled seconds or once AtkList is empty.
            while (bBattle || marchmager.GetCurServerTime() < data.CurData.StartTime)//判断部队返回的战斗状态并且是否到了战斗结束时间
            {
                if ((Time.time - fStartTime) > 20)
                {
                    break;
                }

                // Spawns the fire once, more than 6 unscaled seconds in. It is placed at the
                // march's position under the march's parent with z -19, and it destroys itself
                // after 12 s.
                if (!bFireShown && FireObj == null && (Time.unscaledTime - nStartBattleTime) > 6)
                {
                    bFireShown = true;
                    GameObject obj = Resources.Load("fire") as GameObject;
                    FireObj = GameObject.Instantiate(obj);
                    FireObj.transform.SetParent(data.CurData.MarchObj.transform.parent);
                    Vector3 vPos = data.CurData.MarchObj.transform.localPosition;
                    vPos.z = -19;
                    FireObj.transform.localPosition = vPos;
                    FireObj.transform.localScale = Vector3.one;
                    Destroy(FireObj, 12);                    
                    obj = null;
                    Util.CallMethod("audio", "playsound", "xinshou_fire");
                }

                // Rounds with no attackers only wait 0.1 s and do not advance nTime.
                if (data.AtkList.Count > 0)//判断是否有人被打 有人被打死的判定
                {
                    if (nDieAnima == 0)
                    {
                        // With nTotal 10, the first kill wave fires once nTime reaches 4 (0.4 >
                        // 0.3; 0.3 is not). The second wave below fires at 7 (0.7 > 0.6). Each
                        // wave runs once.
                        float fPorcent = (float)nTime / (float)nTotal;
                        if (fPorcent > 0.3f)
                        {
                            nDieAnima = nDieAnima + 1;
                            // The upper bound is exclusive. With 12 attackers, Range(1,4) removes
                            // 1 to 3 soldiers.
                            int nCount = UnityEngine.Random.Range(1, data.AtkList.Count / 3);
                            Util.Log("Die Count " + nCount.ToString());
                            for (int i = 0; i < nCount; i++)
                            {
                                if (data.AtkList.Count == 0)
                                    break;
                                int nAnimaIndex = UnityEngine.Random.Range(0, data.AtkList.Count);
                                if (nAnimaIndex < data.AtkList.Count)
                                {
                                    SoilderData tmpAtkdata = data.AtkList[nAnimaIndex];
                                    // Entries whose animator is gone are dropped without a pause,
                                    // but they still use up one of this wave's kills.
                                    if (tmpAtkdata.anima == null)
                                    {
                                        data.AtkList.RemoveAt(nAnimaIndex);
                                        continue;
                                    }
                                    Destroy(tmpAtkdata.anima.gameObject);
                                    data.AtkList.RemoveAt(nAnimaIndex);
                                    // Kills are spaced 0.5 s apart. AtkList shrinks each time,
                                    // which is why the index is redrawn every iteration.
                                    yield return new WaitForSeconds(0.5f);
                                }
                            }
                        }
                    }
                    else if (nDieAnima == 1)
                    {
                        float fPorcent = (float)nTime / (float)nTotal;
                        if (fPorcent > 0.6f)
                        {
                            nDieAnima = nDieAnima + 1;
                            int nCount = UnityEngine.Random.Range(1, data.AtkList.Count / 3);
                            Util.Log("Die Count " + nCount.ToString());
                            for (int i = 0; i < nCount; i++)
                            {
                                if (data.AtkList.Count == 0)
                                    break;
                                int nAnimaIndex = UnityEngine.Random.Range(0, data.AtkList.Count);
                                if (nAnimaIndex < data.AtkList.Count)
                                {
                                    SoilderData tmpAtkdata = data.AtkList[nAnimaIndex];
                                    if (tmpAtkdata.anima == null)
                                    {
                                        data.AtkList.RemoveAt(nAnimaIndex);
                                        continue;
                                    }
                                    Destroy(tmpAtkdata.anima.gameObject);
                                    data.AtkList.RemoveAt(nAnimaIndex);
                                    yield return new WaitForSeconds(0.5f);
                                }
                            }
                        }
                    }

                    if (data.AtkList.Count == 0)
                        break;

                    int nCount4 = 0;
                    AtkSort.Clear();
                    // Picks between Count/5*4 and Count-1 distinct attacker indices, using integer
                    // division first. For example 10 attackers give 8 or 9, and 7 give 4 to 6. The
                    // count is always below Count, so the rejection sampling below always
                    // finishes.
                    nCount4 = UnityEngine.Random.Range(data.AtkList.Count / 5 * 4, data.AtkList.Count);
                    for (int i = 0; i < nCount4; )
                    {
                        int AtkIndex = UnityEngine.Random.Range(0, data.AtkList.Count);
                        if (AtkSort.Contains(AtkIndex))
                        {
                            continue;
                        }

                        i = i + 1;
                        AtkSort.Add(AtkIndex);
                    }

                    for (int i = 0; i < AtkSort.Count; i++)
                    {
                        int nAnimaIndex = AtkSort[i];
                        // AtkList is not changed during this loop, so the check only guards stale
                        // sampling.
                        if (nAnimaIndex < data.AtkList.Count)
                        {
                            SoilderData tmpAtkdata = data.AtkList[nAnimaIndex];
                            if (tmpAtkdata.anima == null)
                            {
                                Util.Log("Something is null by AtkList");
                                continue;
                            }
                            // The attack clip is chosen by the facing stored with each attacker.
                            tmpAtkdata.anima.Play(MathScr.AtkAnimaArray[(int)tmpAtkdata.nDir], 0);
                            switch (tmpAtkdata.type)
                            {
                                case AnimaType.BowMarch:
                                    // Arrows and stones aim at the march's local origin, which
                                    // InitWar placed on the target, with jitter added by the Start
                                    // methods.
                                    data.StartAorwAnim(tmpAtkdata.anima.transform.localPosition, Vector3.zero);
                                    break;
                                case AnimaType.MangoneMarch:
                                    data.StartMangoneAnima(tmpAtkdata.anima.transform.localPosition, Vector3.zero);
                                    break;
                                case AnimaType.CavalryMarch:
                                    // Cavalry get a melee effect from the march manager instead of
                                    // a projectile.
                                    tmpAtkdata.anima.transform.transform.GetComponent<MarchObjCtr>().StartAnima(1, (int)tmpAtkdata.nDir, marchmager.GetKnife());
                                    break;
                            }
                            // Every attacker also receives a return arrow from near the origin,
                            // completed through the separate OnArowObjFromTownAnimaComplete
                            // callback.
                            data.StartAorwAnim(new Vector3(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20), 0), tmpAtkdata.anima.transform.localPosition, 0.5f, "OnArowObjFromTownAnimaComplete");
                            yield return new WaitForSeconds(0.1f);
                        }
                    }

                    // One step per round with attackers. This drives the 30% and 60% kill waves.
                    nTime = nTime + 1;
                }

                yield return new WaitForSeconds(0.1f);
            }

            ReturnBack();
        }

        /// <summary>
        /// Stops both battle sounds and closes the war by the march's bind id before deciding what
        /// happens to the march.
        /// </summary>
        void ReturnBack()
        {
            Util.CallMethod("audio", "clearsound", "gun_new");
            Util.CallMethod("audio", "clearsound", "xinshou_fire");

            //主动关闭攻击大任务
            warMager.EndWar(CurData.nMarchbindid);
            

            // bBattle is still true only if the loop left through the 20 s cap or an empty
            // AtkList, since no yield happens between the loop and here.
            if (bBattle)//手动结束战斗
            {
                Destroy(CurData.MarchObj);
                return;
            }

            // Surviving attackers and the recorded start position are handed to the march's own
            // return animation.
            CurData.BackToHomeAnima(marchmager, AtkList, MarchOrignalPos);

        }

        /// <summary>
        /// Only the march object is destroyed. This component stays, and a live FireObj, parented
        /// elsewhere, still expires on its 12 s timer.
        /// </summary>
        public void DestroyMe()//销毁当前对象
        {
            if (CurData != null && CurData.MarchObj != null)
            {
                Destroy(CurData.MarchObj);
            }
        }
    }
}
