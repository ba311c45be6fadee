/*
 * Declares Wii U button codes for the GamePad and for the Remote, Classic and Pro controllers,
 * with fields for a positive and a negative button; behaviour comes from SI_ModifiableAxis.
 */
using UnityEngine;

public class SI_WiiUButton : SI_ModifiableAxis
{
	/// <summary>
	/// Each value is a device part matching SI_Device plus button bits: Rem_ButtonA 0x00100800 is
	/// Remote 0x00100000 plus 0x800, and GamePad values carry a zero device part. Rem_ButtonUp
	/// 0x00100008 and ClassicX 0x00200008 share the low bits 0x8, so only the device part tells
	/// them apart.
	/// </summary>
	public enum ESI_WiiUButton
	{
		// GamePad
		GP_ButtonMinus		= ( 0x00000004 ),
		GP_ButtonPlus		= ( 0x00000008 ),
		GP_ButtonR			= ( 0x00000010 ),
		GP_ButtonL			= ( 0x00000020 ),
		GP_ButtonZR			= ( 0x00000040 ),
		GP_ButtonZL			= ( 0x00000080 ),
		GP_ButtonDown		= ( 0x00000100 ),
		GP_ButtonUp			= ( 0x00000200 ),
		GP_ButtonRight		= ( 0x00000400 ),
		GP_ButtonLeft		= ( 0x00000800 ),
		GP_ButtonY			= ( 0x00001000 ),
		GP_ButtonX			= ( 0x00002000 ),
		GP_ButtonB			= ( 0x00004000 ),
		GP_ButtonA			= ( 0x00008000 ),
		GP_ButtonStickR     = ( 0x00020000 ),
		GP_ButtonStickL     = ( 0x00040000 ),

		// Wii Remote + NunChuck
		Rem_ButtonA			= ( 0x00100800 ),
		Rem_ButtonB			= ( 0x00100400 ),
		Rem_Button1			= ( 0x00100200 ),
		Rem_Button2			= ( 0x00100100 ),
		Rem_ButtonMinus		= ( 0x00101000 ),
		Rem_ButtonPlus		= ( 0x00100010 ),
		Rem_ButtonUp		= ( 0x00100008 ),
		Rem_ButtonDown		= ( 0x00100004 ),
		Rem_ButtonLeft		= ( 0x00100001 ),
		Rem_ButtonRight		= ( 0x00100002 ),
		Rem_ButtonZ			= ( 0x00102000 ),
		Rem_ButtonC			= ( 0x00104000 ),

		// Wii Classic
		ClassicX			= ( 0x00200008 ),
        ClassicY = (0x00200020),
        ClassicA = (0x00200010),
        ClassicB = (0x00200040),
        ClassicL = (0x00202000),
        ClassicR = (0x00200200),
        ClassicZL = (0x00200080),
        ClassicZR = (0x00200004),
        ClassicUp = (0x00200001),
        ClassicDown = (0x00204000),
        ClassicLeft = (0x00200002),
        ClassicRight = (0x00208000),
        ClassicMinus = (0x00201000),
        ClassicPlus = (0x00200400),

		// Wii U Pro
		Pro_ButtonUp		= ( 0x00300001 ),
		Pro_ButtonLeft		= ( 0x00300002 ),
		Pro_ButtonZR		= ( 0x00300004 ),
		Pro_ButtonX			= ( 0x00300008 ),
		Pro_ButtonA			= ( 0x00300010 ),
		Pro_ButtonY			= ( 0x00300020 ),
		Pro_ButtonB			= ( 0x00300040 ),
		Pro_ButtonZL		= ( 0x00300080 ),
		Pro_ButtonR			= ( 0x00300200 ),
		Pro_ButtonPlus		= ( 0x00300400 ),
		Pro_ButtonHome		= ( 0x00300800 ),
        Pro_ButtonMinus = (0x00301000),
        Pro_ButtonL = (0x00302000),
        Pro_ButtonDown = (0x00304000),
        Pro_ButtonRight = (0x00308000),
        Pro_ButtonStickR = (0x00310000),
        Pro_ButtonStickL = (0x00320000),
	}

	private enum SI_Device
	{
		GamePad = 0,
		// wiimote+nunchuck ( &WPAD_NUNCHUCK );
		Remote = 0x00100000,
		// wiimote+classic-controller ( &WPAD_CLASSIC )
		Classic = 0x00200000,
		// wii u pro controller ( &WPAD_PRO )
		Pro = 0x00300000,
	};


	private SI_Device m_posDevice;
	private SI_Device m_negDevice;
	// positiv
	public ESI_WiiUButton m_posButton;
	// negatif
	public ESI_WiiUButton m_negButton;
	public bool m_debLog = false;
}
