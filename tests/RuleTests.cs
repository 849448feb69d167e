/*
 * Checks the rules the job tests depend on: every level from 1 to 100 loads its map into 143 cells
 * with one gate, one key and the player at (1, 9), and a monster total that grows with the level.
 * It also checks how DetectMoveType sorts joystick input into a direction and a third, and when
 * the GetAds date check asks for the promo feed again, called through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;
using MoveType = DetectMove.MoveType;
using Quart = DetectMove.SplitQuartType;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void EveryMapParsesAndBuilds()
    {
        Start();
        BlockLevel blockLevel = Find<BlockLevel>();
        for (int level = 1; level <= 100; level++)
        {
            // Twenty levels to a state: level 20 gives state 1, level 21 gives state 2.
            GameManager.CurrSelectState = (level + 19) / 20;
            blockLevel.CreateMapByJson(level, GameManager.CurrSelectState);
            Assert.Equal(143, BlockLevel.LsBlock.Count);
            Assert.Single(BlockLevel.LsBlock, b => b.hasGate);
            Assert.Single(BlockLevel.LsBlock, b => b.hasKey);
            Assert.Equal(new Vector3(1, 9), Player);
            // One monster more every twenty levels: level 41 gives 1 + 40 / 20 = 3.
            Assert.Equal(1 + (level - 1) / 20, blockLevel.monstersList[0].total);
            // Destroy only takes effect at the end of the frame, so the wait lets each map go
            // before the next is built.
            BlockLevel.LsBlock.ForEach(b => UnityEngine.Object.Destroy(b.gameObject));
            Do("wait 0.02");
        }
    }

    /// <summary>
    /// With x the stronger axis, y / x of 0.2 gives TypeOne, 0.5 gives TypeTwo and 1 gives
    /// TypeThree.
    /// </summary>
    [Theory]
    [InlineData(1, 0, MoveType.Right, Quart.TypeOne)]
    [InlineData(0, -1, MoveType.Down, Quart.TypeOne)]
    [InlineData(1, 0.2f, MoveType.RightUp, Quart.TypeOne)]
    [InlineData(1, 0.5f, MoveType.RightUp, Quart.TypeTwo)]
    [InlineData(-1, 1, MoveType.LeftUp, Quart.TypeThree)]
    [InlineData(0.2f, -1, MoveType.DownRight, Quart.TypeOne)]
    [InlineData(-0.7f, -1, MoveType.DownLeft, Quart.TypeThree)]
    public void DetectMoveTypeSplitsTheStrongerAxisIntoThirds(float x, float y, MoveType move, Quart quart)
    {
        Assert.Equal(move, new DetectMove().DetectMoveType(x, y, out Quart found));
        Assert.Equal(quart, found);
    }

    [Fact]
    public void PromoFeedIsReloadedOnlyAcrossADayOrAMonth()
    {
        Start();
        MethodInfo check = typeof(GetAds).GetMethod("CheckEqualDate", BindingFlags.Instance | BindingFlags.NonPublic);
        DateTime now = DateTime.Now;
        DateTime dayApart = new DateTime(now.Year, now.Month, now.Day == 1 ? 2 : now.Day - 1);
        // CheckEqualDate is private and takes the date as a string of ticks.
        Func<DateTime, object> reload = date => check.Invoke(Find<GetAds>(), new object[] { date.Ticks.ToString() });
        // A date one day apart in the same month gives false, a month back gives true, and the
        // same month's 1st or 28th gives true.
        Assert.Equal(false, reload(dayApart));
        Assert.Equal(true, reload(now.AddMonths(-1)));
        Assert.Equal(true, reload(new DateTime(now.Year, now.Month, now.Day > 15 ? 1 : 28)));
    }
}
