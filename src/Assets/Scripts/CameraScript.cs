using UnityEngine;

// The level's camera: it follows its target, the car that LapTimeManagerScript hands it.
[System.Serializable]
public class CameraScript : MonoBehaviour {

	public Transform target;

	// Where the camera stays from its target.
	public Vector3 Offset = new Vector3(0, 12, -10);

	public virtual void  LateUpdate (){
		transform.position = target.position + Offset;
	}
}
