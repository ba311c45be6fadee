/*
 * Lets the player rebind one direction of an SI_ModifiableAxis from a label. StartMapping is
 * accepted only while idle; it takes UI focus and waits until no key is held. In mapping, the
 * label flashes every 0.5 s while the axis is polled for a pressed input, which is stored before
 * the previous selection is restored. pre_idle then waits until nothing is pressed, and pre_idle2
 * waits a few more frames before idle accepts StartMapping again. A static field allows only one
 * label to map at a time.
 */
using UnityEngine;

public class UI_MapInput : MonoBehaviour {

    enum state{pre_idle,pre_idle2,idle,startmapping,mapping}

    public enum posneg{Positive_Button,Negative_Button}

    public SI_ModifiableAxis m_axisToMap;
	public string m_axisNameToMap=string.Empty;
    UILabel m_label;
    float m_flashTimer;
    Color m_flashToColour=new Color(1,0,0,1);
    Color[] m_flashColours;
    int m_flashIndex;
    state m_state = state.idle;
    GameObject m_oldSelectedObject;
    public posneg m_posNeg;
    int m_axisIndex;
    static UI_MapInput m_currentlyMapping = null;
    int m_frameCounter;

    KeyCode[] m_ignoreKeyCodes = new KeyCode[] { KeyCode.Escape, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

    void Awake()
    {
        // Without an inspector reference, the axis is looked up by GameObject name, so that object
        // must exist.
        if(m_axisToMap==null){
			GameObject go=GameObject.Find(m_axisNameToMap);
			m_axisToMap = go.GetComponent<SI_ModifiableAxis>();
		}
    }

    void OnEnable()
    {
        // The positive button maps axis slot 0 and the negative button slot 1.
        if (m_posNeg == posneg.Positive_Button)
        {
            m_axisIndex = 0;
        }
        else
        {
            m_axisIndex = 1;
        }
        m_label = GetComponent<UILabel>();
        m_state = state.idle;
        m_label.text = m_axisToMap.getAxisName(m_axisIndex);
        // Index 0 holds the label's original colour and index 1 red; flashing switches between
        // them.
        m_flashColours = new Color[2] { m_label.color, m_flashToColour };
    }
    void Update()
    {
        switch (m_state)
        {
            
            case state.mapping:
                m_flashTimer += Time.deltaTime;
                if (m_flashTimer > .5f)
                {
                    m_flashTimer = 0;
                    m_flashIndex = 1 - m_flashIndex;
                    m_label.color = m_flashColours[m_flashIndex];
                }
                int code = m_axisToMap.getPressedMappingIndex();
                // KeyCode.None is 0, so any nonzero index counts as a press.
                if (code != (int)KeyCode.None)
                {
                    Debug.Log(" kc " + code);
                    m_axisToMap.setMapping(code, m_axisIndex);
                    m_label.text = m_axisToMap.getAxisName(m_axisIndex);
                    m_state = state.pre_idle;
                    m_label.color = m_flashColours[0];
                    m_currentlyMapping = null;
                    UICamera.inputHasFocus = false;
                    UICamera.selectedObject = m_oldSelectedObject;
                    // Gives select and hover back to the previously selected control so menu
                    // navigation resumes there.
                    UICamera.Notify(m_oldSelectedObject, "OnSelect", true);
                    m_oldSelectedObject.SendMessage("OnHover", true);
                }
                break;
            case state.pre_idle:
                if (m_axisToMap.getPressedMappingIndex() == 0f)
                {
                    m_state = state.pre_idle2;
                    m_frameCounter = 0;
                }
                break;
            case state.pre_idle2:
                m_frameCounter++;
                // The counter exceeds 3 on the fourth frame, so idle follows four frames after
                // release.
                if (m_frameCounter > 3)
                {
                    m_state = state.idle;
                }
                break;


            case state.startmapping:
                // Waits until every key and button is released, so the press that started mapping
                // is not read as the new binding.
                if (!Input.anyKey)
                {
                    if (m_currentlyMapping != null)
                    {
                        // A label that is still mapping is pushed to pre_idle, which keeps a
                        // single active mapper.
                        m_currentlyMapping.m_state = state.pre_idle;
                    }
                    m_currentlyMapping = this;
                    m_state = state.mapping;
                    m_axisToMap.initializeGetPressedMappingIndex();
                }
                break;
        }
    }

    public void StartMapping()
    {
        if (m_state == state.idle)
        {
            m_oldSelectedObject = UICamera.selectedObject;
            UICamera.selectedObject = gameObject;
            UICamera.inputHasFocus = true;
            m_state = state.startmapping;
        }
    }
}
