/*
 * Runs the commander skill-point window. Awake clones the Skill template once for each of skill
 * IDs 2 to 5, and each column's add button spends one point on its skill. m_AddBTList keeps the
 * columns in creation order, so indexes 0 to 3 pair with skillLevel1 to skillLevel4 in ShowAddBG
 * and RefreshPointText. The first three skills cap at level 3, and the fourth caps at level 1 and
 * also needs commander level 6. OnEnable refreshes the point text and buttons each time the window
 * opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillWd : MonoBehaviour
{
    SpriteAtlas SkillSprite;
    DataAdapter m_Adapter;
    GameObject m_Mask;
    Text m_SkillPointText;
    Transform m_SkillLayout;
    GameObject m_Skill;
    /// <summary>
    /// Filled in CreateSkillColumn order; ShowAddBG expects exactly four entries.
    /// </summary>
    List<GameObject> m_AddBTList = new List<GameObject>();
    void Awake()
    {
        SkillSprite = GetComponent<SpriteAtlas>();
        m_Adapter = GetComponent<DataAdapter>();
        m_Mask = m_Adapter.FindGameObject("Mask");
        m_SkillPointText = m_Adapter.FindComponent<Text>("SkillPointText");
        m_SkillLayout = m_Adapter.FindGameObject("SkillLayout").transform;
        m_Skill = m_Adapter.FindGameObject("Skill");

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickUp);

        CreateSkillColumn(2);
        CreateSkillColumn(3);
        CreateSkillColumn(4);
        CreateSkillColumn(5);
    }
    private void OnEnable() {
        RefreshPointText();
        ShowAddBG();
    }
    public void CreateSkillColumn(int skillID) {
        // Each column is a clone of the template under the layout. Only the clone is activated;
        // the template itself is left as it is.
        GameObject skillColumn = Instantiate(m_Skill, m_SkillLayout);
        skillColumn.SetActive(true);

        SkillInfo info = ConfigManager.GetSkill(skillID);

        DataAdapter adapter = skillColumn.GetComponent<DataAdapter>();
        GameObject addBT = adapter.FindGameObject("AddBG");
        Text nameText = adapter.FindComponent<Text>("SkillNameText");
        Text skillLevelText = adapter.FindComponent<Text>("SkillLevelText");
        Image skillIcon = adapter.FindComponent<Image>("SkillIcon");
        Text descText = adapter.FindComponent<Text>("DescText");

        m_AddBTList.Add(addBT);
        nameText.text = info.name;
        // The label starts at Lv.0 and is only rewritten by OnClickAddBT.
        skillLevelText.text = "Lv.0";
        skillIcon.sprite = SkillSprite.GetSprite(info.icon.ToString());
        descText.text = SkillMgr.ShowSkillDesc(skillID);

        
        // The closure captures this column's skillID and text widgets, so one handler serves all
        // four columns.
        EventTriggerListener.Get(addBT).onPointerUp.AddListener(
            (eventData) => { OnClickAddBT(eventData, skillID, skillLevelText, descText); }
        );
    }

    private void ShowAddBG() {
        // With no points left, every add button is hidden. Otherwise all are shown and then hidden
        // one by one at their caps.
        if(HeroMgr.commander.skillPoint<1) {
            m_AddBTList[0].SetActive(false);
            m_AddBTList[1].SetActive(false);
            m_AddBTList[2].SetActive(false);
            m_AddBTList[3].SetActive(false);
            return;
        }

        m_AddBTList[0].SetActive(true);
        m_AddBTList[1].SetActive(true);
        m_AddBTList[2].SetActive(true);
        m_AddBTList[3].SetActive(true);

        if (HeroMgr.commander.skillLevel1 >= 3) {
            m_AddBTList[0].SetActive(false);
        }
        if (HeroMgr.commander.skillLevel2 >= 3) {
            m_AddBTList[1].SetActive(false);
        }
        if (HeroMgr.commander.skillLevel3 >= 3) {
            m_AddBTList[2].SetActive(false);
        }
        // The fourth skill's button stays hidden until commander level 6 and again after its
        // single level.
        if (HeroMgr.commander.skillLevel4 >= 1 || HeroMgr.commander.level<6) {
            m_AddBTList[3].SetActive(false);
        }
    }

    public void OpenWd() {
        gameObject.SetActive(true);
    }
    public void CloseWd() {
        gameObject.SetActive(false);
    }
    private void RefreshPointText() {
        // When all four skills are at cap, the finished message replaces the point count.
        if(HeroMgr.commander.skillLevel3 >= 3 && HeroMgr.commander.skillLevel4 >= 1 && HeroMgr.commander.skillLevel2 >= 3 && HeroMgr.commander.skillLevel1 >= 3) {
            m_SkillPointText.text = "技能已学习完毕";
        }
        else {
            m_SkillPointText.text = string.Format("剩余技能点数：{0}", HeroMgr.commander.skillPoint);
        }
    }
    public static void RefreshSkillRedpoint() {
        // The red point shows while points remain, but is hidden again once every skill is at cap,
        // even with points left.
        if (HeroMgr.commander.skillPoint > 0) {
            UIMgr.skillRedpoint.SetActive(true);
        }
        else {
            UIMgr.skillRedpoint.SetActive(false);
        }

        if (HeroMgr.commander.skillLevel3 >= 3 && HeroMgr.commander.skillLevel4 >= 1 && HeroMgr.commander.skillLevel2 >= 3 && HeroMgr.commander.skillLevel1 >= 3) {
            UIMgr.skillRedpoint.SetActive(false);
        }
    }
    private void OnClickAddBT(PointerEventData eventData,int skillID,Text levelText,Text descText) {
        // The point is spent before the level rises. Text, red point and buttons are then
        // refreshed, so spending the last point hides every add button.
        HeroMgr.commander.skillPoint -= 1;
        HeroMgr.commander.AddSkillLevel(skillID);
        RefreshPointText();
        RefreshSkillRedpoint();

        ShowAddBG();


        descText.text = SkillMgr.ShowSkillDesc(skillID);
        levelText.text = string.Format("Lv.{0}", HeroMgr.commander.GetSkillLevel(skillID));
        MessageMgr.SetTip("技能升级成功！");
    }
    private void OnClickUp(PointerEventData eventData) {
        CloseWd();
    }
}
