using UnityEngine;

// Check if car is inside target slot.
[System.Serializable]
public class TargetSlotScript  : MonoBehaviour {

	public LapTimeManagerScript LapTimeManager;

	public GameObject CarGameObject;

	// Wheel flags.
	public bool LeftFrontIsInTheTargetSlot = false;
	public bool LeftRearIsInTheTargetSlot = false;
	public bool RightFrontIsInTheTargetSlot = false;
	public bool RightRearIsInTheTargetSlot = false;

	/// <summary>
	/// Played only when the SFX preference is nonzero, which defaults to on when unset.
	/// </summary>
	public AudioSource HornSoundAudioSource;

	public virtual void  Awake (){
		// Name lookups overwrite any Inspector assignment; if no object named LapTimeManager
		// exists, GetComponent is called on null and throws.
		LapTimeManager = (LapTimeManagerScript)GameObject.Find("LapTimeManager").GetComponent(typeof(LapTimeManagerScript));
		CarGameObject = GameObject.Find("Car0");
	}
	
	/// <summary>
	/// Only the four wheel collider tags change a flag; any other collider entering or leaving is
	/// ignored.
	/// </summary>
	public virtual void  OnTriggerEnter ( Collider  other  ){
		// Check the wheels.
		if(other.tag == "ColliderLeftFront")
			LeftFrontIsInTheTargetSlot = true;
		else if(other.tag == "ColliderLeftRear")
			LeftRearIsInTheTargetSlot = true;
		else if(other.tag == "ColliderRightFront")
			RightFrontIsInTheTargetSlot = true;
		else if(other.tag == "ColliderRightRear")
			RightRearIsInTheTargetSlot = true;
	}

	public virtual void  OnTriggerExit ( Collider  other   ){
		// Check the wheels.
		if(other.tag == "ColliderLeftFront")
			LeftFrontIsInTheTargetSlot = false;
		else if(other.tag == "ColliderLeftRear")
			LeftRearIsInTheTargetSlot = false;
		else if(other.tag == "ColliderRightFront")
			RightFrontIsInTheTargetSlot = false;
		else if(other.tag == "ColliderRightRear")
			RightRearIsInTheTargetSlot = false;
	}


	/// <summary>
	/// Parking completes when all four wheels are inside and squared speed is under 0.05, meaning
	/// speed below about 0.22. The static finished flag makes this fire once.
	/// </summary>
	public virtual void  FixedUpdate (){
		// Check if the car is in the target slot.
		if (LeftFrontIsInTheTargetSlot && LeftRearIsInTheTargetSlot && RightFrontIsInTheTargetSlot && RightRearIsInTheTargetSlot) {
			// If the car is almost stopped...
			if (CarGameObject.rigidbody.velocity.sqrMagnitude < 0.05f) {
			// check if parking is completed.
					if (!LapTimeManagerScript.RaceFinishedForPlayer) {
						// Play horn sound.
						if (PlayerPrefs.GetInt("SFX", 1) != 0 && !HornSoundAudioSource.isPlaying)
							HornSoundAudioSource.Play();
						// Set the race as finished.
						LapTimeManagerScript.RaceFinishedForPlayer = true;
						// Show the final result.
						LapTimeManagerScript.LevelCompleted = true;
					}
			}
		}
	}
}
