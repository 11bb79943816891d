/*
 * Holds one march route between two map cells and moves march objects along it. Grid coordinates
 * identify the route, and local positions drive the tweens. LineScr keeps the route's
 * WarMarchData. CreateNewMarchObj builds or refreshes a march from a server table and places it
 * where it should be at NowTime. AddNewMarchiObj attaches an existing march for its remaining
 * time.
 */
using UnityEngine;
using System.Collections;

namespace LuaFramework
{
	public  class WarLineData  {

		public Vector3 vSrcPos;
		
		public Vector3 vDestPos;

        public int nSrcX;

        public int nSrcY;

        public int nDestX;

        public int nDestY;

        public LineAnima LineScr = null;

        public WarLineData () 
		{
			
		}

		/// <summary>
		/// Matches the exact direction only; swapped source and destination give false.
		/// </summary>
		public bool IsMe(int nSx , int nSy , int nDx , int nDy)
		{
			return ((nSx== nSrcX)&&(nSy == nSrcY)&&(nDestX == nDx)&&(nDestY == nDy));
		}

		public void AddNewMarchiObj(WarMarchData data,long nowtime)
		{
			LineScr.AddMarchData (data);

			Vector3 normal = vDestPos - vSrcPos;

			float fDelta = normal.magnitude;

			fDelta = fDelta < 0 ? 0 : fDelta;

			// Times are in milliseconds, so speed is units per second: 200 units over 4000 ms
			// gives 50.
			data.fSpeed = fDelta / ((float)(data.EndTime-data.StartTime)) * 1000f;

			LineScr.setSpeed (data.fSpeed);
			Vector3 Vn1 = Vector3.left;

			Vector3 Vn = normal.normalized;

			float d = Vector3.Dot (Vn1, Vn);



			// The angle to Vector3.left comes from acos, so it spans 0–180 degrees; it is negated
			// when the destination lies above the source, to separate upward from downward routes.
			d = Mathf.Acos (Vector3.Dot (Vn, Vn1));

		    d = (d / 3.14f)*180.0f;



			if (vDestPos.y > vSrcPos.y) 
			{
				d *= -1;
			}
			vDestPos.z = -32;
			data.MarchObj.SetActive (true);
			// Linear move in local space over the remaining EndTime - nowtime, converted to
			// seconds, to the destination at z -32.
			iTween.MoveTo (data.MarchObj, iTween.Hash ("position", vDestPos,"islocal",true,"time",((data.EndTime-nowtime)*0.001f),"easetype",iTween.EaseType.linear));
			data.PlayAnima(d,LineScr.GetMarchManager());
		}

        public void CreateNewMarchObj(Hashtable hash, long NowTime,Transform ParentTrans,GameObject Marchpre)
        {
	        if (LineScr == null) 
			{
				return ;
			}

            int nMarchId = System.Convert.ToInt32(hash["march_id"]);

            WarMarchData wmd = LineScr.GetMarchData(nMarchId);
			if(wmd==null)
			{
                wmd = new WarMarchData();
                wmd.MarchObj = UnityEngine.GameObject.Instantiate(Marchpre) as GameObject;
                wmd.MarchObj.name = nMarchId.ToString();

                // Moves the clone just before the parent's previous last child: with 5 children it
                // gets index 4, so that child stays last.
                int iChildIndex = ParentTrans.childCount;
                wmd.MarchObj.transform.SetParent(ParentTrans);
                wmd.MarchObj.transform.SetSiblingIndex(iChildIndex - 1);
                wmd.MarchObj.transform.localScale = Vector3.one;
                wmd.nMarchID = nMarchId;
                Vector3 vStartPos = vSrcPos;
                vStartPos.z = -32;
                wmd.MarchObj.transform.localPosition = vStartPos;

                LineScr.AddMarchData(wmd);
                

            }

            wmd.nMarchbindid = System.Convert.ToInt32(hash["march_bindid"]);


			wmd.nMarchType = System.Convert.ToByte (hash ["march_type"]);

            wmd.nSrcY = System.Convert.ToInt32(hash["src_y"]);

            wmd.nSrcX = System.Convert.ToInt32(hash["src_x"]);

            wmd.nDestY = System.Convert.ToInt32(hash["dst_y"]);

            wmd.nDestX = System.Convert.ToInt32(hash["dst_x"]);

            wmd.nOwnID = System.Convert.ToInt64(hash["owner"]);

            // A march with equal source and destination cells keeps its refreshed fields but is
            // not placed or animated.
            if (wmd.nSrcX == wmd.nDestX && wmd.nSrcY == wmd.nDestY)
                return;

            Hashtable allianceHash = (Hashtable)hash["alliance"];

            wmd.nAllianceID = System.Convert.ToInt32(allianceHash["id"]);

			Vector3 normal = vDestPos - vSrcPos;
			float fCurLen = 0.0f;

			Vector3 vOutPos;

            Vector3 Vn1 = Vector3.left;

            Vector3 Vn = normal.normalized;

            float d = Vector3.Dot(Vn1, Vn);
            d = Mathf.Acos(Vector3.Dot(Vn, Vn1));

            d = (d / 3.14f) * 180.0f;

            if (vDestPos.y > vSrcPos.y)
            {
                d *= -1;
            }

            wmd.vSrcPos = vSrcPos;
            wmd.vDestPos = vDestPos;
			wmd.bFlag = true;

            wmd.nOccupyType = System.Convert.ToUInt16(hash["occupy_type"]);


			float fDelta = normal.magnitude;

			fDelta = fDelta < 0 ? normal.magnitude  : fDelta;

			wmd.nMarchID = nMarchId;

            wmd.StartTime = System.Convert.ToInt64(hash["prog_start"]);

            wmd.EndTime = System.Convert.ToInt64(hash["prog_end"]);

			wmd.fSpeed = fDelta / (((float)(wmd.EndTime-wmd.StartTime))*0.001f);

			LineScr.setSpeed (wmd.fSpeed);

			Util.Log("marchtime "+((wmd.EndTime-wmd.StartTime)).ToString(),true,false,"<color=#ffffff>");

			Util.Log("time offset "+((NowTime-wmd.StartTime)).ToString(),true,false,"<color=#ffffff>");

			// Elapsed fraction of travel time times route length, clamped to [0, length]: 1000 of
			// 4000 ms on a 200-unit route puts the march 50 units from the source.
			fCurLen =((float)((NowTime-wmd.StartTime)))/((float)(wmd.EndTime - wmd.StartTime))*fDelta;

			fCurLen = (fCurLen < 0) ? 0 : fCurLen;  

			fCurLen = (fCurLen > fDelta) ? fDelta : fCurLen;

			vOutPos = vSrcPos + (normal.normalized *fCurLen);

			vOutPos.z = -32;
			wmd.MarchObj.transform.localPosition = vOutPos;

			vDestPos.z = -32;

            wmd.MarchObj.SetActive(true);


            // Tweened by speed rather than time, so the march covers the remaining distance at
            // fSpeed.
            iTween.MoveTo(wmd.MarchObj, iTween.Hash("position", vDestPos, "islocal", true, "speed", (wmd.fSpeed), "easetype", iTween.EaseType.linear));

            wmd.PlayAnima(d,LineScr.GetMarchManager());
        }
	}
}
