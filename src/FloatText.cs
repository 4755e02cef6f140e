/*
 * Shows a short text popup over a hero. The constructor loads the prefab, parents it to the hero
 * model and shows it. ShowFloatText places it facing the camera, sets the text, plays the
 * animation and starts a timer that hides it after m_Duration seconds. The object is hidden, not
 * destroyed, so it can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatText
{
    public GameObject obj;
    private Text m_FloatText;
    private Animator m_Animtor;
    private Timer.TimerObject m_TimerObj;

    private float m_Duration = 1.0f;

    public FloatText(string text, Vector3 pos, GameObject heroModel)
    {
        obj = ResourceManager.LoadSync("Demo/UI/Widget/FloatText", null).GetInstantiateObject<GameObject>();
        m_FloatText = obj.transform.Find("Text").GetComponent<Text>();
        m_Animtor = obj.transform.Find("Text").GetComponent<Animator>();

        obj.transform.SetParent(heroModel.transform);
        ShowFloatText(text, pos);
    }

    public void ShowFloatText(string text, Vector3 pos)
    {
        obj.SetActive(true);
        obj.transform.position = pos;
        obj.transform.forward = Camera.main.transform.forward;
        m_FloatText.text = text;
        m_TimerObj = Timer.StartOnce("ShowFloatText", m_Duration, (object userdata) => OnTimeout(), null);
        m_Animtor.SetTrigger("2");
        m_Animtor.SetInteger("Id", 2);

    }

    public void OnUpdate()
    {
        obj.transform.forward = Camera.main.transform.forward;
    }

    private void OnTimeout()
    {
        // The check also fails once the GameObject has been destroyed, for example along with its
        // parent model, because Unity overrides null comparison.
        if (obj != null)
            obj.SetActive(false);
    }
}
