/*
 * Draws the options screen with immediate-mode GUI and saves the music, sound and steering choices
 * in PlayerPrefs. Awake fades the menu music in if needed and sets each toggle button's background
 * from the saved prefs. From then on, that background texture holds the toggle's state, and OnGUI
 * compares it against the on/off textures to decide which way a press flips. Tilt and Wheel act as
 * a pair of exclusive buttons under the "Steering" key, and Back loads "PreSelectLevel" behind a
 * centred loading overlay.
 */
using UnityEngine;

[System.Serializable]
public class OptionsScript : MonoBehaviour
{
	private float sw;
	private float sh;
	
	public Texture TextureBackgroundImage;
	public Texture TextureOptionsImage;
	public Texture TextureOnImage;
	public Texture TextureOffImage;
	public Texture TextureMusic;
	public Texture TextureSound;
	public Texture TextureSteering;
	public Texture TextureTiltOn;
	public Texture TextureTiltOff;
	public Texture TextureWheelOn;
	public Texture TextureWheelOff;
	
	public GUIStyle StyleButtonBack;
	public GUIStyle StyleButtonMusic;
	public GUIStyle StyleButtonSound;
	public GUIStyle StyleButtonSteering;
	public GUIStyle StyleButtonTilt;
	public GUIStyle StyleButtonWheel;

	public AudioSource ClickSoundAudioSource;
	
	/// <summary>
	/// True from a Back press until a pass where no level is loading.
	/// </summary>
	private bool LoadingScreenOn = false;
	public Texture TextureLoadingScreen;
	
	public void Awake()
	{
		if(PlayerPrefs.GetInt("MusicOn", 1) != 0 && JukeboxScript.instance != null)
			if(JukeboxScript.instance.AudioSourceMenuBackgroundMusic.isPlaying)
			{
				if(JukeboxScript.instance.AudioSourceMenuBackgroundMusic.volume < JukeboxScript.instance.MaxBackgroundMusicVolume)
					StartCoroutine(JukeboxScript.instance.FadeMenuBackgroundMusicIn());
			}
		
		// Music on/off button.
		if(PlayerPrefs.GetInt("MusicOn", 1) != 0)
		{
			// GUIStyleState.background is a Texture2D, so the inspector Textures are cast. These
			// backgrounds are what OnGUI later reads as the toggle state.
			StyleButtonMusic.normal.background = (Texture2D) TextureOnImage;
		}
		else if(PlayerPrefs.GetInt("MusicOn", 1) == 0)
		{
			StyleButtonMusic.normal.background = (Texture2D) TextureOffImage;
		}
			
		// Sounds on/off button.
		if(PlayerPrefs.GetInt("SFX", 1) != 0)
		{
			StyleButtonSound.normal.background = (Texture2D) TextureOnImage;
		}
		else
		{
			StyleButtonSound.normal.background = (Texture2D) TextureOffImage;
		}
		
		// Steering buttons.
		if(PlayerPrefs.GetInt("Steering", SteeringModeType.Wheel) == SteeringModeType.Tilt)
		{
			// Wheel is the default when no choice is stored; a stored value that is neither Tilt
			// nor Wheel leaves both buttons with their asset backgrounds.
			StyleButtonTilt.normal.background = (Texture2D) TextureTiltOn;
			StyleButtonWheel.normal.background = (Texture2D) TextureWheelOff;
		}
		else if(PlayerPrefs.GetInt("Steering", SteeringModeType.Wheel) == SteeringModeType.Wheel)
		{
			StyleButtonTilt.normal.background = (Texture2D) TextureTiltOff;
			StyleButtonWheel.normal.background = (Texture2D) TextureWheelOn;
		}
	}
	
