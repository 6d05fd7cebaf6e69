/*
 * Turns pad enums into input names of the form "p", then the pad id, then a suffix; pad 1 with
 * PadButton.A gives "p1A". The name arrays are indexed by enum value, so their order must match
 * the enums.
 */
using UnityEngine;

public enum PadButton
{
	A = 0,
	B,
	X,
	Y,
	START,
	Select,
	LB,
	RB,
	HatL,
	HatR,
	MAX
}

public enum PadAxis
{
	TL = 0, 
	TR,
	DPX,
	DPY,
	H,
	V,
	HR,
	HV,
	MAX
}

public static class InputHelper
{
	public static string[] m_ButtonName = {"A", "B", "X", "Y", "START", "SELECT", "BL", "BR", "HatL", "HatR"};
	public static string[] m_AxisName = {"TL", "TR", "DPX", "DPY", "H", "V", "HR", "HV"};

	public static string GetButtonName( int PlayerPadID, PadButton ButtonName)
	{
		return "p" + PlayerPadID.ToString () + m_ButtonName[(int)ButtonName];
	}
	public static string GetAxisName( int PlayerPadID, PadAxis AxisName )
	{
		return "p" + PlayerPadID.ToString() + m_AxisName[(int)AxisName];
	}

}
