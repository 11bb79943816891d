/*
 * Static helpers sharing two pieces of state: eight animation-hash arrays that stay null until
 * InitAnimaHash fills them, and a StringBuilder reused by GetPath. GetDir turns a source-to-target
 * vector into an angle, and SetDir buckets that angle into a facing index usable with the hash
 * arrays (0–4) and with GetChildDir. The IsInRect overloads and GetCrossPt rest on one
 * segment-intersection routine to test points against a four-corner shape. Other methods convert
 * between world positions and several integer grids, pack UV orders into a byte, and format
 * durations.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class MathScr : MonoBehaviour {

	/// <summary>
	/// Each array holds five state hashes indexed 0 up, 1 left-up, 2 left, 3 left-down, 4 down,
	/// matching the indexes SetDir returns for those facings.
	/// </summary>
	public static int[] RunAnimaArray;
	public static int[] AtkAnimaArray;
	public static int[] DieAnimaArray;
	public static int[] FadeAnimaArray;
	public static int[] IdleAnimaArray;
	public static int[] ActAnimaArray;
	public static int[] WorkAnimaArray;
	public static int[] BackAnimaArray;
	static StringBuilder strBuilder = new StringBuilder ();
	
	/// <summary>
	/// Allocates new arrays on every call, so any references copied out earlier keep pointing at
	/// the old arrays.
	/// </summary>
	public static void InitAnimaHash()
	{
		RunAnimaArray = new int[5];
		AtkAnimaArray = new int[5];
		DieAnimaArray = new int[5];
		FadeAnimaArray = new int[5];
		IdleAnimaArray = new int[5];
		ActAnimaArray = new int[5];
		WorkAnimaArray = new int[5];
		BackAnimaArray = new int[5];
		BackAnimaArray [0] = Animator.StringToHash ("Base Layer.GoBackUp");
		BackAnimaArray [1] = Animator.StringToHash ("Base Layer.GoBackLeftUp");
		BackAnimaArray [2] = Animator.StringToHash ("Base Layer.GoBackLeft");
		BackAnimaArray [3] = Animator.StringToHash ("Base Layer.GoBackLeftDown");
		BackAnimaArray [4] = Animator.StringToHash ("Base Layer.GoBackDown");
		ActAnimaArray [0] = Animator.StringToHash ("Base Layer.ActUp");
		ActAnimaArray [1] = Animator.StringToHash ("Base Layer.ActLeftUp");
		ActAnimaArray [2] = Animator.StringToHash ("Base Layer.ActLeft");
		ActAnimaArray [3] = Animator.StringToHash ("Base Layer.ActLeftDown");
		ActAnimaArray [4] = Animator.StringToHash ("Base Layer.ActDown");
		WorkAnimaArray [0] = Animator.StringToHash ("Base Layer.WorkUp");
		WorkAnimaArray [1] = Animator.StringToHash ("Base Layer.WorkLeftUp");
		WorkAnimaArray [2] = Animator.StringToHash ("Base Layer.WorkLeft");
		WorkAnimaArray [3] = Animator.StringToHash ("Base Layer.WorkLeftDown");
		WorkAnimaArray [4] = Animator.StringToHash ("Base Layer.WorkDown");
		RunAnimaArray [0] = Animator.StringToHash ("Base Layer.Up");
		RunAnimaArray [1] = Animator.StringToHash ("Base Layer.LeftUp");
		RunAnimaArray [2] = Animator.StringToHash ("Base Layer.Left");
		RunAnimaArray [3] = Animator.StringToHash ("Base Layer.LeftDown");
		RunAnimaArray [4] = Animator.StringToHash ("Base Layer.Down");
		AtkAnimaArray [0] = Animator.StringToHash ("Base Layer.AtkUp");
		AtkAnimaArray [1] = Animator.StringToHash ("Base Layer.AtkLeftUp");
		AtkAnimaArray [2] = Animator.StringToHash ("Base Layer.AtkLeft");
		AtkAnimaArray [3] = Animator.StringToHash ("Base Layer.AtkLeftDown");
		AtkAnimaArray [4] = Animator.StringToHash ("Base Layer.AtkDown");
		
		DieAnimaArray [0] = Animator.StringToHash ("Base Layer.DieUp");
		DieAnimaArray [1] = Animator.StringToHash ("Base Layer.DieLeftUp");
		DieAnimaArray [2] = Animator.StringToHash ("Base Layer.DieLeft");
		DieAnimaArray [3] = Animator.StringToHash ("Base Layer.DieLeftDown");
		DieAnimaArray [4] = Animator.StringToHash ("Base Layer.DieDown");
		
		FadeAnimaArray [0] = Animator.StringToHash ("Base Layer.FadeUp");
		FadeAnimaArray [1] = Animator.StringToHash ("Base Layer.FadeLeftUp");
		FadeAnimaArray [2] = Animator.StringToHash ("Base Layer.FadeLeft");
		FadeAnimaArray [3] = Animator.StringToHash ("Base Layer.FadeLeftDown");
		FadeAnimaArray [4] = Animator.StringToHash ("Base Layer.FadeDown");
		
		IdleAnimaArray [0] = Animator.StringToHash ("Base Layer.IdleUp");
		IdleAnimaArray [1] = Animator.StringToHash ("Base Layer.IdleLeftUp");
		IdleAnimaArray [2] = Animator.StringToHash ("Base Layer.IdleLeft");
		IdleAnimaArray [3] = Animator.StringToHash ("Base Layer.IdleLeftDown");
		IdleAnimaArray [4] = Animator.StringToHash ("Base Layer.IdleDown");
	}

	/// <summary>
	/// Converts a position measured from the center of an area of size vSize into cell indexes
	/// counted from its top-left, with y growing downward. Example: vSize (1000,800), vPos
	/// (-400,300) and cells 100 by 50 give (1,2).
	/// </summary>
	public static void GetArrayPos(Vector3 vPos, Vector3 vSize, float fW, float fH, out int nX, out int nY)
	{
		nX = 0;
		nY = 0;
		vPos.x += vSize.x * 0.5f;
		vPos.y = vSize.y * 0.5f - vPos.y;
		nX = (int)(vPos.x / fW);
		nY = (int)(vPos.y / fH);
	}

	/// <summary>
	/// Intersects segment a–b with segment c–d, with the ends included. Example: a (0,0), b (2,0),
	/// c (1,-1), d (1,1) give denominator -4, r = s = 0.5 and vPt (1,0); vPt.z is always 0.
	/// </summary>
	public static bool IsInRect(Vector2 a, Vector2 b, Vector2 c, Vector2 d,out Vector3 vPt)
	{
		float r=0f; //Distance ratio from p1 to p2 to the intersection of p3 and p4
		float s=0f; //Distance ratio from p3 to p4 to the intersection of p1 and p2
		float denominator;
		vPt = Vector3.zero;
		denominator = ((b.x - a.x) * (c.y - d.y)) - ((c.x - d.x) * (b.y - a.y));
		if (denominator == 0)
		{
			return false; //The lines are parallel
		}
		r = (((c.x - a.x) * (c.y - d.y)) - ((c.x - d.x) * (c.y - a.y))) / denominator;
		s = (((b.x - a.x) * (c.y - a.y)) - ((c.x - a.x) * (b.y - a.y))) / denominator;
		if (!(r >= 0 && r <= 1 && s >= 0 && s <= 1))
		{
			return false; //No intersection
		}
		vPt.x = a.x + (r * (b.x - a.x));
		vPt.y = a.y + (r * (b.y - a.y));
		return true;
	}

	/// <summary>
	/// Tests whether vPt lies inside the quad vPosArray[0..3] by crossing a horizontal segment of
	/// half-length nOffset through it with the four edges. An edge farther than nOffset to either
	/// side is never found, which gives false.
	/// </summary>
	public static bool IsInRect(Vector3[] vPosArray, Vector3 vPt, float nOffset = 144)
    {
        Vector3[] vCrossPos = new Vector3[2];
        int nIndex = 0;
        Vector3 vTestA = vPt;
        Vector3 vTestB = vPt;
        vTestA.x -= nOffset;
        vTestB.x += nOffset;
        Vector3 vCross = Vector3.zero;
        if (IsInRect((Vector2)vPosArray[0], (Vector2)vPosArray[1], (Vector2)vTestA, (Vector2)vTestB, out vCross))
        {
            if (nIndex >= 2)
                return false;
            else
                vCrossPos[nIndex++] = vCross;
        }
        if (IsInRect((Vector2)vPosArray[1], (Vector2)vPosArray[2], (Vector2)vTestA, (Vector2)vTestB, out vCross))
        {
            if (nIndex >= 2)
                return false;
            else
                vCrossPos[nIndex++] = vCross;
        }
        if (IsInRect((Vector2)vPosArray[2], (Vector2)vPosArray[3], (Vector2)vTestA, (Vector2)vTestB, out vCross))
        {
            if (nIndex >= 2)
                return false;
            else
                vCrossPos[nIndex++] = vCross;
        }
        if (IsInRect((Vector2)vPosArray[3], (Vector2)vPosArray[0], (Vector2)vTestA, (Vector2)vTestB, out vCross))
        {
            if (nIndex >= 2)
                return false;
            else
                vCrossPos[nIndex++] = vCross;
        }
        // Exactly two crossings are required; a third one was already rejected while they were
        // being collected.
        if (nIndex != 2)
            return false;
        // Either crossing may be the left one; a point lying exactly on an edge counts as outside.
        if (vCrossPos[0].x < vCrossPos[1].x)
        {
            if (vPt.x > vCrossPos[0].x && vPt.x < vCrossPos[1].x)
            {
                return true;
            }
            else
                return false;
        }
        else
        {
            if (vPt.x > vCrossPos[1].x && vPt.x < vCrossPos[0].x)
                return true;
            else
                return false;
        }
    }
	/// <summary>
	/// Points the on line.比较方向
	/// </summary>
	/// <returns>The on line.</returns>
	/// <param name="vPos">V position.</param>
	/// <param name="vPos1">V position1.</param>
	/// <param name="vPt">V pt.</param>
	static int PointOnLine(Vector3 vPos,Vector3 vPos1,Vector3 vPt)
	{
		// Cross product of (vPos - vPos1) and (vPt - vPos), with each difference truncated to int;
		// its sign gives the side of the line, and 0 means the point is on it.
		int nA = (int)(vPos.x - vPos1.x);
		int nB = (int)(vPos.y - vPos1.y);
		return nA * (int)(vPt.y - vPos.y) - nB * (int)(vPt.x - vPos.x);
	}

	/// <summary>
	/// Counts crossings of segment vPos1–vPos2 with edges 0-1, 1-2, 2-3 and 3-0, storing them in
	/// that order. A third crossing makes the result 0, and unused slots stay zero.
	/// </summary>
	public static int GetCrossPt(Vector2[] vPosArray,Vector3 vPos1,Vector3 vPos2,out Vector3[] vCrossPos)
	{
		vCrossPos = new Vector3[2];
		int nIndex = 0;
		Vector3 vCross = Vector3.zero;
		if (IsInRect(vPosArray [0], vPosArray [1], vPos1, vPos2,out vCross)) 
		{
			if(nIndex>=2)
				return 0;
			else
				vCrossPos[nIndex++] = vCross;
		}
		if (IsInRect(vPosArray [1], vPosArray [2], vPos1, vPos2,out vCross)) 
		{
			if(nIndex>=2)
				return 0;
			else
				vCrossPos[nIndex++] = vCross;
		}
		if (IsInRect(vPosArray [2], vPosArray [3], vPos1, vPos2,out vCross)) 
		{
			if(nIndex>=2)
				return 0;
			else
				vCrossPos[nIndex++] = vCross;
		}
		if (IsInRect(vPosArray [3], vPosArray [0], vPos1, vPos2,out vCross)) 
		{
			if(nIndex>=2)
				return 0;
			else
				vCrossPos[nIndex++] = vCross;
		}
		return nIndex;
	}

	public static bool IsInRect(Vector2[] vPosArray, Vector3 vPt, float nOffset = 144)
	{
		Vector3[] vCrossPos = new Vector3[2];
		int nIndex = 0;
        Vector3 vTestA = vPt;
        Vector3 vTestB = vPt;
        vTestA.x -= nOffset;
        vTestB.x += nOffset;
		Vector3 vCross = Vector3.zero;
		if (IsInRect (vPosArray [0], vPosArray [1], vTestA, vTestB, out vCross)) 
		{
            if (nIndex >= 2)
                return false;
            else
            {
                vCrossPos[nIndex++] = vCross;
            }
		}
		if (IsInRect (vPosArray [1], vPosArray [2], vTestA, vTestB, out vCross)) 
		{
			if (nIndex >= 2)
				return false;
			else
            {
                vCrossPos[nIndex++] = vCross;
            }
		}
		if (IsInRect (vPosArray [2], vPosArray [3], vTestA, vTestB, out vCross)) 
		{
			if (nIndex >= 2)
				return false;
			else
            {
                vCrossPos[nIndex++] = vCross;
            }
		}
		if (IsInRect (vPosArray [3], vPosArray [0], vTestA, vTestB, out vCross)) 
		{
			if (nIndex >= 2)
				return false;
			else
            {
                vCrossPos[nIndex++] = vCross;
            }
		}
		if (nIndex != 2)
			return false;

		if (vCrossPos [0].x < vCrossPos [1].x) 
		{
			if (vPt.x > vCrossPos [0].x && vPt.x < vCrossPos [1].x) 
            {
				return true;
			} else
				return false;
		} else 
		{
			if (vPt.x > vCrossPos [1].x && vPt.x < vCrossPos [0].x)
				return true;
			else
				return false;
		}
	}

	#region array
	/// <summary>
	/// Swaps 0 with 2 and 1 with 3, then 0 with 1, so [0,1,2,3] becomes [3,2,0,1].
	/// </summary>
	public static void RotateUV(ref int[] UVIndex)
	{ 
		int nTemp = 0;
		for(int i=0;i<2;i++)
		{
			nTemp = UVIndex[i];
			UVIndex[i] = UVIndex[i+2];
			UVIndex[i+2] = nTemp;
		}
		nTemp = UVIndex [0];
		UVIndex [0] = UVIndex [1];
		UVIndex [1] = nTemp;
	}

	public static void UVUpToDown(ref int[] UVIndex)
	{
		int nTemp = 0;
		nTemp = UVIndex [0];
		UVIndex [0] = UVIndex [1];
		UVIndex [1] = nTemp;
	}

	public static void UVLeftToRight(ref int[] UVIndex)
	{
		int nTemp = 0;
		nTemp = UVIndex [2];
		UVIndex [2] = UVIndex [3];
		UVIndex [3] = nTemp;
	}

	/// <summary>
	/// Fills vResult[0..5] with two triangles, (i0,i1,i2) and (i0,i3,i1), where iN = UVIndex[N]
	/// indexes vScrUV; vResult must already hold six entries.
	/// </summary>
	public static void SetUVByIndex(Vector2[] vScrUV,int[] UVIndex,ref Vector2[] vResult)
	{
		vResult [0] = vScrUV [UVIndex [0]];
		vResult [1] = vScrUV [UVIndex [1]];
		vResult [2] = vScrUV [UVIndex [2]];
		vResult [3] = vScrUV [UVIndex [0]];
		vResult [4] = vScrUV [UVIndex [3]];
		vResult [5] = vScrUV [UVIndex [1]];
	}
	/// <summary>
	/// Packs an order into bits: 4 when slot 0 holds 2 or 3, 2 when slot 1 &lt; slot 0, and 1 when
	/// slot 3 &lt; slot 2.
	/// </summary>
	public static byte GetByteForUVIndex(int[] UVIndex)
	{
		byte nResult = 0;
		if (UVIndex [0] > 1) {
			nResult |= 0x4;
		}
		if (UVIndex [1] < UVIndex [0]) {
			nResult |= 0x2;
		}
		if (UVIndex [3] < UVIndex [2]) {
			nResult |= 0x1;
		}
		return nResult;
	}
	/// <summary>
	/// Rebuilds an order from those bits, starting at [0,1,2,3] and applying the half exchange,
	/// then the 0/1 swap, then the 2/3 swap. Example: RotateUV's [3,2,0,1] encodes to 6, and 6
	/// decodes through [2,3,0,1] back to [3,2,0,1].
	/// </summary>
	public static void PareseRecordNumToIndex(byte nRecord,ref int[] UVIndex )
	{
		for (int i = 0; i < 4; i++)
		{
			UVIndex [i] = i;
		}
		int nIndex = 0;
		int nTest = nRecord & 0x4;
		if (nTest == 0x4) 
		{
			for (int i = 0; i < 2; i++)
			{
				nIndex = UVIndex [i];
				UVIndex [i] = UVIndex [i + 2];
				UVIndex [i + 2] = nIndex;
			}
		}
		nTest = nRecord & 0x2;
		if (nTest == 0x2) 
		{
			nIndex = UVIndex [0];
			UVIndex [0] = UVIndex [1];
			UVIndex [1] = nIndex;
		}
		nTest = nRecord & 0x1;
		if (nTest == 0x1) 
		{
			nIndex = UVIndex [2];
			UVIndex [2] = UVIndex [3];
			UVIndex [3] = nIndex;
		}
	}
	#endregion
	/// <summary>
	/// Maps tile nChildPos of a grid nChildX wide and nChildY tall to its building index and
	/// position. The position is a corner of vPosArray moved by one tile size, plus vMapPos in x
	/// and y. Skipped edge tiles return false with nBuildIndex -1 and vPos zero.
	/// </summary>
	public static bool GetBuildPos(float fChildW, float fChildH, int nChildPos, int nChildX, int nChildY, Vector3 vMapPos, Vector3[] vPosArray, out Vector3 vPos,out int nBuildIndex)
	{
		vPos = Vector3.zero;
		int nTitleX = nChildPos % nChildX;
		int nTitleY = nChildPos / nChildX;
		nBuildIndex = -1;
		// Even rows: a tile whose column parity matches its row mod 4 owns its own index and takes
		// corner 0 moved down; the others point two rows up and take corner 2 moved up. Example:
		// nChildX 10 and nChildPos 23 (column 3, row 2) give index 23.
		if (nTitleY % 2 == 0) {
			if (nTitleX == nChildX - 1   || nTitleY == nChildY - 1) {
				return false;
			}
			if (nTitleX % 2 == 0) {
				if(nTitleY % 4 == 0)
				{
					if ((nTitleY == 0 && nTitleX % 2 != 0) || nTitleY == nChildY - 2) {
						return false;
					}
					vPos = vPosArray [0];
					vPos.y -= fChildH;
					nBuildIndex = nChildPos;
				}
				else
				{
					nBuildIndex = nChildPos - nChildX * 2;
					vPos = vPosArray[2];
					vPos.y += fChildH;
				}
			}
			else
			{
				
				if (nTitleY == 0) {
					return false;
				}
				if(nTitleY % 4 != 0)
				{
					if ((nTitleY == 0 && nTitleX % 2 != 0)) {
						return false;
					}
					nBuildIndex = nChildPos;
					vPos = vPosArray[0];
					vPos.y -= fChildH;
				}
				else
				{
					nBuildIndex = nChildPos - nChildX * 2;
					vPos = vPosArray[2];
					vPos.y += fChildH;
				}
			}
		} else {
			// Odd rows point one row up, and one tile further left when corner 3 is used:
			// nChildPos 15 with nChildX 10 gives 15 - 10 - 1 = 4.
			if (nTitleY % 4 == 1) {
				if (nTitleY == nChildY - 1) {
					return false;
				}
				nBuildIndex = nChildPos - nChildX;
				if (nTitleX % 2 == 0) {
					vPos = vPosArray [1];
					vPos.x += fChildW;
					nBuildIndex = nChildPos - nChildX;
				} else {
					vPos = vPosArray [3];
					vPos.x -= fChildW;
					nBuildIndex = nBuildIndex - 1;
				}
			} else {
				if (nTitleX == 0) {
					return false;
				}
				nBuildIndex = nChildPos - nChildX;
				if (nTitleX % 2 == 0) {
					
					vPos = vPosArray [3];
					vPos.x -= fChildW;
					nBuildIndex = nBuildIndex - 1;
				} else {
					vPos = vPosArray [1];
					vPos.x += fChildW;
				}
			}
		}
		vPos.x = vMapPos.x + vPos.x;
		vPos.y = vMapPos.y + vPos.y;
		return true;
	}
	/// <param name="fW">宽度的一半</param>
	/// <param name="fH">高度的一半</param>
	public static Vector3 CaculateVector(int nIndex,int nX,int nY,float fW,float fH,Vector3 vScrPos)
	{
		// fW and fH are half sizes. Each line steps down by fH; even lines start 2fW right of
		// vScrPos and odd lines fW right, and each tile steps a further 2fW. Example: nIndex 13,
		// nX 10, fW 64, fH 32 give x +448 and y -96.
		int nRow = nIndex % nX;
		int nColumn = nIndex / nX;
		Vector3 vPos = vScrPos;
		vPos.y -= nColumn * fH + fH * 2;
		if (nColumn % 2 == 0) 
		{
			vPos.x += fW * 2;
		} 
		else 
		{
			vPos.x += fW;
		}
		vPos.x += nRow * fW * 2;
		vPos.z = -10;
		return vPos;
	}

	public static Vector3 CacluateVectorByLand(int nX,int nY,float fW,float fH,Vector3 vOrignalPos)
	{
		Vector3 vPos = Vector3.zero;
		vPos.x = vOrignalPos.x + nX * fW;
		vPos.y = vOrignalPos.y - nY * fH;
		vPos.z = -10;
		return vPos;
	}

	/// <summary>
	/// Reverse of CacluateVectorByLand. Truncation toward zero means a point 1.5 cells below the
	/// origin gives nY = -(int)(-1.5) = 1.
	/// </summary>
	public static void CacluateLandMapPos(Vector3 vWorld,Vector2 vOrignalPos, float fW, float fH, out int nX, out int nY)
	{
		float fDifferX = vWorld.x - vOrignalPos.x;
		nX = (int)(fDifferX / fW);
		fDifferX = vWorld.y - vOrignalPos.y;
		nY = -(int)(fDifferX / fH);
	}

	public static Vector3 CacluateVectorByBuild(int nX,int nY)
	{
		Vector3 vPos = Vector3.zero;
		vPos.x = nX * (2 * 64) + 64;
		vPos.y = -nY * 64 - 64;
		vPos.z = -10;
		return vPos;
	}

	public static void CacluateBuildPos(Vector3 vWorld, float fW, float fH, out int nX, out int nY)
	{
		nX = (int)((vWorld.x -64) / fW);
		nY = -(int)((vWorld.y + 64) / fH);
		// Valid cells have x and y of equal parity, so a mismatch moves down a row: with fW 128
		// and fH 64, CacluateVectorByBuild(2,3) reads back as (2,4).
		if (nY % 2 != nX % 2) {
			nY = nY + 1;
		}
	}

	/// <summary>
	/// Converts tile coordinates to building coordinates, giving -1 for negative input; x also
	/// stays -1 at column 0 of rows where nY % 4 == 3. Even rows keep x and halve y toward the
	/// owning row, while odd rows use (nY-1)/2 and snap x to its column pair. Examples: (4,6) gives
	/// (4,2), (3,6) gives (3,3), and (3,5) gives (2,2).
	/// </summary>
	public static void CacluateBuildPosByTitlePos(int nX,int nY,out int nBuildX,out int nBuildY)
	{
		int nBufferX = -1;
		int nBufferY = -1;
		nBuildX = nBufferX;
		nBuildY = nBufferY;
		if (nX < 0 || nY < 0)
			return;
		if(nY % 2 == 0)
		{
			if (nX % 2 == 0) 
			{
				nBufferX = nX;
				//下
				if (nY % 4 == 0) 
				{
					nBufferY = (int)(nY / 2);
				} 
				else 
				{
					nBufferY = (int)((nY - 2) / 2);
				}
			} 
			else 
			{
				nBufferX = nX;
				//上
				if ((nY - 2) % 4 == 0) 
				{
					nBufferY = (int)(nY / 2);
				} 
				else 
				{
					nBufferY = (int)((nY - 2) / 2);
				}
			}
		} else {
			if (nY > 0) {
				nBufferY = (int)((nY - 1) / 2);
				//左下
				//右下左上
				if (nY % 4 == 1) {
					if (nX % 2 == 0) {
						nBufferX = nX;
					} else {
						nBufferX = nX - 1;
					}
				} else {
					if (nX > 0) {
						if (nX % 2 == 1) {
							nBufferX = nX;
						} else {
							nBufferX = nX - 1;
						}
					}
				}
			}
		}
		nBuildX = nBufferX;
		nBuildY = nBufferY;
	}

	/// <summary>
	/// Cell offset from vRecord, with x negated: vWorld (300,-100), vRecord (100,100), fW 100 and
	/// fH 50 give (-2,-4).
	/// </summary>
	public static void CacluateBuildPosByWorldPos(Vector3 vWorld, Vector3 vRecord, Vector2 vOrignalPos, float fW, float fH, out int nX, out int nY)
	{
		nX = 0;
		nY = 0;
		float fDifferX = vWorld.x - vRecord.x;
		float fDifferY = vWorld.y - vRecord.y;
		nX = -(int)(fDifferX / fW);
		nY = (int)(fDifferY / fH);
	}

	/// <summary>
	/// Splits nPos into line and slot, doubles the slot and adds 1 on odd lines, then clamps only
	/// from above. Example with nW 10 and nH 8: nPos 13 gives (7,1), and nPos 17 gives 15, clamped
	/// to (9,1).
	/// </summary>
	public static void CoverPosToArrayPos(int nW, int nH, int nPos, out int nX, out int nY)
	{
		nX = (int)(nPos % nW);
		nY = (int)(nPos / nW);
		if (nY % 2 == 0) {
			nX = 0 + 2 * nX;
		} else {
			nX = 1 + 2 * nX;
		}
		nX = nX > nW - 1 ? nW - 1 : nX;
		nY = nY > nH - 1 ? nH - 1 : nY;
	}

	/// <summary>
	/// Clamps into the grid, then flattens. It does not undo the doubling in CoverPosToArrayPos:
	/// (7,1) with nW 10 gives 17, not 13.
	/// </summary>
	public static int CoverArrayPosToPos(int nW, int nH, int nX, int nY)
	{
		nX = nX > nW - 1 ? nW - 1 : nX;
		nX = nX < 0 ? 0 : nX;
		nY = nY > nH - 1 ? nH - 1 : nY;
		nY = nY < 0 ? 0 : nY;
		return nY * nW + nX;
	}

	public static void GetMapArrayPos(int nArrayX, int nArrayY, int nW,int nH, out int nX, out int nY )
	{
		nX = 0;
		nY = 0;
		nX = (int)(nArrayX / nW);
		nY = (int)(nArrayY / nH);
	}
	/// <summary>
	/// 返回3X3的网格内坐标
	/// </summary>
	/// <param name="vPos">Position.</param>
	/// <param name="vOrignalPos">Orignal position.</param>
	/// <param name="nX">N x.</param>
	/// <param name="nY">N y.</param>
	public static void GetMapArrayPos(Vector3 vPos,Vector3 vOrignalPos,out int nX,out int nY)
	{
			// y is negated so that it grows downward; vPos (1500,-2000) from the origin gives
			// (2,1).
			int nA = (int)(vPos.x - vOrignalPos.x);
			int nB = -(int)(vPos.y - vOrignalPos.y);
			nX = nA /720;
			nY = nB /1280;
	}

	/// <summary>
	/// Computes the angle in degrees between vDest - vSrc and world left, made negative when vDest
	/// is higher. Identical points give a zero vector, an angle of about 90 degrees, and so index
	/// 4.
	/// </summary>
	public static int GetDir(Vector3 vSrc,Vector3 vDest)
	{
		Vector3 vCompare = Vector3.left;
		Vector3 vLine = vDest - vSrc;
		float fCross = Vector3.Dot (vCompare, vLine.normalized);

		float fAnlge = Mathf.Acos(Vector3.Dot (vLine.normalized, vCompare));
		fAnlge = (float)((fAnlge / 3.14f) * 180);
		if (vDest.y > vSrc.y) 
			fAnlge = -fAnlge;
		return SetDir (fAnlge);
	}

	/// <summary>
	/// Indexes are 0 up, 1 left-up, 2 left, 3 left-down, 4 down, 6 right-up, 7 right and 8
	/// right-down; 5 never occurs. Each quadrant splits at 25 and 65 degrees, with exactly 25 or 65
	/// falling in the diagonal band; -170 gives 7 and 120 gives 8.
	/// </summary>
	public static int SetDir(float fLineAngle)
	{
		int nDirIndex = 0;
		float fFinalAngle = Mathf.Abs (fLineAngle);
		if (fFinalAngle < 90)
		{
			if (fLineAngle < 0) {
				if (fFinalAngle < 25) {
					nDirIndex = 2;
				} else if (fFinalAngle > 65) {
					nDirIndex = 0;
				} else {
					nDirIndex = 1;
				}
			} else {
				if (fFinalAngle < 25) {
					nDirIndex = 2;
				} else if (fFinalAngle > 65) {
					nDirIndex = 4;
				} else {
					nDirIndex = 3;
				}
			}
		} 
		else 
		{
			fFinalAngle = fFinalAngle - 90;
			if (fLineAngle < 0) {
				if (fFinalAngle < 25) {
					nDirIndex =0;
				} else if (fFinalAngle > 65) {
					nDirIndex = 7;
				} else {
					nDirIndex = 6;
				}
			} else {
				if (fFinalAngle < 25) {
					nDirIndex = 4;
				} else if (fFinalAngle > 65) {
					nDirIndex = 7;
				} else {
					nDirIndex = 8;
				}
			}	
		}
		return nDirIndex;
	}

	/// <summary>
	/// vDirtoDest is always vDir turned a quarter turn clockwise, (vDir.y, -vDir.x); index 5 or any
	/// unlisted value leaves both vectors zero.
	/// </summary>
	public static void GetChildDir(int nDir,out Vector3 vDir,out Vector3 vDirtoDest)
	{
		vDir = Vector3.zero;
		vDirtoDest = Vector3.zero;
		switch (nDir) 
		{
		case 0:
			vDir.x = 1;
			vDir.y = 0;
			vDirtoDest.x = 0;
			vDirtoDest.y = -1;
			break;
		case 1:
			vDir.x = 1;
			vDir.y = 1;
			vDirtoDest.x = 1;
			vDirtoDest.y = -1;
			break;
		case 2:
			vDir.x = 0;
			vDir.y = 1;
			vDirtoDest.x = 1;
			vDirtoDest.y = 0;
			break;			
		case 3:
			vDir.x = -1;
			vDir.y = 1;
			vDirtoDest.x = 1;
			vDirtoDest.y = 1;
			break;
		case 4:
			vDir.x = -1;
			vDir.y = 0;
			vDirtoDest.x = 0;
			vDirtoDest.y = 1;
			break;
		case 6:
			vDir.x = 1;
			vDir.y = -1;
			vDirtoDest.x = -1;
			vDirtoDest.y = -1;
			break;
		case 7:
			vDir.x = 0;
			vDir.y = -1;
			vDirtoDest.x = -1;
			vDirtoDest.y = 0;
			break;
		case 8:
			vDir.x = -1;
			vDir.y = -1;
			vDirtoDest.x = -1;
			vDirtoDest.y =1;
			break;
		}
	}

	/// <summary>
	/// Output starts at the largest non-zero unit: 3725 gives '1h 2m 5s ', 86405 gives '1d 0h 0m 5s
	/// ', and zero or a negative value gives '0s '.
	/// </summary>
	public static string FormatSconds(long sec)        //   time by Seconds
	{
		if(sec <= 0)
			sec = 0;
		long s = sec % 60;
		long m = (sec / 60) % 60;
		long h = (sec / 3600) % 24;
		long d = sec / 86400;
		string t="";
		if(d>0)
			t += d + "d ";
		if(h>0 || t!="")
			t += h + "h ";
		if(m>0 || t!="")
			t += m + "m ";
		t += s + "s ";
		return t;
	}
	/// <summary>
	/// Days appear only when non-zero: 3725 gives '01:02:05', 90061 gives '01:01:01:01', and 0
	/// gives '00:00:00'.
	/// </summary>
	public static string FormatSconds2(long sec)        //   time by Seconds
	{
		long s = sec % 60;
		long m = (sec / 60) % 60;
		long h = (sec / 3600) % 24;
		long d = sec / 86400;
		string t="";
		if(d>0){
			if(d<10)
				t += "0" + d + ":";
			else
				t += d + ":";
		}
		if(h>0 || t!=""){
			if(h<10)
				t += "0" + h + ":";
			else
				t += h + ":";
		}else{
			t = "00:";
		}
		
		if(m>0 || t!=""){
			if(m<10)
				t +="0"+m+":";
			else
				t += m + ":";
		}else{
			t += "00:";
		}
		if(s>0 || t!=""){
			if(s<10)
				t += "0" + s;
			else
				t += s;
		}
		return t;
	}

	/// <summary>
	/// Each easing maps value 0 to start and 1 to end without clamping; at 0.5, quad, cubic and
	/// quart cover 75%, 87.5% and 93.75% of the way.
	/// </summary>
	public static float easeOutQuad(float start, float end, float value){
		end -= start;
		return -end * value * (value - 2) + start;
	}
	
	public static float easeOutCubic(float start, float end, float value){
		value--;
		end -= start;
		return end * (value * value * value + 1) + start;
	}
	
	public static float easeOutQuart(float start, float end, float value){
		value--;
		end -= start;
		return -end * (value * value * value * value - 1) + start;
	}
	
	public static int ByteToInt(byte[] data,int nOffset)
	{
		return BitConverter.ToInt32 (data, nOffset);
	}

	public static ushort ByteToUshort(byte[] data,int nOffset)
	{
		return BitConverter.ToUInt16 (data, nOffset);
	}

	/// <summary>
	/// Builds a slash path upward from MeTrans and stops at the first transform whose name contains
	/// lowercase 'panel'. That name is returned in strPanel and kept as the first segment, so
	/// Canvas/main_panel/Btn/Label gives 'main_panel/Btn/Label'. With no match, strPanel is
	/// 'default' and the path reaches the root, whose own name is never tested.
	/// </summary>
	public static string GetPath(Transform MeTrans,out string strPanel)
	{
		strPanel = "default";
		strBuilder.Length = 0;
		strBuilder.Append(MeTrans.name);
		Transform TestTrans = MeTrans;
		while (TestTrans.parent != null)
		{
			if(TestTrans.name.IndexOf("panel") != -1)
			{
				strPanel = TestTrans.name;
				break;
			}
			else
				strBuilder.Insert(0,TestTrans.parent.name+"/");
			TestTrans = TestTrans.parent;
		}
		return strBuilder.ToString();
	}
	#region 
	/// <summary>
	/// The anchors move to the mouse position, as a fraction of the screen, first; setting the
	/// position last keeps the final world position at vSrc.
	/// </summary>
	public static void CaculateAnchors(RectTransform recttrans, Vector3 vSrc)
	{
		float fWidth = Screen.width;
		float fHeight = Screen.height;
		Vector2 vNewAnchor = Vector2.zero;
		vNewAnchor.x = Input.mousePosition.x/fWidth;
		vNewAnchor.y = Input.mousePosition.y/fHeight;
		recttrans.anchorMin = vNewAnchor;
		recttrans.anchorMax = vNewAnchor;
		recttrans.transform.position = vSrc;
	}

	/// <summary>
	/// Land centers sit at 7k+1 on both axes with equal parity. A center maps to its own land.
	/// Otherwise up to four nearby centers are tried, and the first at Manhattan distance 2, 4 or 6
	/// is taken, which is the diamond that ParseLandPosToMapPos builds.
	/// </summary>
	public static bool ParseMapPosToLandPos(int nX, int nY,out int nLandX,out int nLandY)
	{
		nLandX = -1;
		nLandY = -1;
		if(nX%2 != nY%2)	//奇偶
			return false;
		if (CheckLandPos (nX, nY)) 
		{
			nLandX = nX / 7;
			nLandY = nY / 7;
			return true;
		} 
		else 
		{
			// Example: (3,5) tries x 1 or 8 with y 1 or 8; (1,1) comes first at distance 6, giving
			// land (0,0) and true.
			List<Vector2> vRecord = new List<Vector2>();
			List<int> vRecordX = new List<int>();
			List<int> vRecordY = new List<int>();
			int nMinix = nX / 7;
			int nOtherMinix = -1;
			vRecordX.Add (nMinix*7 + 1);
			if((nX%7) != 1)
			{
				nOtherMinix = nMinix + 1;
				vRecordX.Add (nOtherMinix*7 + 1);
			}
			int nMiniy = nY / 7;
			int nOtherMiniy = -1;
			vRecordY.Add (nMiniy*7 + 1);
			if((nY%7) != 1)
			{
				nOtherMiniy = nMiniy + 1;
				vRecordY.Add (nOtherMiniy*7 + 1);
			}

			for (int i = 0; i < vRecordX.Count; i++) 
			{
				for(int j = 0;j<vRecordY.Count;j++)
				{
					Vector2 vTest = Vector2.zero;
					vTest.x = vRecordX [i];
					vTest.y = vRecordY [j];
					vRecord.Add (vTest);
				}
			}
			for (int i = 0; i < vRecord.Count; i++) 
			{
				int nTestX = Mathf.Abs (nX - (int)vRecord [i].x);
				int nTestY = Mathf.Abs (nY - (int)vRecord [i].y);
				int nKey = nTestY + nTestX;
				if (nKey == 2 || nKey == 4 ||nKey == 6 ) 
				{
					nLandX = (int)(vRecord[i].x) / 7;
					nLandY = (int)(vRecord[i].y) / 7;
                    return CheckLandPos((int)vRecord[i].x, (int)vRecord[i].y);
				}
			}
		}
        return false;
    }

	public static bool CheckLandPos(int nX,int nY)
	{
		return (nX%7)==1 && (nY%7)==1 && nX%2 ==nY%2;
	}

	public static void GetMapPosByLandPos(int nLandX,int nLandY,out int nX,out int nY)
	{
		nX = nLandX * 7 + 1;
		nY = nLandY * 7 + 1;
	}

	/// <summary>
	/// Lists the land's cells: every cell within Manhattan distance 6 of the center whose x and y
	/// offsets share parity, 49 in all. Cells outside 1..512 are dropped, and negative input
	/// returns null.
	/// </summary>
	public static List<Vector2> ParseLandPosToMapPos(int nLandX,int nLandY)
	{
		if (nLandY < 0 || nLandX < 0)
			return null;
		int nCenterX = nLandX * 7 + 1;
		int nCenterY = nLandY * 7 + 1;
		List<Vector2> vReulst = new List<Vector2> ();
		int nMinix = nCenterX - 6;
		int nChay = 0;
		int nXIndex = 7;
		for (int i = 7; i > 0; i--)
		{
			for (int j = 0; j < nXIndex; j++)
			{
				Vector2 vRecord = Vector2.zero;
				int ny =  nCenterY + nChay;

				int nx = nMinix + j * 2;
				if (nx > 0 &&  nx <= 512 &&  ny > 0 && ny <= 512){
					vRecord.x = nx;
					vRecord.y = ny;
					vReulst.Add(vRecord);
				}
				if (nChay == 0)
					continue;
				ny =  nCenterY - nChay;
				if (nx > 0 &&  nx <= 512 &&  ny > 0 && ny <= 512){
					vRecord.x = nx;
					vRecord.y = ny;
					vReulst.Add(vRecord);
				}
			}
			nMinix++;
			nChay = nChay + 1;
			nXIndex--;
		}
		return vReulst;
	}
	#endregion
}
