/*
 * Drives a tower unit through Unity callbacks. Start builds its helpers and copies stats from
 * heroInfo, and Update runs AI, cooldowns, animation and combat only while the tower is alive and
 * the game is in Combat. Fighting flags death and sends TowerToDie. ToDie charges base HP and
 * destroys the object after the die animation, while ResetTower removes it at once. RefreshProp
 * recomputes stats from baseTowerInfo and bonus totals.
 */
using UnityEngine;
using System.Collections.Generic;


public class TowerCrl: HeroCrl 
{
	public  TowerAI towerAI;
	public BuildingCrl buildingCrl;
	public HeroInfo baseTowerInfo; //用于计算buff之类的加成
	public bool isReinforcement;   //是否是援兵
	void Start()
	{
		heroType = HeroType.Tower;
		isInEmergency = false;
		nav              = GetComponent<UnityEngine.AI.NavMeshAgent>();
		navObstacle      = GetComponent<UnityEngine.AI.NavMeshObstacle>();
		isReinforcement = false;

		// Obstacle radii of 0.4 or more are set to 0.5, so 0.8 becomes 0.5; smaller radii stay as
		// they are.
		if(navObstacle.radius >= 0.4f)
		{
			navObstacle.radius = 0.5f;
		}
		navObstacle.carvingMoveThreshold = 0.2f;

		animCrl          = new AnimCrl(this);
		towerAI          = new TowerAI(this);
		coolDown         = new CoolDown();
		lifeBar          = new LifeBar(this);
		heroModel        = this.gameObject;
		skillInfo        = new SkillInfo[heroInfo.skillID.Length];
		for(int i = 0; i < heroInfo.skillID.Length; i++)
		{
			skillInfo[i] = ConfigManager.GetSkill(heroInfo.skillID[i]);
		}
		currLife         = heroInfo.combatInfo.life;              
		currAttack_P     = heroInfo.combatInfo.pAttack;           
		currAttack_M     = heroInfo.combatInfo.mAttack;           
		currDefence_P    = heroInfo.combatInfo.pDefence;          
		currDefence_M    = heroInfo.combatInfo.mDefence;          
		currAttackRate   = skillInfo[0].coolTime;      //英雄的攻击速度是由普攻技能控制的        
		currRunSpeed     = heroInfo.combatInfo.runSpeed;      
		// Config speed is scaled down by 100 for the agent, so runSpeed 350 gives nav.speed 3.5.
		nav.speed        = currRunSpeed / 100;                
	}
	void Update()
	{
		if(!isDead && GameMgr.currGameState == GameMgr.GameState.Combat)
		{
			towerAI.DoAI();				//manager类的东西，跟英雄性情有关
			coolDown.UpdateTime(Time.deltaTime);	//跟英雄自己有关
			animCrl.OnUpdate(Time.deltaTime);     //跟英雄的动作有关
			
			lifeBar.FaceToCamera();               //血条
			Fighting();							  //战斗
			if (floatText != null)				  //浮动文本  
			{
				if(floatText.obj.activeInHierarchy)
				{
					floatText.OnUpdate();
				}
			}
		}
	}

	public void ResetTower()
	{
		// The isDead guard makes repeat calls return early. The tower leaves towerList before its
		// object is destroyed immediately.
		if(isDead)
			return;
		HeroMgr.towerList.Remove(this);
		isDead = true;
		towerAI.StopTimer();
		Destroy(gameObject);

	}

	public void FindEnemy()
	{
		if(HeroMgr.monsterList == null)
			return;
		if (HeroMgr.monsterList.Count >= 1)
		{
			enemy = GetNearestMonster();//寻找攻击距离内且最近的怪物
		}
		else
		{
			enemy = null;
		}
	}

	public void ToDie()
	{
		if(!isReinforcement)
		{
			// Towers with energy above 2 cost 2 base HP and others cost 1, minus protectHP; energy
			// 3 with protectHP 1 costs 1.
			int lostLife = buildingCrl.buildingInfo.energy >2?2:1;
			lostLife -= GraceEffects.protectHP;
			MineralMgr.ChangeTotalHP(-lostLife);
		}
		animCrl.PlayAnim(State.Die);//播放死亡动画
		lifeBar.HideLifeBar();      //隐藏生命条

		
		towerAI.StopTimer();        //清空state消息的等待队列
		Destroy(gameObject, animCrl.GetLength(State.Die));//删除实体
	}

	void Fighting()
	{
		// Death is flagged here once: navigation is turned off and TowerToDie is sent with this
		// tower, and later frames return early through isDead.
		if(currLife <= 0 && !isDead)
		{
			nav.enabled =false;
			navObstacle.enabled = false;
			EventSystem.Send(EventID.TowerToDie, new object[]{this});
			isDead = true;
		}
		
		if(isDead)
		{
			return;
		}
		if(enemy != null)
		{
			if (enemy.isDead)
			{
				FindEnemy();
			}
		}
			
		
		OnAttack();  
	}

	/*刷新属性*/
	public void RefreshProp()
	{
		// Each stat is base times one plus the summed bonus fractions, so base life 1000 with
		// bonuses 0.1, 0.2 and 0 gives 1300. The current values are reset to these, which returns
		// currLife to full.
		heroInfo.combatInfo.life 	 = baseTowerInfo.combatInfo.life	  * (1 + EquipmentMgr.addBuildingLife + TechEffects.addBuildingLife + HeroMgr.addAdditionalLife);
		heroInfo.combatInfo.pAttack	 = baseTowerInfo.combatInfo.pAttack  * (1 + EquipmentMgr.addBuildingAttack_P + TechEffects.addBuildingAttack_P + HeroMgr.addAdditionAttack_P);
		heroInfo.combatInfo.mAttack	 = baseTowerInfo.combatInfo.mAttack  * (1 + EquipmentMgr.addBuildingAttack_M + TechEffects.addBuildingAttack_M + HeroMgr.addAdditionAttack_M);
		heroInfo.combatInfo.pDefence = baseTowerInfo.combatInfo.pDefence * (1 + EquipmentMgr.addBuildingDefence_P + TechEffects.addBuildingDefence_P + HeroMgr.addAdditionDefence_P);
		heroInfo.combatInfo.mDefence = baseTowerInfo.combatInfo.mDefence * (1 + EquipmentMgr.addBuildingDefence_M + TechEffects.addBuildingDefence_M + HeroMgr.addAdditionDefence_M);
		currLife         = heroInfo.combatInfo.life;              
		currAttack_P     = heroInfo.combatInfo.pAttack;           
		currAttack_M     = heroInfo.combatInfo.mAttack;           
		currDefence_P    = heroInfo.combatInfo.pDefence;          
		currDefence_M    = heroInfo.combatInfo.mDefence;
	}

	public void RefreshSkill()
	{
		// Refills the array built in Start, so skillID must not become longer than it was then.
		for(int i = 0; i < heroInfo.skillID.Length; i++)
		{
			skillInfo[i] = ConfigManager.GetSkill(heroInfo.skillID[i]);
		}	
	}
}
