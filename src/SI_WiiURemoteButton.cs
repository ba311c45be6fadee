/*
 * Single-bit codes for Wii Remote and Classic buttons, each equal to the low part of the
 * same-named value in SI_WiiUButton, e.g. ClassicR 1 << 9 = 0x200 as in ClassicR 0x00200200.
 */
using UnityEngine;

public class SI_WiiURemoteButton : SI_ModifiableAxis
{
	public enum WiiUButton
	{
		ButtonLeft = ( 1 << 0 ),
		ButtonRight = ( 1 << 1 ),
		ButtonDown = ( 1 << 2 ), // for wiimote in vertical mode
		ClassicX = ( 1 << 3),
		ClassicA = ( 1 << 4),
		ClassicY = ( 1 << 5),
		ClassicB = ( 1 << 6),
		ClassicZL =( 1 << 7),
		Button2 = ( 1 << 8 ),
		ClassicR = (1 << 9),
		ButtonB = ( 1 << 10 ),
		ButtonA = ( 1 << 11 ), 
		ButtonMinus = ( 1 << 12 ),
		ClassicL = (1 << 13),
		ClassicDown = (1 << 14),
		ClassicRight = (1 << 15),
	}

	// positiv
	public WiiUButton m_posButton;
	// negatif
	public WiiUButton m_negButton;
	public bool m_debLog;
}
