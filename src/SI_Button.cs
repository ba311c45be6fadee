/*
 * Turns a positive and a negative input, each a KeyCode or one direction of a joystick axis, into
 * a per-frame value of -1, 0 or 1. Bindings travel as ints: a KeyCode as its own value, an analog
 * binding as an axis number in the low four bits plus 0x10000 for positive or 0x20000 for negative
 * travel. setMapping decodes such an int, and getPressedMappingIndex produces one from the active
 * input after initializeGetPressedMappingIndex has recorded resting axis values.
 */
using UnityEngine;
using System;

public class SI_Button : SI_ModifiableAxis
{
    public KeyCode m_posKeyCode;
    public KeyCode m_negKeyCode;

    public int m_posAxisCode;
    public int m_negAxisCode;

    /// <summary>
    /// posAxis1 is 0x10001 and negAxis1 is 0x20001, and the members after each count up from there,
    /// so every value is a direction flag plus an axis number from 1 to 10; digitalInput (0) marks
    /// a side bound to a KeyCode.
    /// </summary>
    public enum analogMod
    {
        digitalInput = 0,
        posAxis1 = 65537,
        posAxis2,
        posAxis3,
        posAxis4,
        posAxis5,
        posAxis6,
        posAxis7,
        posAxis8,
        posAxis9,
        posAxis10,
        negAxis1 = 131073,
        negAxis2,
        negAxis3,
        negAxis4,
        negAxis5,
        negAxis6,
        negAxis7,
        negAxis8,
        negAxis9,
        negAxis10
    };

    public analogMod m_posAnalogAxis;
    public analogMod m_negAnalogAxis;


    private string m_posAAxis;
    private string m_negAAxis;
  
    /// <summary>
    /// Whether each side's analog binding fires on positive axis travel; setMapping sets these from
    /// the direction bits.
    /// </summary>
    private bool m_negDirPos = false;
    private bool m_posDirPos = true;

    private float m_currentValue = 0f;
    private float m_lastValue = 0f;

    private float[] m_initialValue = new float[12];

    protected void Start()
    {
        // Side 0 is the positive input and side 1 the negative; an analog binding, when set, is
        // used instead of the KeyCode.
        if (m_posAnalogAxis != analogMod.digitalInput)
        {
            SetDefaultKeyCode((int)m_posAnalogAxis, 0);
        }
        else
        {
            SetDefaultKeyCode((int)m_posKeyCode, 0);
        }
        if (m_negAnalogAxis != analogMod.digitalInput)
        {
            SetDefaultKeyCode((int)m_negAnalogAxis, 1);
        }
        else
        {
            SetDefaultKeyCode((int)m_negKeyCode, 1);
        }

    }

    public override string getAxisName(int index=0)
    {
        if (index == 0)
        {
            if (m_posAnalogAxis != analogMod.digitalInput)
            {
                return aaxisName(m_posAnalogAxis);
            }
            else
            {
                return m_posKeyCode.ToString();
            }
        }
        else
        {
            if (m_negAnalogAxis != analogMod.digitalInput)
            {
                return aaxisName(m_negAnalogAxis);
            }
            else
            {
                return m_negKeyCode.ToString();
            }
        }
    }

    private string aaxisName(analogMod axis)
    {
        // Example: negAxis2 is 0x20002, which gives axis 2 and, since the high bits are not
        // 0x10000, the label "Neg JoyStick Axis y".
        int analogAxis = ((int)axis) & 0xF;
        bool posdir = (((int)axis) & 0xF0000) == 0x10000;
        string retValue = (((int)axis) & 0xF0000) == 0x10000 ? "Pos ":"Neg ";
        if (analogAxis == 1)
        {
            retValue += "JoyStick Axis x" ;
        }
        else if (analogAxis == 2)
        {
            retValue += "JoyStick Axis y" ;
        }
        else
        {
            retValue += "JoyStick Axis " + analogAxis.ToString();
        }
        return retValue;
    }


