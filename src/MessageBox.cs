/*
 * A shared message panel that other scripts fill through its static Instance. Each time it is
 * enabled, it registers itself and hides its buttons and loading indicator, so callers must
 * activate it before setting the title, message, spinner or buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public static MessageBox Instance;
    public Text titleTxt;
    public Text messageTxt;
    public GameObject loadingObj;
    public GameObject btnOk;
    public GameObject btnNext;

    void Start()
    {
    }

    void OnEnable()
    {
        Instance = this;
        btnOk.SetActive(false);
        if (btnNext != null)
        {
            btnNext.SetActive(false);
        }
        loadingObj.SetActive(false);
    }

    void OnDisable()
    {
    }

    public void SetTitle(string mTitle)
    {
        titleTxt.text = mTitle;
    }

    public void SetMessage(string mMessage)
    {
        messageTxt.text = mMessage;
    }

    public void SetActiveLoading(bool isOn)
    {
        loadingObj.SetActive(isOn);
    }

    /// <summary>
    /// OK and Next are shown as opposites. Next is optional and skipped when unassigned.
    /// </summary>
    public void SetActiveButton(bool isOn)
    {
        btnOk.SetActive(isOn);
        if (btnNext != null)
        {
            btnNext.SetActive(!isOn);
        }
    }

    void Update()
    {
    }
}
