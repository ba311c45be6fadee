/*
 * Wii U GamePad button codes, one bit each and equal to the GP_ values in SI_WiiUButton, with
 * fields for a positive and a negative button; behaviour comes from SI_ModifiableAxis.
 */
using UnityEngine;

public class SI_WiiUGamePadButton : SI_ModifiableAxis
{
	// buttoncode
	public enum WiiUGamePadButton
	{
		ButtonMinus = ( 0x00000004 ),
		ButtonPlus = ( 0x00000008 ),
		ButtonR = ( 0x00000010 ),
		ButtonL = ( 0x00000020 ),
		ButtonZR = ( 0x00000040 ),
		ButtonZL = ( 0x00000080 ),
		ButtonDown = ( 0x00000100 ),
		ButtonUp = ( 0x00000200 ),
		ButtonRight = ( 0x00000400 ),
		ButtonLeft = ( 0x00000800 ),
		ButtonY = ( 0x00001000 ),
		ButtonX = ( 0x00002000 ),
		ButtonB = ( 0x00004000 ),
		ButtonA = ( 0x00008000 ),
		ButtonStickR = ( 0x00020000 ),
		ButtonStickL = ( 0x00040000 ),
	};

	// positiv
	public WiiUGamePadButton m_posButton;
	// negatif
	public WiiUGamePadButton m_negButton;
	public bool m_debLog = false;
}
