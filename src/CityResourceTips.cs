/*
 * Shows the city's stone, magic and crystal totals in three texts, refreshed whenever
 * EventID.RefreshResourceTips is sent. The subscription lives from Start to OnDestroy, and Start
 * sends the event once so the texts fill at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityResourceTips : MonoBehaviour
{
	private DataAdapter m_Adapter;
	private Text m_StoneText, m_MagicText, m_CrystalText;
	
    void Awake()
    {
    	m_Adapter = GetComponent<DataAdapter>();
    	m_StoneText = m_Adapter.FindComponent<Text>("StoneText");
    	m_MagicText = m_Adapter.FindComponent<Text>("MagicText");
    	m_CrystalText = m_Adapter.FindComponent<Text>("CrystalText");
    }
    void Start()
    {
    	EventSystem.SubscribeToEvent(EventID.RefreshResourceTips, OnRefreshResourceTips);
    	// Sending straight after subscribing fills the texts now rather than waiting for the next
    	// resource change.
    	EventSystem.Send(EventID.RefreshResourceTips);
    }
    void OnDestroy()
    {
    	// Unsubscribing here stops the event system from calling into a destroyed object.
    	EventSystem.UnsubscribeFromEvent(EventID.RefreshResourceTips, OnRefreshResourceTips);
    }
    /// <summary>
    /// The event arguments are ignored; all three values are read fresh from
    /// CityResourceMgr.instance.
    /// </summary>
    private void OnRefreshResourceTips(EventID eventType, params object[] cookies)
    {
    	m_StoneText.text = CityResourceMgr.instance.stone.ToString();
    	m_MagicText.text = CityResourceMgr.instance.magic.ToString();
    	m_CrystalText.text = CityResourceMgr.instance.crystal.ToString();
    }
}
