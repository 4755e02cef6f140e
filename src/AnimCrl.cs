/*
 * Keeps per-state countdowns beside a hero's Animator so callers can ask whether an attack or
 * skill has finished. PlayAnim fires the trigger and ActionID, then stores a time for Skill1 and
 * Attack. OnUpdate must be called each tick to count that time down, and isAnimationDone reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimCrl
{
	HeroCrl heroCrl;
	public Animator animator;
    public Dictionary<State, float> stateTime = new Dictionary<State, float>();

	public AnimCrl(HeroCrl _heroCrl)
	{
		heroCrl = _heroCrl;
		animator = heroCrl.GetComponent<Animator>();
	}

    public void OnUpdate(float time)
    {
        // Keys are copied first so the loop can write into the dictionary without enumerating it
        // at the same time.
        var keys = new State[stateTime.Count];
        stateTime.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            if (stateTime[keys[i]] > 0)
            {
                stateTime[keys[i]] = stateTime[keys[i]] - time;
            }
        }
    }

	public void PlayAnim(State state)
	{
		heroCrl.heroState = state;
        animator.speed = 1;
        animator.SetTrigger(state.ToString());
        animator.SetInteger("ActionID",(int)state);

        #region 修改武将动画是随机播放的问题
        if (state == State.Skill1)
        {
            stateTime[state] = GetLength(state);
        }
        if (state == State.Attack)
        {
            stateTime[state] = heroCrl.currAttackRate;
            // The speed stretches the clip to fit the attack rate: a 1.2 s clip with
            // currAttackRate 0.6 plays at speed 2.
            float speed = GetLength(State.Attack) / heroCrl.currAttackRate;
            animator.speed = speed;
        }
        #endregion
    }

    #region 是否播放完对应动画
    public bool isAnimationDone(State state)
    {
        if (!stateTime.ContainsKey(state))
        {
            return true;
        }

        if (stateTime[state] <= 0)			//动作都没有播放过(没有记录)或者动作播放完了，说明武将的当前动作可以被执行或者当前技能CD已完毕
        {
            return true;
        }

        return false;
    }
    #endregion

    #region 获取对应动画播放时间
    public float GetLength(State state)
    {
        string path = string.Format("Character_00{0}/{1}", heroCrl.heroInfo.icon, state);
        return ConfigManager.GetAnimTime(path);
    }
    #endregion
}
