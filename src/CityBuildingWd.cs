/*
 * Drives a city-building screen: it pairs tagged scene objects with the building entities held by
 * CityBuildingMgr and colours each tile by its build state. Tapping a tile opens a detail window
 * that shows the current and next level, the stone cost and the required level of entry 0. The
 * build button in that window checks stone and that requirement, spends the stone, raises the
 * level, redraws both views and saves. Awake wires up the help and detail windows and collects the
 * tiles; OnEnable redraws the list each time the screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CityBuildingWd : MonoBehaviour {

	/// <summary>
	/// Tiles found by tag; position i is drawn from CityBuildingMgr.buildingEntityList[i], so the
	/// two lists must line up by index.
	/// </summary>
	private List<GameObject> buildingObjList;

	/// <summary>
	/// Entity of the last tapped tile; ShowBuildingInfoWd and OnClickBuildingBT both read it, so it
	/// must be set before either runs.
	/// </summary>
	private CityBuildingEntity currBuildingEntity;

	private DataAdapter m_Adapter;

	private GameObject m_BuildingInfoWd;

	private ScrollRect m_ScrollRect;

	private GameObject m_HelpWd;
	private GameObject m_HelpBT;

	private GameObject m_Mask;
	private GameObject m_CloseBT;
	private Text m_NameText;
	private Image m_Icon;
	private Text m_DescText;
	private GameObject m_BuildButton;
	private Text m_StoneText;
	private GameObject m_LevelChange;
	private Text m_LevelText1;
	private Text m_LevelText2;
	private GameObject m_EffectChange;
	private Text m_EffectText1;
	private Text m_EffectText2;
	private Text m_NeedText;
	private GameObject m_Need;
	private GameObject m_FullLevel;
	private Text m_FullEffectText;
	private Text m_FullLevelText;

	/// <summary>
	/// Unity runs Awake before OnEnable, so the tile list and window references exist before the
	/// first RefreshBuildingList.
	/// </summary>
	void Awake(){
		buildingObjList = new List<GameObject> ();
		currBuildingEntity = null;

		m_Adapter = GetComponent<DataAdapter> ();
		m_BuildingInfoWd = m_Adapter.FindGameObject ("BuildingInfoWd");
		m_ScrollRect = m_Adapter.FindComponent<ScrollRect> ("ScrollRect");
		m_HelpWd = m_Adapter.FindGameObject ("HelpWd");
		m_HelpBT = m_Adapter.FindGameObject ("HelpBT");
		m_HelpBT.GetComponent<Button> ().onClick.AddListener (OnClickHelpBT);
		EventTriggerListener.Get (m_HelpWd.GetComponent<DataAdapter> ().FindGameObject ("Mask")).onPointerUp.AddListener (OnCloseHelpWd);
		EventTriggerListener.Get (m_HelpWd.GetComponent<DataAdapter> ().FindGameObject ("CloseBT")).onPointerUp.AddListener (OnCloseHelpWd);
		// Must run before any tile can be tapped, because ShowBuildingInfoWd writes to the fields
		// filled here.
		InitInfoWd ();
		InitBuildingObjList ();
	}

	void OnEnable(){
		RefreshBuildingList ();
	}

	private void InitInfoWd(){
		DataAdapter dataAdapter = m_BuildingInfoWd.GetComponent<DataAdapter> ();
		m_Mask = dataAdapter.FindGameObject ("Mask");
		m_CloseBT = dataAdapter.FindGameObject ("CloseBT");
		m_NameText = dataAdapter.FindComponent<Text> ("NameText");
		m_Icon = dataAdapter.FindComponent<Image> ("Icon");
		m_DescText = dataAdapter.FindComponent<Text> ("DescText");
		m_BuildButton = dataAdapter.FindGameObject ("BuildButton");
		m_StoneText = dataAdapter.FindComponent<Text> ("StoneText");
		m_LevelChange = dataAdapter.FindGameObject ("LevelChange");
		m_LevelText1 = dataAdapter.FindComponent<Text> ("LevelText1");
		m_LevelText2 = dataAdapter.FindComponent<Text> ("LevelText2");
		m_EffectChange = dataAdapter.FindGameObject ("EffectChange");
		m_EffectText1 = dataAdapter.FindComponent<Text> ("EffectText1");
		m_EffectText2 = dataAdapter.FindComponent<Text> ("EffectText2");
		m_NeedText = dataAdapter.FindComponent<Text> ("NeedText");
		m_Need = dataAdapter.FindGameObject ("Need");
		m_FullLevel = dataAdapter.FindGameObject ("FullLevel");
		m_FullEffectText = dataAdapter.FindComponent<Text> ("FullEffectText");
		m_FullLevelText = dataAdapter.FindComponent<Text> ("FullLevelText");
		EventTriggerListener.Get (m_Mask).onPointerUp.AddListener (OnClickCloseBT);
		EventTriggerListener.Get (m_CloseBT).onPointerUp.AddListener (OnClickCloseBT);
	}

	private void InitBuildingObjList(){
		GameObject[] objs = GameObject.FindGameObjectsWithTag ("BuildingObj");
		for (int i = 0; i < objs.Length; i++) {
			buildingObjList.Add (objs [i]);
		}
	}

	/// <summary>
	/// Redraws every tile from its entity and rebinds its handlers. It runs on each enable and
	/// after each build.
	/// </summary>
	private void RefreshBuildingList(){
		for (int i = 0; i < buildingObjList.Count; i++) {
			CityBuildingEntity buildingEntity = CityBuildingMgr.buildingEntityList [i];
			Image icon = buildingObjList [i].transform.Find ("Icon").GetComponent<Image> ();
			Text nameText = buildingObjList [i].transform.Find ("NameText").GetComponent<Text> ();
			Text levelText = buildingObjList [i].transform.Find ("LevelText").GetComponent<Text> ();
			nameText.text = buildingEntity.cityBuildingInfo.name;
			// Unbuilt tile: grey (100/255, about 0.39, per channel) while entry 0's level is below
			// condition[0], otherwise green to mark it as buildable now.
			if (buildingEntity.level < 1) {
				float gray = 100 / 255.0f;
				if (CityBuildingMgr.buildingEntityList [0].level < buildingEntity.cityBuildingInfo.condition [0]) {
					icon.color = new Color (gray, gray, gray);
					nameText.color = new Color (gray, gray, gray);
					levelText.color = new Color (gray, gray, gray);
				} else {
					icon.color = new Color (0 / 255.0f, 255 / 255.0f, 128 / 255.0f);
					nameText.color = new Color (143 / 255.0f, 214 / 255.0f, 155 / 255.0f);
					levelText.color = new Color (143 / 255.0f, 214 / 255.0f, 155 / 255.0f);
				}
				levelText.text = "未建造";
			} else {
				icon.color = Color.white;
				nameText.color = new Color (100 / 255.0f, 255 / 255.0f, 255 / 255.0f);
				levelText.color = new Color (100 / 255.0f, 140 / 255.0f, 255 / 255.0f);
				levelText.text = string.Format ("等级{0}", buildingEntity.level);
				// A tile at maxLevel overrides the level colour set above with yellow.
				if (buildingEntity.level == buildingEntity.cityBuildingInfo.maxLevel) {
					levelText.color = Color.yellow;
				}
			}
			GameObject go = buildingObjList [i];
			// Handlers are added again on every refresh, so the old ones are removed first to keep
			// a single tap from firing more than once.
			EventTriggerListener.RemoveListener (go);
			// buildingEntity, icon and go are declared inside the loop, so each closure keeps its
			// own tile's values rather than the last one's.
			EventTriggerListener.Get (go).onPointerUp.AddListener ((eventdata) => {
				OnClickBuildingIcon (eventdata, buildingEntity, icon, go);
			});
			// The tile takes the pointer events, so drags are forwarded to the ScrollRect to keep
			// the list scrollable across tiles.
			EventTriggerListener.Get (go).onBeginDrag.AddListener (OnBeginDragBuildingObj);
			EventTriggerListener.Get (go).onDrag.AddListener (OnDragBuildingObj);
			EventTriggerListener.Get (go).onEndDrag.AddListener (OnEndDragBuildingObj);
		}
	}

	/// <summary>
	/// Arrays are indexed by the current level L: stone[L] and condition[L] apply to the step from
	/// L to L+1, effectRate[L-1] is the current effect and effectRate[L] the next. For L = 2 the
	/// cost is stone[2] and the effects shown are effectRate[1] and effectRate[2].
	/// </summary>
	private void ShowBuildingInfoWd(Image icon){
		m_BuildingInfoWd.SetActive (true);
		m_NameText.text = currBuildingEntity.cityBuildingInfo.name;
		m_Icon.sprite = icon.sprite;
		m_DescText.text = currBuildingEntity.cityBuildingInfo.desc;
		if (currBuildingEntity.level == currBuildingEntity.cityBuildingInfo.maxLevel) {
			m_BuildButton.SetActive (false);
			m_LevelChange.SetActive (false);
			m_EffectChange.SetActive (false);
			m_Need.SetActive (false);
			m_FullLevel.SetActive (true);
			// At max level only the current effect is shown, effectRate[maxLevel-1], so effectRate
			// needs maxLevel entries.
			m_FullEffectText.text = string.Format("{0}{1}", currBuildingEntity.cityBuildingInfo.effectDesc, currBuildingEntity.cityBuildingInfo.effectRate [currBuildingEntity.level - 1]);
			m_FullLevelText.text = string.Format ("等级{0}", currBuildingEntity.level);
		} else {
			m_BuildButton.SetActive (true);
			m_LevelChange.SetActive (true);
			m_EffectChange.SetActive (true);
			m_Need.SetActive (true);
			m_FullLevel.SetActive (false);
			// Turns red when current stone is below this cost; OnClickBuildingBT repeats the same
			// check before building.
			m_StoneText.text = currBuildingEntity.cityBuildingInfo.stone [currBuildingEntity.level].ToString ();
			if (CityResourceMgr.instance.stone < currBuildingEntity.cityBuildingInfo.stone [currBuildingEntity.level]) {
				m_StoneText.color = Color.red;
			} else {
				m_StoneText.color = Color.white;
			}
			// At level 0 there is no current effect, so effectRate[-1] is never read and a fixed
			// label is shown instead.
			if (currBuildingEntity.level < 1) {
				m_EffectText1.text = "无";
				m_EffectText2.text = string.Format ("{0}{1}", currBuildingEntity.cityBuildingInfo.effectDesc, currBuildingEntity.cityBuildingInfo.effectRate [currBuildingEntity.level]);
			} else {
				m_EffectText1.text = string.Format ("{0}{1}", currBuildingEntity.cityBuildingInfo.effectDesc, currBuildingEntity.cityBuildingInfo.effectRate [currBuildingEntity.level - 1]);
				m_EffectText2.text = string.Format ("{0}{1}", currBuildingEntity.cityBuildingInfo.effectDesc, currBuildingEntity.cityBuildingInfo.effectRate [currBuildingEntity.level]);
			}
			m_LevelText1.text = string.Format ("等级{0}", currBuildingEntity.level);
			m_LevelText2.text = string.Format ("等级{0}", currBuildingEntity.level + 1);
			// An empty condition array means no requirement; otherwise the entry for the current
			// level is compared with entry 0's level.
			if (currBuildingEntity.cityBuildingInfo.condition.Length > 0) {
				m_NeedText.text = string.Format ("主城等级{0}", currBuildingEntity.cityBuildingInfo.condition [currBuildingEntity.level]);
				if (CityBuildingMgr.buildingEntityList [0].level < currBuildingEntity.cityBuildingInfo.condition [currBuildingEntity.level]) {
					m_NeedText.color = Color.red;
				} else {
					m_NeedText.color = Color.white;
				}
			} else {
				m_NeedText.text = "无";
				m_NeedText.color = Color.white;
			}
			EventTriggerListener.RemoveListener (m_BuildButton);
			// Rebound on each display so the handler receives the icon of the building now shown.
			EventTriggerListener.Get (m_BuildButton).onPointerUp.AddListener ((eventdata) => {
				OnClickBuildingBT(eventdata, icon);
			});
		}
	}

	private void CloseBuildingInfoWd(){
		m_BuildingInfoWd.SetActive (false);
	}

	#region OnCommond

		private void OnClickHelpBT(){
			m_HelpWd.SetActive (true);
		}
	
		private void OnCloseHelpWd(PointerEventData arg0){
			m_HelpWd.SetActive (false);
		}

		private void OnClickCloseBT(PointerEventData data){
			CloseBuildingInfoWd ();
		}
	
		/// <summary>
		/// A tap that ends a long press is ignored, so holding a tile does not open the window.
		/// </summary>
		private void OnClickBuildingIcon(PointerEventData data, CityBuildingEntity buildingEntity, Image icon, GameObject buildingObj){
			if (EventTriggerListener.Get (buildingObj).isLongTimePress) {
				return;
			}
			currBuildingEntity = buildingEntity;
			ShowBuildingInfoWd (icon);
		}
	
		/// <summary>
		/// Checks run in order, stone first and then the level requirement, and the first failure
		/// shows a tip and stops without changing anything.
		/// </summary>
		private void OnClickBuildingBT(PointerEventData data, Image icon){
			if (CityResourceMgr.instance.stone < currBuildingEntity.cityBuildingInfo.stone [currBuildingEntity.level]) {
				MessageMgr.SetTip ("石料不足！");
				return;
			}
			if (currBuildingEntity.cityBuildingInfo.condition.Length > 0 && CityBuildingMgr.buildingEntityList [0].level < currBuildingEntity.cityBuildingInfo.condition [currBuildingEntity.level]) {
				MessageMgr.SetTip ("主城等级未达到要求！");
				return;
			}
			MessageMgr.SetTip ("建设完成！");
			// Called before the level is raised, so it still sees the old level.
			CityBuildingMgr.instance.BuildingTakeEffect (currBuildingEntity);
			// The cost is read at the old level because level++ comes after; swapping these lines
			// would charge the next step's price.
			CityResourceMgr.instance.ChangeStone (-currBuildingEntity.cityBuildingInfo.stone [currBuildingEntity.level]);
			currBuildingEntity.level++;
			// The window is redrawn for the new level, and the list is refreshed so the tile's
			// colour and text change too; then role data is saved.
			ShowBuildingInfoWd (icon);
			RefreshBuildingList ();
			RoleDataMgr.instance.SaveRoleData ();
		}
	
		private void OnBeginDragBuildingObj(PointerEventData arg0){
			m_ScrollRect.OnBeginDrag (arg0);
		}
	
		private void OnDragBuildingObj(PointerEventData arg0){
			m_ScrollRect.OnDrag (arg0);
		}
	
		private void OnEndDragBuildingObj(PointerEventData arg0){
			m_ScrollRect.OnEndDrag (arg0);
		}
	
		#endregion

}
