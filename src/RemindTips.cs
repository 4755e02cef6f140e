/*
 * Drives the in-battle HUD. Start looks up every widget through the DataAdapter on the same
 * object, wires pointer handlers for the help window, the level window, the quit button and the
 * monster-info button, then fills the title, max-wave, wave, hero-power and life-bar texts. The
 * wave, power and life widgets sit in static fields so other code can refresh them through the
 * static Refresh methods after a change; those methods must not run before Start has assigned the
 * fields. Holding the monster-info button shows a tips panel filled from GameMgr and EmergencyMgr,
 * and releasing it hides the panel again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RemindTips : MonoBehaviour
{
    private DataAdapter m_Adapter;

    /// <summary>
    /// Static like the other fields the static methods use, so callers need no instance; if more
    /// than one RemindTips starts, the last Start's widgets are the ones refreshed.
    /// </summary>
    private static Text m_RoundCountText;

    private static GameObject m_MonsterInfoBT;
    private static Text m_PowerText;
    private Text m_MonsterName;
    private Text m_MonsterDuty;

    private GameObject m_MosterInfoTips;
    private Text m_MonsterPowerText;

    private Text m_TitleText;


    private static Text m_CurrRoundText;
    private Text m_MaxRoundText;

    private static Slider m_LifeBar;
    private static Text m_LifeText;

    private GameObject m_Emergency;
    private Text m_EmergencyText;

    private GameObject m_Icon;
    private GameObject m_LevelWd;
    private GameObject m_Mask;
    private GameObject m_CloseBT;
    private GameObject m_QuitBT;


    private GameObject m_HelpWd;

    private GameObject m_HelpBT;
    //============================================================================//


    void Start()
    {

        m_Adapter = GetComponent<DataAdapter>();

        m_RoundCountText = m_Adapter.FindComponent<Text>("RoundCountText");

        m_MonsterInfoBT = m_Adapter.FindGameObject("MonsterInfoBT");

        m_PowerText = m_Adapter.FindComponent<Text>("PowerText");

        m_MonsterName = m_Adapter.FindComponent<Text>("MonsterName");

        m_MonsterDuty = m_Adapter.FindComponent<Text>("MonsterDuty");

        m_MosterInfoTips = m_Adapter.FindGameObject("MosterInfoTips");

        m_MonsterPowerText = m_Adapter.FindComponent<Text>("MonsterPowerText");

        m_TitleText = m_Adapter.FindComponent<Text>("TitleText");

        m_CurrRoundText = m_Adapter.FindComponent<Text>("CurrRoundText");

        m_MaxRoundText = m_Adapter.FindComponent<Text>("MaxRoundText");

        m_LifeBar = m_Adapter.FindComponent<Slider>("LifeBar");

        m_LifeText = m_Adapter.FindComponent<Text>("LifeText");


        m_Emergency = m_Adapter.FindGameObject("Emergency");
        m_EmergencyText = m_Adapter.FindComponent<Text>("EmergencyText");

        m_Icon = m_Adapter.FindGameObject("Icon");

        m_LevelWd = m_Adapter.FindGameObject("LevelWd");

        m_Mask = m_Adapter.FindGameObject("Mask");

        m_CloseBT = m_Adapter.FindGameObject("CloseBT");

        m_QuitBT = m_Adapter.FindGameObject("QuitBT");

        m_HelpWd = m_Adapter.FindGameObject("HelpWd");

        m_HelpBT = m_Adapter.FindGameObject("HelpBT");

        // The help window's Mask and CloseBT are found through HelpWd's own DataAdapter, so those
        // names resolve inside that window and not to this object's Mask and CloseBT.
        m_HelpBT.GetComponent<Button>().onClick.AddListener(OnClickHelpBT);

        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("Mask")).onPointerUp.AddListener(OnCloseHelpWd);
        EventTriggerListener.Get(m_HelpWd.GetComponent<DataAdapter>().FindGameObject("CloseBT")).onPointerUp.AddListener(OnCloseHelpWd);

        // Icon opens the level window, and both its Mask and CloseBT close it through the same
        // handler.
        EventTriggerListener.Get(m_Icon).onPointerUp.AddListener(
            (eventData) =>
            {
                OnClickIcon(eventData, m_LevelWd);
            }
            );

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(
            (eventData) =>
            {
                OnClickMask(eventData, m_LevelWd);
            }
            );

        EventTriggerListener.Get(m_CloseBT).onPointerUp.AddListener(
            (eventData) =>
            {
                OnClickMask(eventData, m_LevelWd);
            }
            );

        EventTriggerListener.Get(m_QuitBT).onPointerUp.AddListener(OnClickQuitBT);

        // Chapter name followed by the detail name in parentheses, e.g. chapter "A" and detail "B"
        // give "A(B)".
        m_TitleText.text = string.Format("{0}({1})", Global.instance.currChapterEntity.chapterInfo.name, Global.instance.currDetailEntity.chapterDetailInfo.name);

        // A maxRound of 0 means no cap, so a fixed label replaces the number; a value such as 20
        // is shown as "20".
        string max = Global.instance.currDetailEntity.chapterDetailInfo.maxRound == 0 ? "无限" : Global.instance.currDetailEntity.chapterDetailInfo.maxRound.ToString();

        m_MaxRoundText.text = string.Format("<color=yellow>最大波次:{0}</color>", max);


        // Down and up on the same button make the monster tips a press-and-hold panel: pointer
        // down shows and fills it, pointer up hides it.
        EventTriggerListener.Get(m_MonsterInfoBT).onPointerDown.AddListener(OnClickInfoBTDown);

        EventTriggerListener.Get(m_MonsterInfoBT).onPointerUp.AddListener(OnClickInfoBTUp);

        // Initial fill; later updates come from outside calls to these same static methods.
        RefreshRoundCountText();

        RefreshHeroPowerText();

        RefreshTotalLifeBar();

    }

    public static void RefreshTotalLifeBar()
    {
        // Cast to float before dividing so the slider gets a fraction instead of integer
        // division's 0; e.g. 30 of 120 HP gives 0.25 and the text "30/120".
        m_LifeBar.value = (float)MineralMgr.currTotalHP / MineralMgr.max_TotalHP;
        m_LifeText.text = string.Format("{0}/{1}", MineralMgr.currTotalHP, MineralMgr.max_TotalHP);
    }


    public static void RefreshRoundCountText()
    {
        // While an event is running, the round counter shows a fixed phase label instead of a
        // number, and m_CurrRoundText keeps its previous text.
        if (EventMgr.currEvent == null)
        {
            m_RoundCountText.text = GameMgr.roundCounts.ToString();
            m_CurrRoundText.text = string.Format("当前波次:{0}", GameMgr.roundCounts);
        }
        else
        {
            m_RoundCountText.text= "事件阶段";
        }
    }

    public static void RefreshHeroPowerText()
    {
        // Runs before heroPower is read, so the text shows whatever this call sets.
        GameMgr.GetHeroPower();
        m_PowerText.text = GameMgr.heroPower.ToString();
    }

    private void ShowMonsterInfo()
    {

        // Emergency panel visibility follows EmergencyMgr.currEmergency each time the tips open,
        // with its text from GetEmergencyDesc.
        if (EmergencyMgr.currEmergency==EmergencyType.None)
        {
            m_Emergency.SetActive(false);
        }
        else
        {
            m_Emergency.SetActive(true);
            m_EmergencyText.text = GetEmergencyDesc(EmergencyMgr.currEmergency);
        }
        



        // During an event the next monster is hidden behind placeholders, and the method returns
        // before nextMonsterID is looked up.
        if (EventMgr.currEvent != null)
        {
            m_MonsterName.text = "????";
            m_MonsterDuty.text = "????";
            m_MonsterPowerText.text = "????";
            return;
        }


        HeroInfo heroInfo = ConfigManager.GetHero(GameMgr.nextMonsterID);
        m_MonsterName.text = heroInfo.name;
        m_MonsterDuty.text = heroInfo.duty;
        // Called before nextMonsterPower is read, so the shown value is the one this call sets.
        GameMgr.GetNextMonsterPower();
        m_MonsterPowerText.text = GameMgr.nextMonsterPower.ToString();
    }

    /// <summary>
    /// Tints the monster-info button's BG and Icon children red while the emergency is anything
    /// other than None and white otherwise; it needs child objects with exactly those names.
    /// </summary>
    public static void ChangeBTColor()
    {
        Image bgImage= m_MonsterInfoBT.transform.Find("BG").GetComponent<Image>();
        Image iconImage = m_MonsterInfoBT.transform.Find("Icon").GetComponent<Image>();
        if (EmergencyMgr.currEmergency == EmergencyType.None)
        {
            bgImage.color = Color.white;
            iconImage.color = Color.white;
        }
        else
        {
            bgImage.color = Color.red;
            iconImage.color = Color.red;
        }
    }

    /// <summary>
    /// Maps each listed emergency type to its warning text; None or any type not listed returns an
    /// empty string.
    /// </summary>
    public static string GetEmergencyDesc(EmergencyType type)
    {
        string desc = string.Empty;
        switch (type)
        {
            case EmergencyType.Strike:
                desc = "下波后方将出现敌方突袭，请调整阵型加以应对";
                break;
            case EmergencyType.SandStorm:
                desc = "下波将出现全场范围的沙暴，所有远程单位物攻与魔攻降低50%";
                break;
            case EmergencyType.Tornado:
                desc = "下波某些位置将出现流沙法阵,走近的单位将降低50%移动速度（对蛮锤与主将无效）";
                break;
            case EmergencyType.DefenceCurse:
                desc = "下波将出现全场范围的凋零诅咒，所有单位物防与魔防降低50%（对主将无效）";
                break;
            case EmergencyType.HPCurse:
                desc = "下波某些位置将出现衰老诅咒,走近的单位血量将持续降低（对主将无效）";
                break;
        }
        return desc;
    }



    private void OnClickHelpBT()
    {
        m_HelpWd.SetActive(true);
    }

    private void OnCloseHelpWd(PointerEventData arg0)
    {
        m_HelpWd.SetActive(false);
    }

    private void OnClickInfoBTDown(PointerEventData eventData)
    {
        m_MosterInfoTips.SetActive(true);
        ShowMonsterInfo();
    }


    private void OnClickInfoBTUp(PointerEventData eventData)
    {
        m_MosterInfoTips.SetActive(false);
    }

    private void OnClickQuitBT(PointerEventData arg0)
    {
        // Opens the failure window through UIMgr with the arguments true and 0, then closes the
        // level window.
        UIMgr.ShowFaildWd(true, 0);
        m_LevelWd.SetActive(false);
    }

    /// <summary>
    /// The callers always pass m_LevelWd in.
    /// </summary>
    private void OnClickMask(PointerEventData eventData, GameObject levelWd)
    {
        // Shared by the level window's Mask and CloseBT, so both simply hide it.
        levelWd.SetActive(false);
    }

    private void OnClickIcon(PointerEventData eventData, GameObject levelWd)
    {
        levelWd.SetActive(true);
    }

}
