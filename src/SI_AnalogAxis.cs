/*
 * Maps one joystick axis, chosen by number, to the value of the input axis named "jsaxis" plus
 * that number, optionally negated. For rebinding, initializeGetPressedMappingIndex records axes 1
 * to 10 and getPressedMappingIndex then reports the first one that has moved, so the recording
 * call must come first.
 */
using UnityEngine;

public class SI_AnalogAxis : SI_ModifiableAxis
{
    public bool m_invert = false;

    // UNITY AXIS STUFF
    private string m_axis;
    public int m_axisIndex=1;

    private string m_axisName = "notset";
    /// <summary>
    /// Resting values indexed by axis number 1 to 10; slots 0 and 11 are not used.
    /// </summary>
    private float[] m_initialValue = new float[12];
    protected void Start()
    {
        SetDefaultKeyCode(m_axisIndex, 0);
    }

    public override string getAxisName(int index = 0)
    {
        if (m_axisName == "notset")
        {
            SetDefaultKeyCode(m_axisIndex, 0);
        }
        return m_axisName;
    }

    public override void setMapping(int id, int index = 0)
    {
        base.setMapping(id, index);
        m_axis = "jsaxis" + id.ToString();
        // Axes 1 and 2 get x and y labels, and any other number is shown as is.
        if (id == 1)
        {
            m_axisName = "JoyStick Axis x";
        }
        else if (id == 2)
        {
            m_axisName = "JoyStick Axis y";
        }
        else
        {
            m_axisName = "JoyStick Axis " + id.ToString();
        }
    }

    public override float GetValue(int index = 0)
    {
        if (m_invert)
        {
            return -Input.GetAxis(m_axis);
        }
        else
        {
            return Input.GetAxis(m_axis);
        }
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
        for (int i = 1; i < 11; i++)
        {
            string s_axis = "jsaxis" + i;

            // Either direction counts: a baseline of 0.05 and a reading of -0.2 give 0.25, above
            // the 0.1 threshold, so that axis number is returned; 0 means none moved.
            float f_axis = Mathf.Abs(Input.GetAxis(s_axis) - m_initialValue[i]);

            if (f_axis > 0.1f)
            {
                return i ;
            }
        }
        return 0;
    }
}
