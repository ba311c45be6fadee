/*
 * Reads one Wii U stick axis, chosen by m_axisIndex, into a value cached each frame that GetValue
 * returns, negated when m_invert is set. Start restores any saved mapping and derives the device
 * from the axis code, and getDirectValue routes reads to the reader for that device.
 */
using UnityEngine;

public class SI_WiiUGamePadAxis : SI_ModifiableAxis
{
	/// <summary>
	/// These device codes differ from SI_WiiUButton's SI_Device: here 0x00100000 is the GamePad and
	/// 0x00400000 the Pro controller.
	/// </summary>
	public enum wiiU_device
	{
		wiiU_GamePad = ( 0x00100000 ),
		wiiU_Nunchuck = ( 0x00200000 ),
		wiiU_Classic = ( 0x00300000 ),
		wiiU_Pro = ( 0x00400000 ),
	};

	public enum wgp_axis
	{
		GamePad_leftStick_Horizontal    = ( 0x00100000 ),
		GamePad_leftStick_Vertical      = ( 0x00100001 ),
		GamePad_rightStick_Horizontal   = ( 0x00100002 ),
		GamePad_rightStick_Vertical     = ( 0x00100003 ),
		
		Nunchuck_stick_Horizontal       = ( 0x00200000 ),
		Nunchuck_stick_Vertical         = ( 0x00200001 ),
		
		Classic_leftStick_Horizontal    = ( 0x00300000 ),
		Classic_leftStick_Vertical      = ( 0x00300001 ),
		Classic_rightStick_Horizontal   = ( 0x00300002 ),
		Classic_rightStick_Vertical     = ( 0x00300003 ),
		
		Pro_leftStick_Horizontal        = ( 0x00400000 ),
		Pro_leftStick_Vertical          = ( 0x00400001 ),
		Pro_rightStick_Horizontal       = ( 0x00400002 ),
		Pro_rightStick_Vertical         = ( 0x00400003 ),
	}

	public bool m_invert = false;
	private string m_axis;
	public wgp_axis m_axisIndex = wgp_axis.GamePad_leftStick_Horizontal;
	private float m_retVal = 0;
	private string m_axisName = "notset";
	private wiiU_device m_wiiUDevice = wiiU_device.wiiU_GamePad;
	private float[] m_initialValue = new float[4] { 0.0f, 0.0f, 0.0f, 0.0f };


	protected void Start()
	{
		SetDefaultKeyCode ((int)(m_axisIndex));
		// Masking keeps the device part: Classic_rightStick_Vertical 0x00300003 & 0x0ff00000 =
		// 0x00300000, which is wiiU_Classic.
		m_wiiUDevice = (wiiU_device)((int)m_axisIndex & 0x0ff00000);
    }
    
	void Update ()
	{
		m_retVal = getDirectValue (m_axisIndex);
	}

	/// <summary>
	/// Resolves the name on first use by rerunning SetDefaultKeyCode, which reaches the setMapping
	/// override below.
	/// </summary>
	public override string getAxisName(int index = 0)
	{
		if (m_axisName == "notset")
		{
			SetDefaultKeyCode((int)(m_axisIndex));
		}
		return m_axisName;
	}

	/// <summary>
	/// The name follows the effective id, so with nothing saved GamePad_leftStick_Vertical
	/// (0x00100001) yields "JoyStick Axis 1048577".
	/// </summary>
	public override void setMapping(int id, int index = 0)
	{
		base.setMapping (id, index);
		m_axis = "jsaxis" + id;
		m_axisName = "JoyStick Axis " + id;
	}

	public override float GetValue(int index = 0)
	{
		return (m_invert) ? -m_retVal : m_retVal;
    }

    /// <summary>
    /// Snapshots every enum axis into m_initialValue by its low nibble, 0 to 3, so axes of
    /// different devices share slots and the Pro axes, enumerated last, are kept. Each read goes
    /// through getDirectValue, which routes by this component's device, not by the enumerated
    /// axis's device.
    /// </summary>
    public override void initializeGetPressedMappingIndex()
    {
        foreach (int i in System.Enum.GetValues(typeof(wgp_axis)))
        {
            wgp_axis axis = (wgp_axis)i;
            m_initialValue[i & 0xF] = getDirectValue(axis);
        }
    }

	private float getGamePadDirectValue(wgp_axis axis)
	{
        return 0;
	}

	private float getNunchuckDirectValue(wgp_axis axis)
	{
		return 0;
	}

	private float getClassicDirectValue( wgp_axis axis )
	{
		return 0;
	}

	private float getProDirectValue(wgp_axis axis)
	{
		return 0;
	}

	public float getDirectValue(wgp_axis axis)
	{
		switch(m_wiiUDevice)
		{
		case wiiU_device.wiiU_GamePad:
			return getGamePadDirectValue(axis);
		case wiiU_device.wiiU_Nunchuck:
			return getNunchuckDirectValue(axis);
		case wiiU_device.wiiU_Classic:
			return getClassicDirectValue(axis);
		case wiiU_device.wiiU_Pro:
			return getProDirectValue(axis);
		default:
			return 0.0f;
        }
	}

	public override int getPressedMappingIndex()
	{
        return 0;
	}
}