    public override void setMapping(int id, int index)
    {
        base.setMapping(id,index);

        switch (index)
        {
            case 0:
                // Any bit in 0xF0000 marks an analog code; anything else is taken as a KeyCode.
                if ((id & 0xF0000) != 0)
                {
                    m_posAnalogAxis = (analogMod)(id);
                    m_posAAxis = getAxis(m_posAnalogAxis);

                    m_posDirPos = (id & 0xF0000) == 0x10000;

                }
                else
                {
                    m_posAnalogAxis = analogMod.digitalInput;
                    m_posKeyCode = (KeyCode)id;
                }
            break;
            case 1:
                if ((id & 0xF0000) != 0)
                {
                    m_negAnalogAxis = (analogMod)(id);
                    m_negAAxis = getAxis(m_negAnalogAxis);
                    m_negDirPos = (id & 0xF0000) == 0x10000;
                }
                else
                {
                    m_negAnalogAxis = analogMod.digitalInput;
                    m_negKeyCode = (KeyCode)id;
                }
                break;
        }
    }

    private void Update()
    {
        // The last frame's value is saved first, so callers can compare GetValue with
        // GetPreviousValue to detect presses and releases.
        m_lastValue = m_currentValue;
        m_currentValue = 0f;
        if (m_posAnalogAxis != analogMod.digitalInput)
        {
            float curValue = Input.GetAxis(m_posAAxis);
            // An analog side counts as 1 only past a 0.01 dead zone in its bound direction.
            if (m_posDirPos)
            {
                m_currentValue = curValue > 0.01f ? 1 : 0;
            }
            else
            {
                m_currentValue = curValue < -0.01f ? 1 : 0;
            }
        }
        else
        {
            m_currentValue = Input.GetKey(m_posKeyCode) ? 1 : 0;
        }
        // The negative side is subtracted, so holding both sides gives 0 and holding only the
        // negative gives -1.
        if (m_negAnalogAxis != analogMod.digitalInput)
        {
            float curValue = Input.GetAxis(m_negAAxis);
            if (m_negDirPos)
            {
                m_currentValue -= curValue > 0.01f ? 1 : 0;
            }
            else
            {
                m_currentValue -= curValue < -0.01f ? 1 : 0;
            }
        }
        else
        {
            m_currentValue -= Input.GetKey(m_negKeyCode) ? 1 : 0;

        }
    }

    private string getAxis(analogMod axis)
    {
        int aAxis = ((int)axis) & 0xF;
        return "jsaxis"+aAxis.ToString();
    }


    public override float GetValue(int index = 0)
    {
        return m_currentValue;
    }

    public override float GetPreviousValue(int index = 0)
    {
        return m_lastValue;
    }

    public override void initializeGetPressedMappingIndex()
    {
        for (int i = 1; i < 11; i++)
        {
            string s_axis = "jsaxis" + i;
            m_initialValue[i] = Input.GetAxis(s_axis);
        }
    }

    public override int getPressedMappingIndex()
    {
        // Keys are checked before axes, so a held key wins over stick movement; the first held
        // KeyCode in enum order is returned as its int value.
        foreach (int keycode in Enum.GetValues (typeof (KeyCode))) {
            KeyCode value = (KeyCode)keycode;
            if (Input.GetKey(value))
            {
                return keycode;
            }
         }
        
        // actual joystick
        for (int i = 1; i < 11; i++)
        {
            string s_axis = "jsaxis" + i;

            // Movement is measured from the recorded resting value, so a stick that rests
            // off-centre does not count by itself.
            float diff= Input.GetAxis(s_axis)-m_initialValue[i];

            if (diff > 0.1f)
            {
                // Example: axis 3 moved from 0 to -0.5 gives diff -0.5 and returns 3 + 131073 - 1
                // = 131075, which is negAxis3; 0 means nothing moved.
                return i + (int)analogMod.posAxis1 - 1;
            }
            else if (diff < -0.1f)
            {
                return i + (int)analogMod.negAxis1 - 1;
            }
        }
        return 0;
    }
}
