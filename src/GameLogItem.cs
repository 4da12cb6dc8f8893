/*
 * A single log entry in the strip, made of a title, a short description, a detail text and a side
 * colouriser. The static Create method instantiates the log-item prefab held by the
 * /TwilightStruggle object and gives it a running "Log Item n" label. The setters replace the
 * text, and setting or appending detail grows the detail rect to fit. ToggleOpen moves the item
 * between two vertical positions, and for turn headers it first asks the owning GameLog to display
 * that turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameLogItem : MonoBehaviour
{
    [HideInInspector]
    public List <GameLogItem>   m_logItemChildren;

    /// <summary>
    /// A static counter shared by all items and only ever incremented, so labels keep counting
    /// after the log is reset.
    /// </summary>
    static int m_ItemNumber = 0;

    GameLog                 m_logItemParent;

    public Text             m_LogItemName;
    public Text             m_LogItemDesc;
    public ColorBySuperPower m_colorizer;
    public Text             m_LogItemDetail;

    public int               m_UpperLocalPosition;
    public int               m_LowerLocalPosition;
    
    public RectTransform   m_detalisRect;

    bool                    m_bOpen = false;
    int                     m_turnNumber = 0;
    /// <summary>
    /// Defaults to true; GameLog sets this explicitly on both headers and plain items.
    /// </summary>
    bool                    m_bIsTurnRoot = true;

    public GameLog parent {
        get { return m_logItemParent; }
        set { m_logItemParent = value; }
    }

    public int turnNumber {
        get { return m_turnNumber; }
        set { m_turnNumber = value; }
    }

    public bool isTurnRoot {
        get { return m_bIsTurnRoot; }
        set { m_bIsTurnRoot = value; }
    }

    void Awake ()
    {
    }

    public static GameObject Create(GameObject parent)
    {
        TwilightStruggle turnWorld = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

        var item = Instantiate<GameObject>(turnWorld.m_Prefab_LogItem);
        m_ItemNumber++;

        GameLogItem logItem = item.GetComponent <GameLogItem>();
        logItem.m_LogItemName.text = "Log Item " + m_ItemNumber;
        logItem.m_LogItemDetail.text = string.Empty;

        logItem.m_bOpen = false;
        return item;
    }

    public void SetItemName(string name, int playerID)
    {
        var item = GetComponent <GameLogItem>();
        item.m_LogItemName.text = name;
        // A playerID of -1 colours the item USSR and 1 colours it US; any other value keeps the
        // current colour.
        if (playerID == -1) {
            m_colorizer.Colorize(false);
        }
        else if (playerID == 1) {
            m_colorizer.Colorize(true);
        }
    }

    public void SetItemDesc(string desc)
    {
        var item = GetComponent <GameLogItem>();
        item.m_LogItemDesc.text = desc;
    }

    public void SetItemDetail(string detail)
    {
        var item = GetComponent <GameLogItem>();
        item.m_LogItemDetail.text = detail;
        CalculateBounds ();
    }

    public void AppendDetail(string detail)
    {
        var item = GetComponent <GameLogItem>();
        item.m_LogItemDetail.text += detail;
        item.m_LogItemDetail.text += "\n";
        CalculateBounds ();
    }

    /// <summary>
    /// The rect only grows to the text's preferred height; shorter text leaves it at its current
    /// size.
    /// </summary>
    void CalculateBounds()
    {
        var logDetails = GetComponent <GameLogItem> ();
        if (logDetails.m_LogItemDetail.preferredHeight > logDetails.m_detalisRect.sizeDelta.y)
        {
            logDetails.m_detalisRect.sizeDelta = new Vector2 (logDetails.m_detalisRect.sizeDelta.x, logDetails.m_LogItemDetail.preferredHeight);
        }
    }

    public void ToggleOpen()
    {
        // A header redirects the strip to its own turn before the item's position is toggled.
        if (m_bIsTurnRoot)
        {
            m_logItemParent.DisplayTurnLog(m_turnNumber);
        }

        // An open item moves to m_LowerLocalPosition and a closed one to m_UpperLocalPosition,
        // leaving x and z unchanged.
        if (m_bOpen)
        {
            m_bOpen = false;

            Vector3 upper = gameObject.transform.localPosition;
            upper.y = m_LowerLocalPosition;
            gameObject.transform.localPosition = upper;

        }
        else
        {
            m_bOpen = true;

            Vector3 upper = gameObject.transform.localPosition;
            upper.y = m_UpperLocalPosition;
            gameObject.transform.localPosition = upper;
        }
            
    }
}
