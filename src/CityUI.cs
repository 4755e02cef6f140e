/*
 * Switches the city scene between four main panels according to four toggles, and shows the
 * resource bar on every panel except Explore. Awake initialises Global, finds the panels and
 * toggles, and subscribes to ToTowerPage so other code can jump to the tower panel; OnDestroy
 * removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CityUI :MonoBehaviour {

    private DataAdapter m_Adapter;

    private GameObject m_City;
    private GameObject m_Explore;
    private GameObject m_Hero;
    private GameObject m_Tower;

    private GameObject m_Resource;


    private Toggle m_CityTg;
    private Toggle m_ExploreTg;
    private Toggle m_HeroTg;
    private Toggle m_TowerTg;



    private void Awake() {
        Global.instance.Init();

        m_Adapter = GetComponent<DataAdapter>();

        m_City = m_Adapter.FindGameObject("City");
        m_Explore = m_Adapter.FindGameObject("Explore");
        m_Hero = m_Adapter.FindGameObject("Hero");
        m_Tower = m_Adapter.FindGameObject("Tower");
        m_Resource = m_Adapter.FindGameObject("Resource");

        m_CityTg = m_Adapter.FindComponent<Toggle>("CityTg");
        m_ExploreTg = m_Adapter.FindComponent<Toggle>("ExploreTg");
        m_HeroTg = m_Adapter.FindComponent<Toggle>("HeroTg");
        m_TowerTg = m_Adapter.FindComponent<Toggle>("TowerTg");

        // Paired with the unsubscribe in OnDestroy, so no handler stays registered once this
        // object is gone.
        EventSystem.SubscribeToEvent(EventID.ToTowerPage, OnToTowerPage);

    }

    private void OnDestroy() {

        EventSystem.UnsubscribeFromEvent(EventID.ToTowerPage, OnToTowerPage);
    }



    /// <summary>
    /// Toggles are tested in order City, Explore, Hero; when none of those is on, the Tower panel
    /// shows. Only the Explore panel hides the resource bar.
    /// </summary>
    public  void ChangeToggle() {
        if (m_CityTg.isOn) {
            m_City.SetActive(true);
            m_Explore.SetActive(false);
            m_Hero.SetActive(false);
            m_Tower.SetActive(false);
            m_Resource.SetActive(true);
        }
        else if (m_ExploreTg.isOn) {
            m_City.SetActive(false);
            m_Explore.SetActive(true);
            m_Hero.SetActive(false);
            m_Tower.SetActive(false);
            m_Resource.SetActive(false);
        }
        else if (m_HeroTg.isOn) {
            m_City.SetActive(false);
            m_Explore.SetActive(false);
            m_Hero.SetActive(true);
            m_Tower.SetActive(false);
            m_Resource.SetActive(true);
        }
        else {
            m_City.SetActive(false);
            m_Explore.SetActive(false);
            m_Hero.SetActive(false);
            m_Tower.SetActive(true);
            m_Resource.SetActive(true);
        }
    }


    /// <summary>
    /// Turns the tower toggle on and then calls ChangeToggle directly, so the switch happens here
    /// as well.
    /// </summary>
    private void OnToTowerPage(EventID eventType, params object[] cookies) {
        m_TowerTg.isOn = true;
        ChangeToggle();
    }


}
