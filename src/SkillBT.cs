/*
 * Runs one commander skill button, chosen by skillIndex, which must be set before Awake reads the
 * commander's skill. In each combat frame, Update shows a cooldown overlay filled by the remaining
 * fraction and a no-mana overlay. Each overlay carries its own click tip, while the button itself
 * casts the skill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillBT : MonoBehaviour
{
    DataAdapter m_Adapter;
    GameObject m_NoMana;
    Image m_CoolDown;
    Text m_ManaText;
    public int skillIndex;
    SkillInfo m_SkillInfo;
    void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();
        m_NoMana = m_Adapter.FindGameObject("NoMana");
        m_CoolDown = m_Adapter.FindComponent<Image>("CoolDown");
        m_ManaText = m_Adapter.FindComponent<Text>("ManaText");

        // Read once in Awake, so HeroMgr.commander must exist when this button wakes.
        m_SkillInfo = HeroMgr.commander.skillInfo[skillIndex];
        EventTriggerListener.Get(gameObject).onPointerUp.AddListener(OnClickSkillBT);
        EventTriggerListener.Get(m_CoolDown.gameObject).onPointerUp.AddListener(OnClickCoolDown);
        EventTriggerListener.Get(m_NoMana).onPointerUp.AddListener(OnClickNoMana);
    }

    private void Start() {
    }

    private void OnEnable() {
        // Cost is the base mana scaled by both reductions, e.g. 40 × 0.9 × 1 gives 36. The same
        // product is computed again in Update for the mana check.
        float mana = m_SkillInfo.mana * TechEffects.manaReduce * GraceEffects.manaReduce;
        m_ManaText.text = mana.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // Outside combat the overlays keep their last state.
        if (GameMgr.currGameState != GameMgr.GameState.Combat) { return; }

        if (HeroMgr.commander.isDead) {
            // A dead commander reuses the no-mana overlay and skips the cooldown and mana checks.
            m_NoMana.SetActive(true);
            return;
        }

        if (HeroMgr.commander.coolDown.coolDownDic.ContainsKey(m_SkillInfo.name)) {
            if (HeroMgr.commander.coolDown.coolDownDic[m_SkillInfo.name] > 0) {
                m_CoolDown.gameObject.SetActive(true);
                // Fill is remaining cooldown over total cooldown, e.g. 3 of 10 seconds gives 0.3.
                m_CoolDown.fillAmount = HeroMgr.commander.coolDown.GetCoolDown(m_SkillInfo.name) / m_SkillInfo.coolTime;

            }
            else {
                m_CoolDown.gameObject.SetActive(false);
            }
        }
        else {
            m_CoolDown.gameObject.SetActive(false);
        }

        float mana = m_SkillInfo.mana * TechEffects.manaReduce * GraceEffects.manaReduce;
        if (HeroMgr.commander.currMana < mana) {
            m_NoMana.SetActive(true);
        }
        else {
            m_NoMana.SetActive(false);
        }
    }

    public void OnClickSkillBT(PointerEventData eventData) {
        HeroMgr.commander.UseSkill(skillIndex);
    }
    public void OnClickCoolDown(PointerEventData eventData) {
        MessageMgr.SetTip("技能处于冷却中！");
    }
    public void OnClickNoMana(PointerEventData eventData) {
        // The no-mana overlay also stands for a dead commander, so this tip tells the two cases
        // apart.
        if (HeroMgr.commander.isDead) {
            MessageMgr.SetTip("主将阵亡无法施放！");
        }
        else {
            MessageMgr.SetTip("能量不足！");
        }
    }
}
