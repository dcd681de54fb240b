using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Popup manager.
/// </summary>
public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Singleton
    /// </summary>
    private static PopupManager _instance;

    /// <summary>
    /// The rt popup.
    /// </summary>
    public RectTransform rtPopup;

    /// <summary>
    /// The text title.
    /// </summary>
    public Text textTitle;

    /// <summary>
    /// The text message.
    /// </summary>
    public Text textMessage;

    /// <summary>
    /// The go button yes.
    /// </summary>
    public GameObject goButtonYES;

    /// <summary>
    /// The go button no.
    /// </summary>
    public GameObject goButtonNO;

    /// <summary>
    /// The go button ok.
    /// </summary>
    public GameObject goButtonOK;

    /// <summary>
    /// The text button yes.
    /// </summary>
    public Text textButtonYES;

    /// <summary>
    /// The text button no.
    /// </summary>
    public Text textButtonNO;

    /// <summary>
    /// The text button OK.
    /// </summary>
    public Text textButtonOK;

    /// <summary>
    /// The callback yes.
    /// </summary>
    private event Action cbYES = null;

    /// <summary>
    /// The callback no.
    /// </summary>
    private event Action cbNO = null;

    /// <summary>
    /// The callback ok.
    /// </summary>
    private event Action cbOK = null;

    /// <summary>
    /// The v2.
    /// </summary>
    private Vector2 v2 = new Vector2();

    /// <summary>
    /// Singleton Instance
    /// </summary>
    public static PopupManager Instance
    {
        // Lazily resolves the scene instance; when none exists a bare GameObject is created, whose
        // serialized fields (rtPopup, texts, buttons) are unset, so ViewPopup on it would hit null
        // references.
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;

                if (_instance == null)
                {
                    _instance = new GameObject("PopupManager").AddComponent<PopupManager>();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Views the popup.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="button1">Button1.</param>
    /// <param name="button2">Button2.</param>
    /// <param name="cb1">Cb1.</param>
    /// <param name="cb2">Cb2.</param>
    public void ViewPopup(string title, string message, string button1, string button2, Action cb1, Action cb2)
    {
        // Two-button form: YES and NO are shown and OK hidden, so only cbYES or cbNO can fire from
        // this dialog.
        rtPopup.gameObject.SetActive(true);
        goButtonYES.SetActive(true);
        goButtonNO.SetActive(true);
        goButtonOK.SetActive(false);

        textTitle.text = title;
        textMessage.text = message;

        v2.x = rtPopup.sizeDelta.x;
        // Height follows the message text; e.g. a preferredHeight of 145.5 gives a popup height of
        // 100. Width stays the current width.
        v2.y = textMessage.preferredHeight - 45.5f;
        rtPopup.sizeDelta = v2;

        textButtonYES.text = button1;
        textButtonNO.text = button2;

        // Assigning replaces any earlier handler rather than adding to it, so a reused dialog
        // never fires a stale callback from a previous call.
        cbYES = cb1;
        cbNO = cb2;
    }

    /// <summary>
    /// Views the popup.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="button">Button.</param>
    /// <param name="cb">Cb.</param>
    public void ViewPopup(string title, string message, string button, Action cb)
    {
        // One-button form: only OK is shown, and cbYES/cbNO keep whatever the last two-button call
        // stored.
        rtPopup.gameObject.SetActive(true);
        goButtonYES.SetActive(false);
        goButtonNO.SetActive(false);
        goButtonOK.SetActive(true);

        textTitle.text = title;
        textMessage.text = message;

        v2.x = rtPopup.sizeDelta.x;
        v2.y = textMessage.preferredHeight - 45.5f;
        rtPopup.sizeDelta = v2;

        textButtonOK.text = button;

        cbOK = cb;
    }

    /// <summary>
    /// Callback YES
    /// </summary>
    public void cbButtonYes()
    {
        // The popup is hidden before the callback runs, so a callback may open a new popup without
        // it being closed again here.
        rtPopup.gameObject.SetActive(false);

        // Throws if this button is pressed before any two-button ViewPopup has set cbYES.
        cbYES();
    }

    /// <summary>
    /// Callback NO
    /// </summary>
    public void cbButtonNo()
    {
        rtPopup.gameObject.SetActive(false);

        cbNO();
    }

    /// <summary>
    /// Callback OK
    /// </summary>
    public void cbButtonOk()
    {
        rtPopup.gameObject.SetActive(false);

        // Throws if no one-button ViewPopup has set cbOK yet.
        cbOK();
    }
}
