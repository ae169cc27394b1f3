/*
 * Defines two static integer codes, Half as 0 and Full as 1.
 */
using UnityEngine;

[System.Serializable]
public class ClassSteeringWheelTypes {

	[System.NonSerialized]
	public static int Half = 0;
	[System.NonSerialized]
	public static int Full = 1;
	
}
