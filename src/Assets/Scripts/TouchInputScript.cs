using UnityEngine;

// The on-screen driving controls on Android: gas and brake pedals at the lower right, a steering wheel at the lower left.
[System.Serializable]
public class TouchInputScript : MonoBehaviour {

	public Texture TextureGasPedal;
	public Texture TextureBrakePedal;
	public Texture TextureSteeringWheel;

	public bool GasPedalTouched = false;
	public bool BrakePedalTouched = false;
	// -1 at the wheel's left edge, 1 at its right edge.
	public float TurningRatio = 0;

	private Rect GasPedalRect;
	private Rect BrakePedalRect;
	private Rect SteeringWheelRect;

	public virtual void  Awake (){
		float sw = Screen.width;
		float sh = Screen.height;

		GasPedalRect = new Rect(sw * 0.86f, sh * 0.6f, sw * 0.12f, sh * 0.36f);
		BrakePedalRect = new Rect(sw * 0.72f, sh * 0.7f, sw * 0.12f, sh * 0.26f);
		SteeringWheelRect = new Rect(sw * 0.02f, sh * 0.5f, sw * 0.3f, sh * 0.46f);
	}

	public virtual void  Update (){
		GasPedalTouched = false;
		BrakePedalTouched = false;
		TurningRatio = 0;

		for(int i = 0; i < Input.touchCount; i++)
		{
			// Touches count from the bottom left, the GUI from the top left.
			Vector2 p = Input.GetTouch(i).position;
			p.y = Screen.height - p.y;

			if(GasPedalRect.Contains(p))
				GasPedalTouched = true;
			else if(BrakePedalRect.Contains(p))
				BrakePedalTouched = true;
			else if(SteeringWheelRect.Contains(p))
				TurningRatio = (p.x - (SteeringWheelRect.x + SteeringWheelRect.width / 2)) / (SteeringWheelRect.width / 2);
		}
	}

	public virtual void  OnGUI (){
		if(Application.platform == RuntimePlatform.Android)
		{
			GUI.DrawTexture(SteeringWheelRect, TextureSteeringWheel);
			GUI.DrawTexture(BrakePedalRect, TextureBrakePedal);
			GUI.DrawTexture(GasPedalRect, TextureGasPedal);
		}
	}
}
