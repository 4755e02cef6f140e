using UnityEngine;
using Xunit;
using static MainJobsTests;

// Plain slips 1, 4 and 6 (mended in src), each through its job: MineralMgr.ChangeGold/ChangeTech
// (recruiting and research, M2/M5), GameMgr.GetFinalResource (the summary, M19), TavernWd.CreatEvent
// (the tavern's events, M13). Slip 5, SacrificeWd.ShowItemGridList, stands in the M11 altar test.
public class SlipsTests
{
    [Fact]
    public void Slip1_ChargesLowerGoldAndResearchPoints_ChargesBeyondThemRefuse()
    {
        Enter(1);
        Research("CombatToggle", "UnlockSword");
        Research("EconomyToggle", "IncreaseGoldDrop");
        Do("click BuildingBT", "drag Building(Clone) 799 741");
        Assert.Equal("60", Gold());
        Assert.Equal("80", Text("MineralTips/TechText"));

        Gm("AddTech", "-81");
        Gm("AddGold", "-61");
        Assert.Equal("60", Gold());
        Assert.Equal("80", Text("MineralTips/TechText"));
    }

    // The summary's stone when the run is quit at that round (the same roll each time).
    static int SummaryStone(int difficulty, int round)
    {
        Enter(1, difficulty);
        Gm("ChangeRound", round.ToString());
        Global.random = new Random(3);
        Do("click RemindTips/Icon", "click QuitBT");
        return int.Parse(Text("FaildWd/StoneText"));
    }

    [Fact]
    public void Slip4_FinishedOrEndlessChaptersPayTheBonusOnTopOfTheRoundRate()
    {
        // Easy ends at round 10: round 9 pays 9 x 0.4, round 10 pays 10 x 0.4 and the finish bonus 1.2.
        int unfinished = SummaryStone(1, 9);
        Assert.InRange((double)SummaryStone(1, 10) / unfinished, 4.8 / 3.6 - 0.02, 4.8 / 3.6 + 0.02);

        // Endless always has it: 1.2 times its stone rate over Easy's at the same round.
        double rates = ConfigManager.GetChapterDetail(104).stoneRate / ConfigManager.GetChapterDetail(101).stoneRate;
        Assert.InRange((double)SummaryStone(4, 9) / unfinished, 1.2 * rates - 0.02, 1.2 * rates + 0.02);
    }

    [Fact]
    public void Slip6_ConfirmingTheSecondTavernEventAppliesOnlyThatOne()
    {
        Enter(1);
        Gm("AddTech", "200");
        // The tables' tavern events are fights, each setting the next wave over the last one's; a
        // reward event in the adventure pool makes a stray first application show in the bag.
        ConfigManager.GetChapter(1).adventure_middle = new[] { 202 };
        ShopOrTavern(3);
        Do("click EventBT3");
        Assert.Equal("Scrap Pile", Text("Windows/EventWd/TavernWd/EventSample/TitleText"));

        Do("click EventBT1", "click ComfirmBT");
        Assert.Equal(401, EventMgr.currEvent.classID);
        Assert.Equal(0, Count(4) + Count(111));
        Assert.Equal("100", Text("MineralTips/TechText"));
    }
}
