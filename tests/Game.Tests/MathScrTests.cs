/*
 * Checks MathScr's static helpers directly, with no engine boot: the two duration formats, the
 * direction index picked from the line between two points, and the round trip between grid and map
 * positions.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// MathScr's time formatting and direction helpers.
	public class MathScrTests
	{
		[Fact]
		public void FormatsSecondsInBothStyles()
		{
			// 90061 is 86400+3600+60+1, which gives one of each unit, each followed by a space; a
			// negative input gives "0s ".
			Assert.Equal("1d 1h 1m 1s ", MathScr.FormatSconds(90061));
			Assert.Equal("1m 0s ", MathScr.FormatSconds(60));
			Assert.Equal("0s ", MathScr.FormatSconds(-5));
			Assert.Equal("01:01:01:01", MathScr.FormatSconds2(90061));
			// Below a day there are three fields; with days there are four.
			Assert.Equal("00:02:05", MathScr.FormatSconds2(125));
		}

		[Fact]
		public void DirectionFollowsTheLineAngle()
		{
			// Up (0,10) is 0, up-left 1, left 2, down 4 and down-right 8.
			Assert.Equal(2, MathScr.GetDir(Vector3.zero, new Vector3(-10, 0, 0)));
			Assert.Equal(0, MathScr.GetDir(Vector3.zero, new Vector3(0, 10, 0)));
			Assert.Equal(4, MathScr.GetDir(Vector3.zero, new Vector3(0, -10, 0)));
			Assert.Equal(1, MathScr.GetDir(Vector3.zero, new Vector3(-10, 10, 0)));
			Assert.Equal(8, MathScr.GetDir(Vector3.zero, new Vector3(10, -10, 0)));
			Vector3 row, toDest;
			// Direction 6 gives the row vector (1,-1,0) and the step toward the destination
			// (-1,-1,0).
			MathScr.GetChildDir(6, out row, out toDest);
			Assert.Equal(new Vector3(1, -1, 0), row);
			Assert.Equal(new Vector3(-1, -1, 0), toDest);
		}

		[Fact]
		public void MapPositionsStaggerOddRowsAndClamp()
		{
			int x, y;
			// Even row 400 comes back as column 74 and odd row 401 as 75, so odd rows are
			// staggered.
			MathScr.CoverPosToArrayPos(512, 512, MathScr.CoverArrayPosToPos(512, 512, 37, 400), out x, out y);
			Assert.Equal((74, 400), (x, y));
			MathScr.CoverPosToArrayPos(512, 512, MathScr.CoverArrayPosToPos(512, 512, 37, 401), out x, out y);
			Assert.Equal((75, 401), (x, y));
			Assert.Equal(90, MathScr.CoverArrayPosToPos(10, 10, -3, 20));
		}
	}
}
