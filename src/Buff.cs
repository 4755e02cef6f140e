/*
 * Applies a timed stat change to one hero. The constructor adds or subtracts a fixed fraction of
 * the hero's base combat stats to its current ones, and Dispose undoes the same amount once;
 * ReduceHP instead drains life inside Update. Update counts the time down and returns true when it
 * runs out, but it does not dispose the buff, so the caller must call Dispose then. Reset only
 * restarts the countdown.
 */
using UnityEngine;

public class Buff
{
    enum BuffState
    {
        Created,
        Disposed,
    }

    public enum BuffType
    {
        DragonMad,              //龙魂暴走
        EarthShield,            //大地护盾
        GodLanding,             //神兵天降
        ReduceRunSpeed,         //减速
        ReduceAttack,           //降低攻击
        ReduceDefence,          //降低防御
        ReduceHP,               //降低血量
    }

    private BuffState m_State;
    private BuffType m_Type;

    private HeroCrl m_Owner;
    private float m_LeftTime;

    public GameObject BuffEffect;       //buff特效

    /// <summary>
    /// These are fractions of the base stat: with base mAttack 100, DragonMad adds 60 and
    /// GodLanding adds 40 to currAttack_M, and Dispose subtracts the same amounts.
    /// </summary>
    float madRate = 0.6f;
    float shieldRate = 0.3f;
    float godRate = 0.4f;

    public Buff(HeroCrl owner, float duration, BuffType type, GameObject _BuffEffect = null)
    {
        m_State = BuffState.Created;
        m_Owner = owner;
        m_LeftTime = duration;
        m_Type = type;

        // Amounts come from heroInfo.combatInfo, not from current values, so Dispose removes
        // exactly what was added as long as the base stats do not change in between. ReduceHP has
        // no case here and changes nothing at creation.
        switch (m_Type)
        {
            case BuffType.DragonMad:
                m_Owner.currAttack_M += m_Owner.heroInfo.combatInfo.mAttack * madRate;
                m_Owner.currAttack_P += m_Owner.heroInfo.combatInfo.pAttack * madRate;
                break;
            case BuffType.EarthShield:
                m_Owner.currDefence_M += m_Owner.heroInfo.combatInfo.mDefence * shieldRate;
                m_Owner.currDefence_P += m_Owner.heroInfo.combatInfo.pDefence * shieldRate;
                break;
            case BuffType.GodLanding:
                m_Owner.currAttack_M += m_Owner.heroInfo.combatInfo.mAttack * godRate;
                m_Owner.currAttack_P += m_Owner.heroInfo.combatInfo.pAttack * godRate;
                break;
            case BuffType.ReduceRunSpeed:
                // Speed is halved here and doubled in Dispose, so 3.5 becomes 1.75 and then 3.5
                // again if nothing else changes the speed meanwhile.
                m_Owner.nav.speed = m_Owner.nav.speed * 0.5f;
                break;
            case BuffType.ReduceAttack:
                m_Owner.currAttack_M -= m_Owner.heroInfo.combatInfo.mAttack * 0.5f;
                m_Owner.currAttack_P -= m_Owner.heroInfo.combatInfo.pAttack * 0.5f;
                break;
            case BuffType.ReduceDefence:
                m_Owner.currDefence_M -= m_Owner.heroInfo.combatInfo.mDefence * 0.5f;
                m_Owner.currDefence_P -= m_Owner.heroInfo.combatInfo.pDefence * 0.5f;
                break;
        }
        BuffEffect = _BuffEffect;
    }

    public HeroCrl Owner
    {
        get { return m_Owner; }
    }

    public float LeftTime
    {
        get { return m_LeftTime; }
    }

    public bool IsDisposed
    {
        get { return m_State == BuffState.Disposed; }
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Dispose()
    {
        // The state check makes repeated Dispose calls do nothing, so the stat changes are never
        // reversed twice.
        if (m_State == BuffState.Disposed)
            return;

        m_State = BuffState.Disposed;

        switch (m_Type)
        {
            case BuffType.DragonMad:
                m_Owner.currAttack_M -= m_Owner.heroInfo.combatInfo.mAttack * madRate;
                m_Owner.currAttack_P -= m_Owner.heroInfo.combatInfo.pAttack * madRate;
                break;

            case BuffType.EarthShield:
                m_Owner.currDefence_M -= m_Owner.heroInfo.combatInfo.mDefence * shieldRate;
                m_Owner.currDefence_P -= m_Owner.heroInfo.combatInfo.pDefence * shieldRate;
                break;

            case BuffType.GodLanding:
                m_Owner.currAttack_M -= m_Owner.heroInfo.combatInfo.mAttack * godRate;
                m_Owner.currAttack_P -= m_Owner.heroInfo.combatInfo.pAttack * godRate;
                break;

            case BuffType.ReduceRunSpeed:
                // A dead hero or one with no nav agent gets no speed restore; BuffEffect is still
                // destroyed below.
                if (m_Owner.isDead || m_Owner.nav == null)
                    break;
                m_Owner.nav.speed = m_Owner.nav.speed * 2;
                break;
            case BuffType.ReduceAttack:
                m_Owner.currAttack_M += m_Owner.heroInfo.combatInfo.mAttack * 0.5f;
                m_Owner.currAttack_P += m_Owner.heroInfo.combatInfo.pAttack * 0.5f;
                break;
            case BuffType.ReduceDefence:
                m_Owner.currDefence_M += m_Owner.heroInfo.combatInfo.mDefence * 0.5f;
                m_Owner.currDefence_P += m_Owner.heroInfo.combatInfo.pDefence * 0.5f;
                break;
        }
        if (BuffEffect != null)
        {
            GameObject.Destroy(BuffEffect);
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="elapsedTime">经历的时间 单位s</param>
    /// <returns> 是否结束</returns>
    public bool Update(float elapsedTime)
    {
        if (m_State == BuffState.Disposed)
            return true;

        if (m_Type == BuffType.ReduceHP)
        {
            if (!m_Owner.isDead)
            {
                // This drains 5% of base life per second, scaled by the tick: base life 1000 and a
                // 0.02 s tick remove 1 point, which is 50 per second.
                m_Owner.currLife -= m_Owner.heroInfo.combatInfo.life * 0.05f * elapsedTime;
                m_Owner.lifeBar.RefreshLifeBar();
            }
        }

        // The countdown runs even while the owner is dead; a disposed buff has already reported
        // finished above.
        m_LeftTime -= elapsedTime;

        if (m_LeftTime <= 0)
            return true;
        return false;
    }

    /// <summary>
    /// 重置Buff
    /// </summary>
    /// <param name="duration"></param>
    /// <param name="paras"></param>
    public void Reset(float duration, params object[] paras)
    {
        if (m_State == BuffState.Disposed)
            return;

        // Stats are not reapplied, so refreshing a buff does not stack its effect; paras is
        // ignored.
        m_LeftTime = duration;
    }

    /// <summary>
    /// 叠加Buff
    /// </summary>
    public void OverLay(HeroCrl owner, float duration, params object[] paras)
    {
        // Nothing follows the check, so an overlay changes neither duration nor stats.
        if (m_State == BuffState.Disposed)
            return;
    }
}
