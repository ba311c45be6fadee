/*
 * Switches from the current panel to the next one and plays a select sound when clicked, or plays
 * a fail sound while locked. OnEnable runs on every enable, resetting a frame counter and the lock
 * state. Update then turns on any UIButtons gathered by OnEnable on the third frame after that.
 */
using UnityEngine;
using System;

public class IconSwitchMenu : MonoBehaviour
{
    public GameObject currentPanelObject;
    public GameObject nextPanelObject;
    public string m_lockedSpriteName = string.Empty;
    public GameObject m_lockObject;
    public bool m_unlockButton = false;
    public AudioClip m_failSound;
    public AudioClip m_selectSound;

    [Range(0.0f, 1.0f)]
    public float m_volume = 1f;
    [Range(0f, 2f)]
    public float m_pitch = 1f;

    private bool m_isLocked=false;

    private UIButton[] m_uiButtons;
    private int m_startCount = 0;

    private string m_oldSpriteName = string.Empty;
    private string m_oldText = string.Empty;

    void OnEnable()
    {
        m_startCount = 0;

        char[] delimiterChars = { '_' };
        // The object's name must contain an underscore, because words[1] is read and a name
        // without one makes this throw.
        string[] words = name.Split(delimiterChars);

        // extract level no from name _1_ ...
        string levelstring = words[1];

        // Only the first configured option takes effect: a lock object, then a locked sprite name,
        // then m_unlockButton; every branch leaves the button unlocked.
        if (m_lockObject != null)
        {
            m_lockObject.SetActive(false);
            m_isLocked = false;
        }
        else if (m_lockedSpriteName != string.Empty)
        {
            UISprite ispite = GetComponentInChildren<UISprite>();

            UILabel ulabel = GetComponentInChildren<UILabel>();

            m_isLocked = false;
            // Sprite and label are restored only when a value was recorded, so empty saved values
            // leave them as they are.
            if (m_oldSpriteName != string.Empty)
            {
                ispite.spriteName = m_oldSpriteName;
            }
            if (m_oldText != string.Empty)
            {
                ulabel.text = m_oldText;
            }
        }
        else if (m_unlockButton)
        {
            // Only this branch fills m_uiButtons, which Update later enables; otherwise any array
            // from an earlier enable is kept.
            m_uiButtons = gameObject.GetComponents<UIButton>();
            if (m_uiButtons != null && m_uiButtons.Length > 0)
            {
                m_isLocked = false;
            }
            else
            {
            m_isLocked = false;
            }

        }
        else
        {
            m_isLocked = false;
        }
    }
    
    void Update()
    {
        // OnEnable resets this to 0, so the check below fires once, on the third Update after each
        // enable.
        m_startCount++;
        // make sure button are not active for a few frames!!
        if (m_startCount == 3 && m_uiButtons != null && m_uiButtons.Length > 0)
        {
            foreach (UIButton uib in m_uiButtons)
            {
                uib.isEnabled = true;
            }
            m_isLocked = false;
        }

    }

    private void OnClick()
    {
        // Panels switch only when unlocked; otherwise only the fail sound plays.
        if (!m_isLocked)
        {
            NGUITools.SetActive(nextPanelObject, true);
            NGUITools.SetActive(currentPanelObject, false);
            NGUITools.PlaySound(m_selectSound, m_volume, m_pitch);
        }
        else
        {
            NGUITools.PlaySound(m_failSound, m_volume, m_pitch);
        }
    }
}
