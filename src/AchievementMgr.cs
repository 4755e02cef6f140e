/*
 * Tracks achievement progress for chapters and pays out achievement rewards. Achievement entities
 * start from config with zero progress. FinishProgress scans the current chapter's list for
 * entries matching a condition and rate, and GetProgress advances each match one step. When an
 * entry reaches maxCount, its points are added to its chapter in ChapterMgr. GetAchievementReward
 * grants a resource or tower scaled by the current chapter's classID and flags the matching slot
 * in that chapter's rewardList.
 */
using System.Collections.Generic;

public class AchievementMgr
{
    private static AchievementMgr _instace;

    public static AchievementMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new AchievementMgr();
            }
            return _instace;
        }
    }
    public AchievementMgr()
    {

    }

    public void Init()
    {

    }

    /// <summary>
    /// Builds a fresh entity for one config ID with progress 0, so the first matching event brings
    /// it to 1.
    /// </summary>
    public AchievementEntity InitAchievement(int achievementID)
    {
        AchievementEntity achievementEntity = new AchievementEntity();

        AchievementInfo info = ConfigManager.GetAchievement(achievementID);

        achievementEntity.achievementInfo = info;
        achievementEntity.currProgress = 0;
        achievementEntity.isComplete = false;

        return achievementEntity;
    }

    public List<AchievementEntity> InitAchievementList(ChapterInfo chapterInfo)
    {
        List<AchievementEntity> list = new List<AchievementEntity>();
        for (int i = 0; i < chapterInfo.achievementID.Length; i++)
        {
            list.Add(InitAchievement(chapterInfo.achievementID[i]));
        }
        return list;
    }

    /// <summary>
    /// 获得成就点数
    /// </summary>
    /// <param name="chapterID"></param>
    /// <param name="point"></param>
    public void GetAchievementPoint(int chapterID, int point)
    {
        // chapterID is 1-based and used as a list index, so chapter 2 adds to chapterList[1]; this
        // relies on chapterList being ordered by chapter ID.
        ChapterMgr.instance.chapterList[chapterID - 1].achievementPoint += point;
    }

    /// <summary>
    /// 前进进度
    /// </summary>
    /// <param name="achievementEntity"></param>
    private void GetProgress(AchievementEntity achievementEntity)
    {
        // Already at or past maxCount: no further step and no second payout of points.
        if (achievementEntity.currProgress >= achievementEntity.achievementInfo.maxCount)
        {
            return;
        }
        achievementEntity.currProgress++;
        // Example: with maxCount 3, progress 2 becomes 3 here, so the entity is flagged complete
        // and its points are added exactly once.
        if (achievementEntity.currProgress >= achievementEntity.achievementInfo.maxCount)
        {
            achievementEntity.isComplete = true;
            GetAchievementPoint(achievementEntity.achievementInfo.chapterID, achievementEntity.achievementInfo.point);
        }
    }

    /// <summary>
    /// 完成进度
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="rate"></param>
    public void FinishProgress(AchievementCondition condition, int rate)
    {
        for (int i = 0; i < Global.instance.currChapterEntity.achievementList.Count; i++)
        {
            AchievementEntity achievementEntity = Global.instance.currChapterEntity.achievementList[i];
            if (achievementEntity.isComplete)
            {
                continue;
            }

            // condition is stored as a string and compared with the enum member's name, and rate
            // must match exactly.
            if (achievementEntity.achievementInfo.condition == condition.ToString() && achievementEntity.achievementInfo.rate == rate)
            {
                GetProgress(achievementEntity);
            }
        }
    }

    /// <summary>
    /// 获得成就奖励
    /// </summary>
    /// <param name="rewardID"></param>
    public void GetAchievementReward(int rewardID)
    {
        int[] crystalRewards = { 2000, 5000, 6000 };
        int[] vitalityRewards = { 50, 50, 50 };
        int[] stoneRewards = { 1600, 4000, 5000 };
        int[] magicRewards = { 1200, 3000, 4000 };
        int[] towerRewards = { 9, 11, 15 };
        // Chapter classID 1 to 3 gives index 0 to 2 into the three-entry tables; example: classID
        // 2 with rewardID 3 adds 4000 stone.
        int index = Global.instance.currChapterEntity.chapterInfo.classID - 1;

        switch (rewardID)
        {
            case 1:
                {
                    CityResourceMgr.instance.ChangeCrystal(crystalRewards[index]);
                    MessageMgr.SetTip("获得原晶" + crystalRewards[index]);
                }
                break;
            case 2:
                {
                    CityResourceMgr.instance.ChangeVitality(vitalityRewards[index]);
                    MessageMgr.SetTip("获得体力" + vitalityRewards[index]);
                }
                break;
            case 3:
                {
                    CityResourceMgr.instance.ChangeStone(stoneRewards[index]);
                    MessageMgr.SetTip("获得石料" + stoneRewards[index]);
                }
                break;
            case 4:
                {
                    CityResourceMgr.instance.ChangeMagic(magicRewards[index]);
                    MessageMgr.SetTip("获得魔纹" + magicRewards[index]);
                }
                break;
            case 5:
                {
                    TowerEntityMgr.instance.GetTower(towerRewards[index]);
                    MessageMgr.SetTip("获得英灵" + ConfigManager.GetHero(towerRewards[index]).name);
                }
                break;
        }

        // Set for whatever rewardID was passed, whether or not a case matched; rewardID must be 1
        // to 5 to fall inside the five-entry rewardList. The flag is not read first, so the caller
        // decides whether a reward was already taken.
        Global.instance.currChapterEntity.rewardList[rewardID - 1] = true;
    }
}
