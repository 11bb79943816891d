/*
 * Tracks the war animations of marches, keyed by march bind id, and precomputes 16 soldier slot
 * offsets when the component wakes. AddWar attaches a WarData component to a march object and
 * registers it. AnimaCompeteCallBack turns an arriving soldier's animation into an attack and
 * records it in the war's AtkList. The arrow and stone prefabs are loaded on first request, and
 * the hit callbacks hide the projectile, show its hit effect, then deactivate the object after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LuaFramework
{
    public class WarManager : Base
    {
        /// <summary>
        /// Each entry's WarData lives on its march object, so removing an entry alone leaves that
        /// object in the scene.
        /// </summary>
        Dictionary<int, WarData> WarList = new Dictionary<int, WarData>();
        public Vector3[] vPosArray;
        float fTestH = 80;
        float fTestW = 95;//95
        float fTestOffset = 30;
        //管理人数
        int nCount;


        private GameObject ArowPre;//箭
        private GameObject StonePre; //神兵神器
        void Awake()
        {
            // Fills vPosArray before any war can read slot positions.
            TestRefresh();
        }

        //大跳转先清除有的行军
        public void ResetWarMarch()
        {
            // Calls DestroyMe on each WarData, while ClearWar destroys the GameObjects directly.
            foreach (KeyValuePair<int, WarData> kvp in WarList)
            {
                kvp.Value.DestroyMe();
            }
            WarList.Clear();
        }

        void TestRefresh()
        {
            float fY = 45;//士兵高度

            // Four groups of four slots. Each group starts at one point around the centre and
            // steps 30 units diagonally inward. For the first group, the start is (0, 80+45), and
            // the direction (-1,-1) normalizes to about (-0.707,-0.707), so slot 1 is about
            // (-21.2, 103.8).
            vPosArray = new Vector3[4 * 4];
            Vector3 vstep = new Vector3(0, fTestH + fY, 0);
            Vector3 vsrc = Vector3.zero;
            vsrc.x = -1;
            vsrc.y = -1;
            for (int i = 0; i < 4; i++)
            {
                vPosArray[i] = vstep + (vsrc.normalized * fTestOffset * i);
            }

            vstep.y = 0 + fY;
            vstep.x = -fTestW;
            vsrc.x = 1;
            vsrc.y = -1;
            for (int i = 0; i < 4; i++)
            {
                vPosArray[i + 4] = vstep + vsrc.normalized * fTestOffset * i;
            }

            vstep.x = 0;
            vstep.y = -fTestH + fY;
            vsrc.x = 1;
            vsrc.y = 1;
            for (int i = 0; i < 4; i++)
            {
                vPosArray[i + 8] = vstep + vsrc.normalized * fTestOffset * i;
            }

            vstep.x = fTestW;
            vstep.y = 0 + fY;
            vsrc.x = -1;
            vsrc.y = 1;
            for (int i = 0; i < 4; i++)
            {
                vPosArray[i + 12] = vstep + vsrc.normalized * fTestOffset * i;
            }
        }

        public WarData GetWarData(int nID)
        {
            if (WarList.ContainsKey(nID))
            {
                return WarList[nID];
            }
            return null;
        }

        public void ClearWar()
        {
            foreach (KeyValuePair<int, WarData> kvp in WarList)
            {
                GameObject.Destroy(kvp.Value.gameObject);
            }
            WarList.Clear();
        }

        /// <summary>
        /// Only unregisters the id and does not destroy the object.
        /// </summary>
        public void EndWar(int nID)
        {
            if (WarList.ContainsKey(nID))
            {
                WarList.Remove(nID);
            }
        }

        public GameObject GetArowPre()
        {
            // Loads the prefab lazily and caches it. If the load returns null, the next call tries
            // again.
            if (ArowPre == null)
            {
                ArowPre = Resources.Load("Arow") as GameObject;
            }
            return ArowPre;
        }


        public GameObject GetStonePre()
        {
            if (StonePre == null)
            {
                StonePre = Resources.Load("Stone") as GameObject;
            }
            return StonePre;
        }


        public void AnimaCompeteCallBack(FunParms data)
        {
            // A march that is not in battle and whose start time has passed on the server clock is
            // destroyed without recording an attack.
            if (!data.data.bBattle)
            {
                if (marchmager.GetCurServerTime() > data.data.CurData.StartTime)
                {
                    GameObject.Destroy(data.data.CurData.MarchObj);
                    return;
                }
            }

            int nDir = data.data.nCurDir;
            int nWarDir = data.data.CurData.nDir;

            if (data.animatype == AnimaType.BowMarch)
            {
                data.anima.Play(MathScr.AtkAnimaArray[data.data.nCurDir], 0);
                // The arrow animation reports back through the method name OnArowObjAnimaComplete
                // on this class.
                data.data.StartAorwAnim(data.anima.gameObject.transform.localPosition, Vector3.zero, 0.5f, "OnArowObjAnimaComplete");
            }
            else if (data.animatype == AnimaType.MangoneMarch)
            {
                data.anima.Play(MathScr.AtkAnimaArray[data.data.nCurDir], 0);
                data.data.StartMangoneAnima(data.anima.gameObject.transform.localPosition, Vector3.zero, 0.8f);
            }
            else if (data.animatype == AnimaType.FootMarch)
            {
                MarchObjCtr knifectr = data.anima.gameObject.transform.GetComponent<MarchObjCtr>();
                knifectr.HideAnima(2);

                nWarDir = data.nDir;
                nDir = data.nDir;
                // The animation index folds directions above 5 down by 5, while nWarDir keeps the
                // raw value for mirroring. For example, 7 plays attack animation 2 and is flipped,
                // and 5 plays animation 5 and is also flipped.
                nDir = nDir > 5 ? nDir - 5 : nDir;
                data.anima.Play(MathScr.AtkAnimaArray[nDir], 0);
                knifectr.StartAnima(1, nDir, marchmager.GetKnife());
            }

            SoilderData add = new SoilderData();
            data.anima.speed = 1.0f;
            add.anima = data.anima;
            add.nDir = (AnimaDir)nDir;
            add.type = data.animatype;
            data.data.AtkList.Add(add);

            Vector3 WarEuler = Vector3.zero;

            // Directions 5 and above mirror the soldier by turning it 180 degrees around Y.
            if (nWarDir >= 5)
            {
                WarEuler.y = 180;
            }
            data.anima.transform.localEulerAngles = WarEuler;
        }


        public void AddWar(WarMarchData March, Vector3 Dest)
        {
            // When a war already exists for this id, the incoming march is destroyed rather than
            // replacing the war.
            if (WarList.ContainsKey(March.nMarchbindid))
            {
                March.DestroyMe();
                return;
            }

            WarData add = March.MarchObj.AddComponent<WarData>();
            // The WarData receives this manager so that it can call back into it, for example
            // through CreateCoroutine.
            add.InitWar(March, Dest, this, marchmager);
            March.MarchObj.SetActive(true);
            WarList.Add(March.nMarchbindid, add);
        }

        public void CreateCoroutine(IEnumerator act)
        {
            // The coroutine runs on this component, so callers that are not components can still
            // schedule work.
            StartCoroutine(act);
        }

        public void OnArowObjAnimaComplete(GameObject obj)
        {
            GameObject go = obj.transform.FindChild("Arow").gameObject;
            go.SetActive(false);
            GameObject go1 = obj.transform.FindChild("Hit").gameObject;
            go1.SetActive(true);

            // The null check covers an object destroyed before the 0.3 second timer fires.
            TimerManager.Add(0.3f, (object p) =>
            {
                if (obj != null)
                    obj.SetActive(false);
            }, null);
        }

        public void OnArowObjFromTownAnimaComplete(GameObject obj)
        {
            if (obj != null)
                obj.SetActive(false);
        }
        public void OnStoneObjAnimaComplete(GameObject obj)
        {
            GameObject go = obj.transform.FindChild("Stone").gameObject;
            go.SetActive(false);
            GameObject go1 = obj.transform.FindChild("Hit").gameObject;
            go1.SetActive(true);
            // The stone's hit effect stays visible longer than the arrow's, for 0.7 seconds
            // instead of 0.3.
            TimerManager.Add(0.7f, (object p) =>
            {
                if (obj != null)
                    obj.SetActive(false);
            }, null);
        }

    }
}
