/*
 * Holds two static integer codes for steering modes: Wheel is one, Tilt zero.
 */
using UnityEngine;

[System.Serializable]
public class SteeringModeType {

	[System.NonSerialized]
	public static int Wheel = 1;
	[System.NonSerialized]
	public static int Tilt = 0;

}	
