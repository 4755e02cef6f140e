/*
 * Shows the commander's level, mana and experience in HUD widgets that a DataAdapter on the same
 * object finds by name. Awake caches the widgets in static fields, so the static refresh methods
 * can be called from anywhere with no instance. Init runs the level, mana and experience
 * refreshes, so Awake must have run first. The life bar and life text are cached and public, but
 * nothing here writes to them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommanderTips : MonoBehaviour
{
    DataAdapter m_DataAdapter;
    static Text m_LevelText;
    public static Slider lifeBar;
    public static Text lifeText;
    static Slider m_ManaBar;
    static Text m_ManaText;
    static Slider m_ExpBar;
    public static Text m_ExpText;
    public static Image m_Icon;

    void Awake()
    {
        m_DataAdapter = GetComponent<DataAdapter>();
        m_LevelText = m_DataAdapter.FindComponent<Text>("LevelText");
        lifeBar = m_DataAdapter.FindComponent<Slider>("LifeBar");
        lifeText = m_DataAdapter.FindComponent<Text>("LifeText");
        m_ManaBar = m_DataAdapter.FindComponent<Slider>("ManaBar");
        m_ManaText = m_DataAdapter.FindComponent<Text>("ManaText");
        m_ExpBar = m_DataAdapter.FindComponent<Slider>("ExpBar");
        m_ExpText = m_DataAdapter.FindComponent<Text>("ExpText");
        m_Icon = m_DataAdapter.FindComponent<Image>("Icon");
    }

    public static void Init()
    {
        RefreshLevel();
        RefreshManaBar();
        RefreshExpBar();
    }

    public static void RefreshLevel()
    {
        m_LevelText.text = string.Format("Lv.{0}", HeroMgr.commander.level);
    }

    public static void RefreshManaBar()
    {
        // The slider gets current mana over maximum mana, and the text below truncates both to
        // whole numbers.
        m_ManaBar.value = HeroMgr.commander.currMana / HeroMgr.commander.heroInfo.combatInfo.mana;
        m_ManaText.text = string.Format("{0}/{1}", (int)HeroMgr.commander.currMana, (int)HeroMgr.commander.heroInfo.combatInfo.mana);
    }

    public static void RefreshExpBar()
    {
        // Both operands are cast to float so the division is fractional; for example, 30 of 120
        // experience gives 0.25.
        m_ExpBar.value = (float)HeroMgr.commander.currExp / (float)HeroMgr.commander.maxExp;
        m_ExpText.text = string.Format("{0}/{1}", HeroMgr.commander.currExp, HeroMgr.commander.maxExp);
    }
}
