/*
 * Shows the inventory as a grid of item cells that is rebuilt from ItemMgr.ItemList every time the
 * window is enabled and after every use or sale. Each cell is a clone of the template m_Item
 * placed under m_LayOutGroup. Each cell forwards its drag events to the ScrollRect so the list
 * scrolls, and m_IsDrag keeps the pointer-up that ends a drag from opening item details. A click
 * fills the info panel, moves the selector over the cell and rebinds the Use and Sell buttons to
 * that item. The static quality helpers map a parsed ItemQuality to a color and a display name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemWd : MonoBehaviour
{

    private DataAdapter m_Adapter;

    private GameObject m_Mask;
    private GameObject m_ItemInfo;
    private Text m_DescText;
    private Text m_GoldText;
    private Text m_TitleText;
    private Text m_QualityText;
    private GameObject m_UseBT;
    private GameObject m_SellBT;
    private ScrollRect m_ScrollRect;
    private Transform m_LayOutGroup;
    private Image m_Icon;
    private GameObject m_Item;
    /// <summary>
    /// This flag is true from the begin-drag to the end-drag of any cell. OnClickItem reads it to
    /// tell a click from the end of a scroll.
    /// </summary>
    private bool m_IsDrag = false;
    /// <summary>
    /// The selector highlight is placed over the clicked cell. It is hidden on drag, on a press on
    /// the scroll view, when the last copy is used or sold, and on close.
    /// </summary>
    private GameObject m_Selector;

    /// <summary>
    /// Sell gold is 0.1 × price × TechEffects.sellRate. For example, a price of 500 with sellRate 1
    /// gives 50 gold.
    /// </summary>
    private float m_SellRate = 0.1f;

    void Awake()
    {
        m_Adapter = GetComponent<DataAdapter>();

        m_Mask = m_Adapter.FindGameObject("Mask");
        m_ItemInfo = m_Adapter.FindGameObject("ItemInfo");
        m_UseBT = m_Adapter.FindGameObject("UseBT");
        m_SellBT = m_Adapter.FindGameObject("SellBT");
        m_Item = m_Adapter.FindGameObject("Item");
        m_Selector = m_Adapter.FindGameObject("Selector");
        m_DescText = m_Adapter.FindComponent<Text>("DescText");
        m_GoldText = m_Adapter.FindComponent<Text>("GoldText");
        m_TitleText = m_Adapter.FindComponent<Text>("TitleText");
        m_QualityText = m_Adapter.FindComponent<Text>("QualityText");
        m_ScrollRect = m_Adapter.FindComponent<ScrollRect>("ScrollRect");
        m_Icon = m_Adapter.FindComponent<Image>("Icon");
        m_LayOutGroup = m_Adapter.FindGameObject("LayOutGroup").transform;

        EventTriggerListener.Get(m_Mask).onPointerUp.AddListener(OnClickMask);
        // The scroll view persists across rebuilds, so its listener is added once here.
        EventTriggerListener.Get(m_ScrollRect.gameObject).onPointerDown.AddListener(OnClickDown);
    }

    void OnEnable()
    {
        // The grid is rebuilt on each enable, so it reflects any inventory changes made while the
        // window was closed.
        CreateItems();
    }

    private void CreateItems()
    {
        // This is called on the cell parent before any new cells are cloned in.
        PublicFuction.DeleteChildrens(m_LayOutGroup);
        for (int i = 0; i < ItemMgr.ItemList.Count; i++)
        {
            // A worn item with count 1 is skipped because its only copy is equipped. A worn item
            // with a higher count shows count − 1; for example, 3 owned with 1 worn shows 2.
            if (ItemMgr.ItemList[i].isWearing && ItemMgr.ItemList[i].count == 1) continue;
            GameObject goItem = Instantiate(m_Item, m_LayOutGroup);
            goItem.SetActive(true);
            var adapter = goItem.GetComponent<DataAdapter>();
            Image itemIcon = adapter.FindComponent<Image>("Icon");
            Image frame = adapter.FindComponent<Image>("Frame");
            Text countText = adapter.FindComponent<Text>("CountText");
            // The icon id is left-padded with zeros to six characters to form the sprite name. For
            // example, 123 becomes "000123".
            itemIcon.sprite = UIMgr.ItemSprite.GetSprite(ItemMgr.ItemList[i].itemInfo.icon.ToString().PadLeft(6, '0'));
            // The quality string is parsed by enum member name. Enum.Parse throws
            // ArgumentException if the string matches no ItemQuality member.
            var quality = (ItemQuality)System.Enum.Parse(typeof(ItemQuality), ItemMgr.ItemList[i].itemInfo.quality);
            frame.color = GetQualityColor(quality);
            if (ItemMgr.ItemList[i].isWearing)
            {
                countText.text = string.Format("{0}", ItemMgr.ItemList[i].count - 1);
            }
            else
            {
                countText.text = ItemMgr.ItemList[i].count.ToString();
            }
            EventTriggerListener.Get(goItem).onBeginDrag.AddListener(OnBeginDrag);
            EventTriggerListener.Get(goItem).onDrag.AddListener(OnDrag);
            EventTriggerListener.Get(goItem).onEndDrag.AddListener(OnEndDrag);
            // Copying the item into a local gives each lambda its own item. Capturing i instead
            // would leave every handler reading ItemList[Count] after the loop ends.
            ItemCrl itemCrl = ItemMgr.ItemList[i];
            EventTriggerListener.Get(goItem).onPointerUp.AddListener((PointerEventData eventData) =>
            {
                // The cell position is read when the click happens, so the selector lands where
                // the cell currently sits after scrolling.
                OnClickItem(eventData, itemCrl, goItem.transform.position);
            });
        }
    }

    /// <summary>
    /// Quality values not listed fall back to white. Purple is magenta (1,0,1), and orange is
    /// (255,130,0)/255.
    /// </summary>
    public static Color GetQualityColor(ItemQuality quality)
    {
        switch (quality)
        {
            case ItemQuality.white:
                return Color.white;
            case ItemQuality.green:
                return Color.green;
            case ItemQuality.blue:
                return Color.blue;
            case ItemQuality.purple:
                return new Color(1, 0, 1);
            case ItemQuality.orange:
                return new Color(255 / 255f, 130 / 255f, 0/255f);
        }
        return Color.white;
    }

    /// <summary>
    /// This uses the same mapping as GetQualityColor, with unlisted values falling back to "普通".
    /// </summary>
    public static string GetQualityText(ItemQuality quality)
    {
        switch (quality)
        {
            case ItemQuality.white:
                return "普通";
            case ItemQuality.green:
                return "优质";
            case ItemQuality.blue:
                return "稀有";
            case ItemQuality.purple:
                return "史诗";
            case ItemQuality.orange:
                return "传说";
        }
        return "普通";
    }

    /// <summary>
    /// Drag events on a cell are passed on to the ScrollRect, so dragging over an item scrolls the
    /// list.
    /// </summary>
    void OnBeginDrag(PointerEventData eventData)
    {
        m_IsDrag = true;
        m_ScrollRect.OnBeginDrag(eventData);
    }

    void OnDrag(PointerEventData eventData)
    {
        m_ScrollRect.OnDrag(eventData);
        // The selector is hidden during a drag because the highlighted cell moves away from it.
        m_Selector.SetActive(false);
    }

    void OnEndDrag(PointerEventData eventData)
    {
        m_IsDrag = false;
        m_ScrollRect.OnEndDrag(eventData);
    }

    void OnClickDown(PointerEventData eventData)
    {
        m_Selector.SetActive(false);
    }

    void OnClickItem(PointerEventData eventData,ItemCrl itemCrl, Vector3 pos)
    {

        if (!m_IsDrag)
        {
            ShowItemInfo(itemCrl);
            m_Selector.SetActive(true);
            m_Selector.transform.position = pos;
        }
    }

    /// <summary>
    /// The count is read before UseItem. If it was 1, this was the last copy, so the info panel and
    /// selector close; otherwise the panel stays open. The rebuild comes after UseItem so the grid
    /// shows the new count.
    /// </summary>
    void OnClickUseBT(PointerEventData eventData, ItemCrl itemCrl)
    {
        bool hideWd = false;
        if (itemCrl.count == 1)
        {
            hideWd = true;
            m_Selector.SetActive(false);
        }
        m_ItemInfo.SetActive(!hideWd);
        ItemMgr.UseItem(itemCrl);
        CreateItems();
        MessageMgr.SetTip("使用成功！");     
    }

    void OnClickSellBT(PointerEventData eventData, ItemCrl itemCrl)
    {
        bool hideWd = false;
        if (itemCrl.count == 1)
        {
            hideWd = true;
            m_Selector.SetActive(false);
        }
        else if (itemCrl.isWearing && itemCrl.count == 2)
        {
            hideWd = true;
            m_Selector.SetActive(false);
        }
        m_ItemInfo.SetActive(!hideWd);
        // The int cast truncates the gold. For example, 0.1 × 125 × 1 = 12.5 pays 12.
        int sellGold = (int)( m_SellRate * itemCrl.itemInfo.price * TechEffects.sellRate);
        MineralMgr.ChangeGold(sellGold);
        ItemMgr.ReduceItem(itemCrl);
        CreateItems();
        MessageMgr.SetTip("出售成功！");
    }

    private void ShowItemInfo(ItemCrl itemCrl)//显示物品信息
    {
        m_ItemInfo.SetActive(true);
        // The Use button starts hidden and is shown only when the item type is "available".
        m_UseBT.SetActive(false);
        var quality = (ItemQuality)System.Enum.Parse(typeof(ItemQuality), itemCrl.itemInfo.quality);
        m_TitleText.text = itemCrl.itemInfo.name;
        m_TitleText.color = GetQualityColor(quality);
        m_DescText.text =itemCrl.itemInfo.desc;
        m_DescText.color = Color.green;
        m_QualityText.color = GetQualityColor(quality);
        m_QualityText.text = GetQualityText(quality);
        m_GoldText.text = (m_SellRate * itemCrl.itemInfo.price * TechEffects.sellRate).ToString();
        m_Icon.sprite = UIMgr.ItemSprite.GetSprite(itemCrl.itemInfo.icon.ToString().PadLeft(6, '0'));
        if (itemCrl.itemInfo.type == "available")
        {
            m_UseBT.SetActive(true);
            // RemoveListener is called before the new handler is added, so the button acts on the
            // item just shown rather than on items shown earlier.
            EventTriggerListener.RemoveListener(m_UseBT);
            EventTriggerListener.Get(m_UseBT).onPointerUp.AddListener((PointerEventData eventData) =>
            {
                OnClickUseBT(eventData, itemCrl);
            });
        }
        EventTriggerListener.RemoveListener(m_SellBT);
        EventTriggerListener.Get(m_SellBT).onPointerUp.AddListener((PointerEventData eventData) =>
        {
            OnClickSellBT(eventData, itemCrl);
        });
    }

    public void OpenWd()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The info panel and selector are hidden here too, so reopening starts with no item selected.
    /// </summary>
    public void CloseWd()
    {
        m_ItemInfo.SetActive(false);
        m_Selector.SetActive(false);
        gameObject.SetActive(false);
    }

    void OnClickMask(PointerEventData eventData)
    {
        CloseWd();
    }
}
