/*
 * Drives an equipment window in which six slots (weapon, armour, helmet, pant, ring, necklace)
 * open a bag panel listing matching items, and wear or unwear buttons change what the commander
 * has equipped. Awake looks up named UI objects through DataAdapter components and attaches
 * pointer handlers to the masks and slots. Tapping a slot fills the bag with every item in
 * ItemMgr.ItemList of that slot's type and records that slot's placeholder and icon in
 * m_CurrSample and m_CurrIcon. The wear and unwear buttons call EquipmentMgr, refresh the stat
 * texts from HeroMgr.commander, and switch the recorded slot between placeholder and icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
public class EquipmentWd : MonoBehaviour {

    DataAdapter m_Adapter;
    GameObject m_Mask;
    GameObject m_EquipmentBag;
    GameObject m_Weapon;
    GameObject m_Armour;
    GameObject m_Helmet;
    GameObject m_Pant;
    GameObject m_Ring;
    GameObject m_Necklace;
    GameObject m_WeaponSample;
    GameObject m_ArmourSample;
    GameObject m_HelmetSample;
    GameObject m_PantSample;
    GameObject m_RingSample;
    GameObject m_NecklaceSample;
    Image m_WeaponIcon;
    Image m_ArmourIcon;
    Image m_HelmetIcon;
    Image m_PantIcon;
    Image m_RingIcon;
    Image m_NecklaceIcon;
    Text m_LevelText;

    GameObject m_PropertyPage;
    Text m_LifeText;
    Text m_LifeGrowText;
    Text m_PAText;
    Text m_PAGrowText;
    Text m_MAText;
    Text m_MAGrowText;
    Text m_PDText;
    Text m_PDGrowText;
    Text m_MDText;
    Text m_MDGrowText;

    DataAdapter m_BagAdapter;
    GameObject m_BagMask;
    ScrollRect m_EquipmentBagBG;
    GameObject m_Equipment;
    Transform m_LayOutGroup;

    /// <summary>
    /// Assigned only by the six slot click handlers, so WearEquipment and UnWearEquipment rely on a
    /// slot having been tapped before any bag button is pressed.
    /// </summary>
    GameObject m_CurrSample;
    Image m_CurrIcon;

    void Awake()
    {
        // Awake needs a DataAdapter on this object, on the EquipmentBag object and on
        // PropertyPage. InitPropertyPage must run after m_PropertyPage is found.
        m_Adapter = this.GetComponent<DataAdapter>();
        m_Mask = m_Adapter.FindGameObject("Mask");
        m_EquipmentBag = m_Adapter.FindGameObject("EquipmentBag");
        m_Weapon = m_Adapter.FindGameObject("Weapon");
        m_Armour = m_Adapter.FindGameObject("Armour");
        m_Helmet = m_Adapter.FindGameObject("Helmet");
        m_Pant = m_Adapter.FindGameObject("Pant");
        m_Ring = m_Adapter.FindGameObject("Ring");
        m_Necklace = m_Adapter.FindGameObject("Necklace");
        m_WeaponSample = m_Adapter.FindGameObject("WeaponSample");
        m_ArmourSample = m_Adapter.FindGameObject("ArmourSample");
        m_HelmetSample = m_Adapter.FindGameObject("HelmetSample");
        m_PantSample = m_Adapter.FindGameObject("PantSample");
        m_RingSample = m_Adapter.FindGameObject("RingSample");
        m_NecklaceSample = m_Adapter.FindGameObject("NecklaceSample");
        m_WeaponIcon = m_Adapter.FindComponent<Image>("WeaponIcon");
        m_ArmourIcon = m_Adapter.FindComponent<Image>("ArmourIcon");
        m_HelmetIcon = m_Adapter.FindComponent<Image>("HelmetIcon");
        m_PantIcon = m_Adapter.FindComponent<Image>("PantIcon");
        m_RingIcon = m_Adapter.FindComponent<Image>("RingIcon");
        m_NecklaceIcon = m_Adapter.FindComponent<Image>("NecklaceIcon");
        m_LevelText = m_Adapter.FindComponent<Text>("LevelText");
        m_PropertyPage = m_Adapter.FindGameObject("PropertyPage");
        InitPropertyPage();

        m_BagAdapter = m_EquipmentBag.GetComponent<DataAdapter>();
        m_BagMask = m_BagAdapter.FindGameObject("BagMask");
        m_EquipmentBagBG = m_BagAdapter.FindComponent<ScrollRect>("EquipmentBagBG");
        m_Equipment = m_BagAdapter.FindGameObject("Equipment");
        m_LayOutGroup = m_BagAdapter.FindGameObject("LayOutGroup").transform;

        // All of these handlers hang on onPointerUp, so each action fires on release rather than
        // on press.
        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);
        EventTriggerListener.Get(m_BagMask).onPointerUp.AddListener(OnClickBagMask);

        EventTriggerListener.Get(m_Weapon).onPointerUp.AddListener(OnClickWeapon);
        EventTriggerListener.Get(m_Armour).onPointerUp.AddListener(OnClickArmour);
        EventTriggerListener.Get(m_Helmet).onPointerUp.AddListener(OnClickHelmet);
        EventTriggerListener.Get(m_Pant).onPointerUp.AddListener(OnClickPant);
        EventTriggerListener.Get(m_Ring).onPointerUp.AddListener(OnClickRing);
        EventTriggerListener.Get(m_Necklace).onPointerUp.AddListener(OnClickNecklace);

    }

    /// <summary>
    /// Runs on every activation, including each OpenWindow call, so the stats and level are shown
    /// fresh. Unity runs Awake before the first OnEnable, so the text fields are already set.
    /// </summary>
    void OnEnable()
    {
        ShowCommanderInfo();
        m_LevelText.text = string.Format("Lv.{0}", HeroMgr.commander.level);
    }

    void InitPropertyPage()
    {
        DataAdapter da = m_PropertyPage.GetComponent<DataAdapter>();
        m_LifeText = da.FindComponent<Text>("LifeText");
        m_LifeGrowText = da.FindComponent<Text>("LifeGrowText");

        m_PAText = da.FindComponent<Text>("PAText");
        m_PAGrowText = da.FindComponent<Text>("PAGrowText");

        m_MAText = da.FindComponent<Text>("MAText");
        m_MAGrowText = da.FindComponent<Text>("MAGrowText");

        m_PDText = da.FindComponent<Text>("PDText");
        m_PDGrowText = da.FindComponent<Text>("PDGrowText");

        m_MDText = da.FindComponent<Text>("MDText");
        m_MDGrowText = da.FindComponent<Text>("MDGrowText");
    }

    /// <summary>
    /// Reads combatInfo from HeroMgr.commander on every call. WearEquipment and UnWearEquipment
    /// call it after EquipmentMgr changes the gear, so the page shows the new values.
    /// </summary>
    void ShowCommanderInfo()
    {
        m_LifeText.text = HeroMgr.commander.heroInfo.combatInfo.life.ToString();
        m_LifeGrowText.text = HeroMgr.commander.heroInfo.combatInfo.lifeGrow.ToString();

        m_PAText.text = HeroMgr.commander.heroInfo.combatInfo.pAttack.ToString();
        m_PAGrowText.text = HeroMgr.commander.heroInfo.combatInfo.pAttackGrow.ToString();

        m_MAText.text = HeroMgr.commander.heroInfo.combatInfo.mAttack.ToString();
        m_MAGrowText.text = HeroMgr.commander.heroInfo.combatInfo.mAttackGrow.ToString();

        m_PDText.text = HeroMgr.commander.heroInfo.combatInfo.pDefence.ToString();
        m_PDGrowText.text = HeroMgr.commander.heroInfo.combatInfo.pDefenceGrow.ToString();

        m_MDText.text = HeroMgr.commander.heroInfo.combatInfo.mDefence.ToString();
        m_MDGrowText.text = HeroMgr.commander.heroInfo.combatInfo.mDefenceGrow.ToString();
    }

    void CreateEquipments(List<ItemCrl> equipList)
    {
        // Clears the entries built by the previous slot tap so they don't stack up. m_Equipment
        // serves as a template that is cloned under m_LayOutGroup and activated.
        PublicFuction.DeleteChildrens(m_LayOutGroup);
        for (int i = 0; i < equipList.Count; i++)
        {
            GameObject goBag = GameObject.Instantiate(m_Equipment, m_LayOutGroup);
            goBag.SetActive(true);
            DataAdapter daBag = goBag.GetComponent<DataAdapter>();
            Image iBagIcon = daBag.FindComponent<Image>("Icon");
            Image iBagFrame = daBag.FindComponent<Image>("Frame");
            Text txBagCountText = daBag.FindComponent<Text>("CountText");
            GameObject goWearBT = daBag.FindGameObject("WearBT");
            GameObject goUnWearBT = daBag.FindGameObject("UnWearBT");

            ItemCrl equipCrl = equipList[i];
            // The sprite name is the icon number left-padded with zeros to six characters, so icon
            // 123 looks up "000123".
            iBagIcon.sprite = UIMgr.ItemSprite.GetSprite(equipCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
            // The quality string must name an ItemQuality member. System.Enum.Parse throws
            // ArgumentException otherwise, which stops the rest of the list from being built.
            ItemQuality quality = (ItemQuality)System.Enum.Parse(typeof(ItemQuality), equipCrl.itemInfo.quality);
            iBagFrame.color = ItemWd.GetQualityColor(quality);
            txBagCountText.text = equipCrl.count.ToString();

            // Only the button that applies is shown, and only that button gets a listener.
            // equipCrl is declared inside the loop body, so each lambda captures its own item.
            if (equipCrl.isWearing)
            {
                goWearBT.SetActive(false);
                goUnWearBT.SetActive(true);
                EventTriggerListener.Get(goUnWearBT).onPointerUp.AddListener((eventData) => { OnClickUnWearBT(eventData, equipCrl); });
            }
            else
            {
                goWearBT.SetActive(true);
                goUnWearBT.SetActive(false);
                EventTriggerListener.Get(goWearBT).onPointerUp.AddListener((eventData) => { OnClickWearBT(eventData, equipCrl); });
            }

            // Drags on an entry are passed to the bag's ScrollRect so the list still scrolls when
            // a drag starts on an entry. Pressing an entry shows its info and releasing hides it.
            EventTriggerListener.Get(goBag).onBeginDrag.AddListener(OnBeginDrag);
            EventTriggerListener.Get(goBag).onDrag.AddListener(OnDrag);
            EventTriggerListener.Get(goBag).onEndDrag.AddListener(OnEndDrag);
            EventTriggerListener.Get(goBag).onPointerDown.AddListener((eventData) => { OnClickEquipDown(eventData, equipCrl); });
            EventTriggerListener.Get(goBag).onPointerUp.AddListener((eventData) => { OnClickEquipUp(eventData); });

        }
    }

    /// <summary>
    /// Scans ItemMgr.ItemList in order and parses each item's type string into ItemType. An unknown
    /// string makes Enum.Parse throw. When nothing matches, the empty list leaves the bag with no
    /// entries.
    /// </summary>
    List<ItemCrl> GetEquipment(ItemType type)
    {
        List<ItemCrl> equipList = new List<ItemCrl>();

        for (int i = 0; i < ItemMgr.ItemList.Count; i++)
        {
            ItemType t = (ItemType)System.Enum.Parse(typeof(ItemType),ItemMgr.ItemList[i].itemInfo.type);
            if (t == type)
            {
                equipList.Add(ItemMgr.ItemList[i]);
            }
        }
        return equipList;
    }

    /// <summary>
    /// EquipmentMgr is called before ShowCommanderInfo so the stats reflect the new gear. The
    /// recorded slot then hides its placeholder and shows the item's icon, using the same six-digit
    /// sprite name as the bag entries.
    /// </summary>
    void WearEquipment(ItemCrl equip)
    {
        EquipmentMgr.WearEquipment(equip);
        ShowCommanderInfo();
        m_EquipmentBag.SetActive(false);
        m_CurrSample.SetActive(false);
        m_CurrIcon.gameObject.SetActive(true);
        m_CurrIcon.sprite = UIMgr.ItemSprite.GetSprite(equip.itemInfo.icon.ToString().PadLeft(6, '0'));
    }
    /// <summary>
    /// The reverse of WearEquipment: the recorded slot shows its placeholder again and hides its
    /// icon.
    /// </summary>
    void UnWearEquipment(ItemCrl equip)
    {
        EquipmentMgr.UnWearEquipment(equip);
        ShowCommanderInfo();
        m_EquipmentBag.SetActive(false);
        m_CurrSample.SetActive(true);
        m_CurrIcon.gameObject.SetActive(false);
        m_CurrIcon.gameObject.SetActive(false);
    }
    /// <summary>
    /// Activating and deactivating this GameObject is how the window opens and closes, and
    /// reopening triggers OnEnable's refresh.
    /// </summary>
    public void CloseWindow()
    {
        this.gameObject.SetActive(false);
    }
    public void OpenWindow()
    {
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// Tapping the outer mask closes the whole window.
    /// </summary>
    void OnClickMask(PointerEventData eventData)
    {
        CloseWindow();
    }

    /// <summary>
    /// Tapping the bag's own mask hides only the bag panel and leaves the window open.
    /// </summary>
    void OnClickBagMask(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(false);
    }
    /// <summary>
    /// These forward the entry's drag events one-to-one to m_EquipmentBagBG, in begin, drag, end
    /// order.
    /// </summary>
    void OnBeginDrag(PointerEventData eventData)
    {
        m_EquipmentBagBG.OnBeginDrag(eventData);
    }
    void OnDrag(PointerEventData eventData)
    {
        m_EquipmentBagBG.OnDrag(eventData);
    }
    void OnEndDrag(PointerEventData eventData)
    {
        m_EquipmentBagBG.OnEndDrag(eventData);
    }

    /// <summary>
    /// Bound per entry in CreateEquipments, so itemCrl is the item of the entry that was pressed.
    /// </summary>
    void OnClickEquipDown(PointerEventData eventData, ItemCrl itemCrl)
    {
        UIMgr.ShowItemInfo(itemCrl);
    }
    void OnClickEquipUp(PointerEventData eventData)
    {
        UIMgr.HideItemInfo();
    }

    /// <summary>
    /// Reached from the button built in CreateEquipments. WearEquipment uses whichever slot was
    /// last recorded in m_CurrSample and m_CurrIcon.
    /// </summary>
    void OnClickWearBT(PointerEventData eventData, ItemCrl itemCrl)
    {
        WearEquipment(itemCrl);
        m_EquipmentBag.SetActive(false);

    }
    /// <summary>
    /// Reached from the button shown only for items whose isWearing is set. UnWearEquipment uses
    /// the last recorded slot.
    /// </summary>
    void OnClickUnWearBT(PointerEventData eventData, ItemCrl itemCrl)
    {
        UnWearEquipment(itemCrl);
        m_EquipmentBag.SetActive(false);
    }


    /// <summary>
    /// Each slot handler follows this pattern: show the bag, rebuild it for one ItemType, then
    /// record the slot's placeholder and icon. Adding a slot means looking up its three objects in
    /// Awake, adding a handler like this one and attaching it.
    /// </summary>
    void OnClickWeapon(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(true);
        CreateEquipments(GetEquipment(ItemType.weapon));
        m_CurrSample = m_WeaponSample;
        m_CurrIcon = m_WeaponIcon;
    }
    void OnClickArmour(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(true);
        CreateEquipments(GetEquipment(ItemType.armor));
        m_CurrSample = m_ArmourSample;
        m_CurrIcon = m_ArmourIcon;
    }
    void OnClickHelmet(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(true);
        CreateEquipments(GetEquipment(ItemType.helmet));
        m_CurrSample = m_HelmetSample;
        m_CurrIcon = m_HelmetIcon;
    }
    void OnClickPant(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(true);
        CreateEquipments(GetEquipment(ItemType.pant));
        m_CurrSample = m_PantSample;
        m_CurrIcon = m_PantIcon;
    }
    void OnClickRing(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(true);
        CreateEquipments(GetEquipment(ItemType.ring));
        m_CurrSample = m_RingSample;
        m_CurrIcon = m_RingIcon;
    }
    void OnClickNecklace(PointerEventData eventData)
    {
        m_EquipmentBag.SetActive(true);
        CreateEquipments(GetEquipment(ItemType.necklace));
        m_CurrSample = m_NecklaceSample;
        m_CurrIcon = m_NecklaceIcon;
    }
}
