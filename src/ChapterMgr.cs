/*
 * Holds the chapter list and play-time flags, either restored from saved role data or built fresh
 * as three chapters. Each chapter is built from config with every stage locked and unfinished,
 * five unclaimed reward slots and its achievement list from AchievementMgr. RefreshChapterLock
 * then unlocks stages. A chapter's first stage opens when the previous chapter's third stage is
 * finished. Each later stage opens when the stage before it is finished and the chapter has enough
 * achievement points.
 */
using System.Collections.Generic;

public class ChapterMgr
{
    private static ChapterMgr _instace;

    public List<ChapterEntity> chapterList;
    public float gameTime;

    public bool isOneHour;
    public bool isTwoHour;
    public bool isThreeHour;
    public bool isFourHour;
    public static ChapterMgr instance
    {
        get
        {
            if (_instace == null)
            {
                _instace = new ChapterMgr();
            }
            return _instace;
        }
    }
    public ChapterMgr()
    {

    }

    /// <summary>
    /// RoleDataMgr must have loaded its data before this runs, since the loaded branch reads
    /// roleData fields directly.
    /// </summary>
    public void Init()
    {
        if (RoleDataMgr.instance.isLoad)
        {
            chapterList = RoleDataMgr.instance.roleData.chapterList;
            gameTime = RoleDataMgr.instance.roleData.gameTime;

            isOneHour = RoleDataMgr.instance.roleData.isOneHour;
            isTwoHour = RoleDataMgr.instance.roleData.isTwoHour;
            isThreeHour = RoleDataMgr.instance.roleData.isThreeHour;
            isFourHour = RoleDataMgr.instance.roleData.isFourHour;
        }
        else
        {
            InitChapterList();
            gameTime = 0;

            isOneHour = false;
            isTwoHour = false;
            isThreeHour = false;
            isFourHour = false;
        }
    }

    public void InitChapterList()
    {
        chapterList = new List<ChapterEntity>();
        // Chapters get IDs 1, 2, 3 in order, so list index equals chapter ID minus 1, which other
        // lookups rely on.
        int totalCount = 3;
        for (int i = 0; i < totalCount; i++)
        {
            chapterList.Add(InitChapter(i + 1));
        }
    }

    public ChapterEntity InitChapter(int chapterID)
    {
        ChapterEntity chapterEntity = new ChapterEntity();
        ChapterInfo chapterInfo = ConfigManager.GetChapter(chapterID);
        List<ChapterDetailEntity> chapterDetailList = new List<ChapterDetailEntity>();
        for (int i = 0; i < chapterInfo.chapterDetailID.Length; i++)
        {
            ChapterDetailEntity info = new ChapterDetailEntity();
            info.chapterDetailInfo = ConfigManager.GetChapterDetail(chapterInfo.chapterDetailID[i]);
            info.isLock = true;
            info.isFinish = false;
            info.lockDesc = string.Empty;
            chapterDetailList.Add(info);
        }
        chapterEntity.chapterInfo = chapterInfo;
        chapterEntity.chapterDetailList = chapterDetailList;
        chapterEntity.achievementPoint = 0;
        // Five slots, matching reward IDs 1 to 5 in AchievementMgr.GetAchievementReward.
        chapterEntity.rewardList = new List<bool> { false, false, false, false, false };
        chapterEntity.achievementList = AchievementMgr.instance.InitAchievementList(chapterInfo);
        return chapterEntity;
    }

    public void FinishChapter(ChapterDetailEntity chapterDetailEntity)
    {
        // Only marks the stage; locks change on the next RefreshChapterList or RefreshChapterLock
        // call.
        chapterDetailEntity.isFinish = true;
    }

    public void RefreshChapterList()
    {
        for (int i = 0; i < chapterList.Count; i++)
        {
            RefreshChapterLock(chapterList[i]);
        }
    }

    /// <summary>
    /// Only ever clears isLock, so a stage once unlocked stays unlocked.
    /// </summary>
    public void RefreshChapterLock(ChapterEntity chapterEntity)
    {
        for (int i = 0; i < chapterEntity.chapterDetailList.Count; i++)
        {
            ChapterDetailEntity chapterDetailEntity = chapterEntity.chapterDetailList[i];
            if (i == 0)
            {//每章的第一次解锁条件 上一关的英雄难度也通过
                // The previous chapter sits at index classID - 2, and its stage at index 2 must be
                // finished, so that chapter needs at least three stages. If this fails, the stage
                // keeps its existing lockDesc.
                if (chapterEntity.chapterInfo.classID > 1 && chapterList[chapterEntity.chapterInfo.classID - 2]
                    .chapterDetailList[2].isFinish)
                {
                    chapterDetailEntity.isLock = false;
                    chapterDetailEntity.lockDesc = string.Format("推荐等级:{0}", chapterDetailEntity.chapterDetailInfo.recommendLevel);
                }
                if (chapterEntity.chapterInfo.classID == 1)
                {
                    chapterDetailEntity.isLock = false;
                    chapterDetailEntity.lockDesc = string.Format("推荐等级:{0}", chapterDetailEntity.chapterDetailInfo.recommendLevel);
                }
            }
            else if (chapterEntity.chapterDetailList[i - 1].isFinish)
            {//达到解锁条件
                // Example: a stage needing 30 points stays locked when the chapter has 20 and
                // opens at 30 or more.
                if (chapterDetailEntity.chapterDetailInfo.achievementPoint > chapterEntity.achievementPoint)
                {
                    chapterDetailEntity.lockDesc = string.Format("<color=red>未解锁\n需要成就点数：{0}</color>", chapterDetailEntity.chapterDetailInfo.achievementPoint);
                }
                else
                {
                    chapterDetailEntity.isLock = false;
                    chapterDetailEntity.lockDesc = string.Format("推荐等级:{0}", chapterDetailEntity.chapterDetailInfo.recommendLevel);
                }
            }
            else
            {
                // Names the stage that must be finished first.
                chapterDetailEntity.lockDesc = string.Format("<color=red>未解锁\n请先通过{0}模式</color>", chapterEntity.chapterDetailList[i - 1].chapterDetailInfo.name);
            }
        }
    }
}