	public void OnGUI()
	{
		
		sw = Screen.width;
		sh = Screen.height;
		
		// Draw background
		GUI.DrawTexture(new Rect(0,0,sw,sh), TextureBackgroundImage);
		
		// Draw options image.
		GUI.DrawTexture(new Rect(sw * 0.325f, sh * 0, sw * 0.36f, sh * 0.17f), TextureOptionsImage);
		
		// Labels start at 23% of the width, toggles at 42% (0.23 + 0.19), and the Wheel button at
		// 50%.
		float labelX = 0.23f;
		float labelWidth = 0.20f;
		float labelHeight = 0.10f;
		
		//Music
		GUI.DrawTexture(new Rect(sw * labelX, sh * 0.27f, sw * labelWidth, sh * labelHeight), TextureMusic);
		
		//Sound
		GUI.DrawTexture(new Rect(sw * labelX, sh * 0.40f, sw * labelWidth, sh * labelHeight), TextureSound);
		
		//Steering
		GUI.DrawTexture(new Rect(sw * labelX, sh * 0.53f, sw * labelWidth, sh * labelHeight), TextureSteering);
						
		//Music Button
		if(GUI.Button(new Rect(sw * (labelX + 0.19f), sh * 0.25f, sw * 0.07f, sh * 0.135f), string.Empty, StyleButtonMusic))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// If the background matches neither texture, a press only plays the click.
			if(StyleButtonMusic.normal.background == (Texture2D) TextureOnImage)
			{
				StyleButtonMusic.normal.background = (Texture2D) TextureOffImage;
				PlayerPrefs.SetInt("MusicOn", 0);
				
				// The jukebox may be absent in this scene, so both branches check for null before
				// pausing or playing.
				if(JukeboxScript.instance != null)
					JukeboxScript.instance.Pause();
			}
			else if(StyleButtonMusic.normal.background == (Texture2D) TextureOffImage)
			{
				StyleButtonMusic.normal.background = (Texture2D) TextureOnImage;
				PlayerPrefs.SetInt("MusicOn", 1);
				
				if(JukeboxScript.instance != null)
					JukeboxScript.instance.Play();
			}
		}
		
		//Sound Button
		if(GUI.Button(new Rect(sw * (labelX + 0.19f), sh * 0.38f, sw * 0.07f, sh * 0.135f), string.Empty, StyleButtonSound))
		{
			// The SFX pref is read before the toggle below, so switching sound off still clicks
			// and switching it on stays silent.
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			if(StyleButtonSound.normal.background == (Texture2D) TextureOnImage)
			{
				StyleButtonSound.normal.background = (Texture2D) TextureOffImage;
				PlayerPrefs.SetInt("SFX", 0);
			}
			else if(StyleButtonSound.normal.background == (Texture2D) TextureOffImage)
			{
				StyleButtonSound.normal.background = (Texture2D) TextureOnImage;
				PlayerPrefs.SetInt("SFX", 1);
			}
		}
		
		//Steering Buttons
		if(GUI.Button(new Rect(sw * (labelX + 0.19f), sh * 0.51f, sw * 0.07f, sh * 0.135f), string.Empty, StyleButtonTilt))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// Tilt and Wheel always set both backgrounds together, so exactly one shows as on
			// after a press.
			PlayerPrefs.SetInt("Steering", SteeringModeType.Tilt);
			StyleButtonTilt.normal.background = (Texture2D) TextureTiltOn;
			StyleButtonWheel.normal.background = (Texture2D) TextureWheelOff;
		}
		
		if(GUI.Button(new Rect(sw * (labelX + 0.27f), sh * 0.51f, sw * 0.07f, sh * 0.135f), string.Empty, StyleButtonWheel))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			PlayerPrefs.SetInt("Steering", SteeringModeType.Wheel);
			StyleButtonTilt.normal.background = (Texture2D) TextureTiltOff;
			StyleButtonWheel.normal.background = (Texture2D) TextureWheelOn;
		}
		
		//Back Button
		if(GUI.Button(new Rect(sw * 0.6f, sh * 0.62f, sw * 0.15f, sh * 0.13f), string.Empty, StyleButtonBack))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// Set before the load call so this pass draws the overlay.
			LoadingScreenOn = true;
			Application.LoadLevel("PreSelectLevel");
		}
		
		// Drawing loading screen.
		if(LoadingScreenOn == true) {
			
			// A lower depth draws above other scripts' GUI, so the overlay covers the options
			// screen.
			GUI.depth = -10;
			
			// Centred at the texture's own pixel size; a 512x256 texture on 800x480 lands at (144,
			// 112).
			GUI.Box(new Rect((Screen.width - TextureLoadingScreen.width) / 2,
			                 (Screen.height - TextureLoadingScreen.height) / 2, 
			                 TextureLoadingScreen.width,
			                 TextureLoadingScreen.height),
			        TextureLoadingScreen);
		}
		
		// Loading screen management.
		if(!Application.isLoadingLevel)
			LoadingScreenOn = false;
	}
}
