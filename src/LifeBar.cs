/*
 * Wraps a hero's life slider and gold popup, found by child names under the hero's LifeBar object,
 * and mirrors the commander's life into the CommanderTips panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeBar {
    public HeroCrl heroCrl;
    public Slider lifeBar;
    Text m_LifeText;
    public GameObject DeltaPrefab;
    public Vector3 deltaPos;
    Text m_DeltaText;
    Image m_LifeImage;
    public LifeBar(HeroCrl _heroCrl) {
        heroCrl = _heroCrl;
        lifeBar = heroCrl.transform.Find("LifeBar").transform.Find("Slider").GetComponent<Slider>();
        m_LifeImage = lifeBar.transform.Find("LifeImage").GetComponent<Image>();
        DeltaPrefab = heroCrl.transform.Find("LifeBar").transform.Find("DeltaPrefab").gameObject;
        m_DeltaText = DeltaPrefab.transform.Find("Text").GetComponent<Text>();

        // Non-commander fills turn green; the commander keeps the fill color set on the object.
        if (heroCrl.heroType != HeroCrl.HeroType.Commander) {
            m_LifeImage.color = UnityEngine.Color.green;
        }
        
    }
    public void FaceToCamera()   //UI缩放一直对着好角度的方法
    {
        lifeBar.transform.forward = Camera.main.transform.forward; //摄像机看向UI的方向永远保持不变
        DeltaPrefab.transform.forward = Camera.main.transform.forward; //摄像机看向UI的方向永远保持不变
    }
    public void RefreshLifeBar() {
        // Only shows the bar in combat and never hides it here; HideLifeBar does that.
        if(GameMgr.currGameState == GameMgr.GameState.Combat) {
            lifeBar.gameObject.SetActive(true);
        }

        if(heroCrl.heroType == HeroCrl.HeroType.Commander) {
            // The bar value is the fraction of max life, e.g. 30 of 120 gives 0.25.
            lifeBar.value = heroCrl.currLife / heroCrl.heroInfo.combatInfo.life;
            CommanderTips.lifeBar.value = heroCrl.currLife / heroCrl.heroInfo.combatInfo.life;
            // The text floors negative life to 0, e.g. -5 shows as 0/120.
            CommanderTips.lifeText.text = string.Format("{0}/{1}", (int)(heroCrl.currLife < 0 ? 0 : heroCrl.currLife), (int)heroCrl.heroInfo.combatInfo.life);
        }
        else {
            lifeBar.value = heroCrl.currLife / heroCrl.heroInfo.combatInfo.life;
        }

    }
    public void HideLifeBar() {
        lifeBar.gameObject.SetActive(false);
    }
    public void ShowGoldDrop(int gold) {
        // Zero gold shows no popup.
        if(gold == 0) { return; }    
        DeltaPrefab.SetActive(true);
        m_DeltaText.text = string.Format("<color=yellow>+ {0}</color>", gold);
    }

}
