/*
 * Drives a debug cheat panel. OpenGM toggles the two section buttons, and ExploreGM and CityGM
 * each show one section plus the shared input field. Each cheat handler reads a number from that
 * field, hands it to a game manager and shows a success tip. Awake finds the UI objects by name
 * through the sibling DataAdapter, so they must exist before any handler runs. ClearData sets the
 * static isNoSave flag, which Global checks on quit to skip saving.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GM : MonoBehaviour
{
	private DataAdapter m_Adapter;
	private GameObject m_ExploreGM;
	private GameObject m_CityGM;
	private GameObject m_CityBT;
	private GameObject m_ExploreBT;
	private InputField m_InputField;
	/// <summary>
	/// Tracks whether the panel is showing; OpenGM flips it, and it is the only state the toggle
	/// reads.
	/// </summary>
	private bool isWindowOpen;
	/// <summary>
	/// Static so Global.OnApplicationQuit can read it; only ClearData sets it, and it stays true
	/// for the rest of the run.
	/// </summary>
	public static bool isNoSave = false;
	void Awake()
	{
		m_Adapter = GetComponent<DataAdapter>();
		m_ExploreGM = m_Adapter.FindGameObject("ExploreGM");
		m_CityGM = m_Adapter.FindGameObject("CityGM");
		m_CityBT = m_Adapter.FindGameObject("CityBT");
		m_ExploreBT = m_Adapter.FindGameObject("ExploreBT");
		m_InputField = m_Adapter.FindComponent<InputField>("InputField");
	}

	public void OpenGM()
	{
		if (isWindowOpen == true)
		{
			m_CityBT.SetActive(false);
			m_ExploreBT.SetActive(false);
			m_ExploreGM.SetActive(false);
			m_CityGM.SetActive(false);
			isWindowOpen = false;
			m_InputField.gameObject.SetActive(false);
		}
		else
		{
			// Opening shows only the section buttons; the input field stays hidden until a section
			// is picked.
			m_CityBT.SetActive(true);
			m_ExploreBT.SetActive(true);
			m_ExploreGM.SetActive(false);
			m_CityGM.SetActive(false);
			isWindowOpen = true;
		}
	}

	public void ExploreGM()
	{
		m_CityBT.SetActive(false);
		m_ExploreBT.SetActive(false);
		m_ExploreGM.SetActive(true);
		m_CityGM.SetActive(false);
		m_InputField.gameObject.SetActive(true);
	}

	public void CityGM()
	{
		m_CityBT.SetActive(false);
		m_ExploreBT.SetActive(false);
		m_ExploreGM.SetActive(false);
		m_CityGM.SetActive(true);
		m_InputField.gameObject.SetActive(true);
	}

	
	public void AddCrystal()
	{

		// int.Parse throws on empty or non-numeric input, so the tip after it shows only when the
		// value parsed; the same holds for every handler that parses the field.
		CityResourceMgr.instance.ChangeCrystal(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddStone()
	{
		CityResourceMgr.instance.ChangeStone(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddMagic()
	{
		CityResourceMgr.instance.ChangeMagic(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddVitality()
	{
		CityResourceMgr.instance.ChangeVitality(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddTower()
	{
		TowerEntityMgr.instance.GetTower(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void UnlockArray()
	{
		EmergencyMgr.DoEmergency();
		MessageMgr.SetTip ("作弊成功！");
	}

	public void UnlockDevice()
	{
		EmergencyMgr.currEmergency = EmergencyType.Tornado;
		MessageMgr.SetTip ("作弊成功！");
	}

	public void SaveData()
	{
		RoleDataMgr.instance.SaveRoleData();
		MessageMgr.SetTip ("作弊成功！");
	}

	public void ClearData()
	{
		PlayerPrefs.DeleteAll();
		isNoSave = true;
		MessageMgr.SetTip ("作弊成功！");
	}

	public void GetAchievementPoint()
	{
		string input = m_InputField.text;
		// Splitting with a limit of 2 keeps everything after the first comma in the second part;
		// input without a comma gives one element, so reading inputCell[1] throws.
		string[] inputCell = input.Split(new[]{','},2);

		AchievementMgr.instance.GetAchievementPoint(int.Parse(inputCell[0]),int.Parse(inputCell[1]));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void FinishChapter()
	{
		string input = m_InputField.text;
		string[] inputCell = input.Split(new[]{','},2);
		// Both numbers are 1-based: input "2,3" picks chapterList[1] and its chapterDetailList[2].
		int chapter = int.Parse(inputCell[0])-1;
		int detailOrder = int.Parse(inputCell[1])-1;
		ChapterMgr.instance.FinishChapter(ChapterMgr.instance.chapterList[chapter].chapterDetailList[detailOrder]);
		MessageMgr.SetTip ("作弊成功！");
	}

	public void GetAll()
	{
		TowerEntityMgr.instance.GetTower(5);
		TowerEntityMgr.instance.GetTower(7);
		TowerEntityMgr.instance.GetTower(9);
		TowerEntityMgr.instance.GetTower(11);
		TowerEntityMgr.instance.GetTower(13);
		TowerEntityMgr.instance.GetTower(15);
		for (int i = 0;i < CityBuildingMgr.buildingEntityList.Count;i++)
		{
			if(CityBuildingMgr.buildingEntityList[i].cityBuildingInfo.name == "雕铸室")
			{
				continue;
			}
			// Raises each building one level at a time, calling BuildingTakeEffect before each
			// increment, until level reaches maxLevel. From level 1 with maxLevel 3, the effect
			// runs twice and the building ends at level 3. The building with the name checked
			// above is skipped entirely.
			for (int j = 0;j < CityBuildingMgr.buildingEntityList[i].cityBuildingInfo.maxLevel;j++)
			{
				if(CityBuildingMgr.buildingEntityList[i].level == CityBuildingMgr.buildingEntityList[i].cityBuildingInfo.maxLevel)
				{
					break;
				}
				CityBuildingMgr.instance.BuildingTakeEffect(CityBuildingMgr.buildingEntityList[i]);
				CityBuildingMgr.buildingEntityList[i].level++;
			}
		}
		CityBuildingMgr.oriGold = 120;
		CityBuildingMgr.oriTech = 100;
	}

	public void AddGold()
	{
		MineralMgr.ChangeGold(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddTech()
	{
		MineralMgr.ChangeTech(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddParts()
	{
		HammerMgr.ChangeParts(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddExp()
	{
		HeroMgr.commander.AddExp(int.Parse(m_InputField.text));
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddItem()
	{
		ItemMgr.GetItem(int.Parse(m_InputField.text), 1);
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddEvent()
	{
		// GetEvent returns null for an unknown ID and only logs, so EventTakeEffect then receives
		// null.
		EventInfo eventInfo = ConfigManager.GetEvent(int.Parse(m_InputField.text));
		EventMgr.EventTakeEffect(eventInfo);
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddMonster()
	{
		GameMgr.nextMonsterID =int.Parse(m_InputField.text);
		MessageMgr.SetTip ("作弊成功！");
	}

	public void Wudi()
	{
		foreach(TowerCrl towerCrl in HeroMgr.towerList)
		{
			towerCrl.currAttack_P = 9999;
			towerCrl.currLife = 9999;
		}
		MessageMgr.SetTip ("作弊成功！");
	}

	public void ChangeRound()
	{
		GameMgr.roundCounts = int.Parse(m_InputField.text);
		MessageMgr.SetTip ("作弊成功！");
	}

	public void AddGrace()
	{
		EventInfo eventInfo = ConfigManager.GetEvent(int.Parse(m_InputField.text));
		GraceEffects.EventTakeEffect(eventInfo);
		MessageMgr.SetTip ("作弊成功！");
	}
}
