/*
 * Draws the main menu with Unity's immediate-mode GUI, along with the banner ad, menu music,
 * consent strip and cross-promotion tile around it. Awake checks saved prefs and the device's SIM,
 * network or time zone to decide on the consent strip, creates the bottom banner, requests one
 * interstitial per process, and starts or fades in the menu music. OnGUI redraws everything on
 * every GUI event. Window callbacks only set flags, and OnGUI acts on those flags when it next
 * reaches them. Two coroutines, each guarded by a bool flag, rotate the promo image and make it
 * wobble.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class MainScript : MonoBehaviour
{
	private float sw;
	private float sh;
	
	public Texture TextureBackgroundImage;
	public Texture TextureCarImage;
	public Texture TextureGameNameImage;
	public Texture TextureLoadingScreen;
	
	public GUIStyle StyleButtonPlay;
	public GUIStyle StyleButtonRate;
	public GUIStyle StyleButtonCredits;
	public GUIStyle StyleButtonQuit;
	
	public AudioSource ClickSoundAudioSource;
	
	private bool CreditsButtonIsPressed = false;
	private Rect CreditsWindowRect;
	public GUISkin SkinCreditsWindow;
	public JukeboxScript Jukebox;
	
	private bool IsPressedOnce = false;
	/// <summary>
	/// True from a Play press until a pass where no level is loading; while true, OnGUI draws the
	/// centred loading overlay.
	/// </summary>
	private bool TextureLoadingScreenOn = false;
	
	[NonSerialized]
	public static float FontSizeBasePopUpWindow_MoldPapa = 20.0f;
	
	[NonSerialized]
	public static string RateAddress = "market://details?id=com.telnevo.busparkingchallenge";
	/// <summary>
	/// These statics keep their values across scene loads for the life of the process.
	/// </summary>
	[NonSerialized]
	public static bool AskToRate = true;
	[NonSerialized]
	public static int RatePoppingFrequency = 6;
	
	private bool ShowMyAd = true;
	public GUIStyle StyleButtonEmpty;
	public Texture TextureAdHeaderImage;
	public bool CalledJiggleMyAd = false;
	/// <summary>
	/// Degrees, written by JiggleMyAd and applied by OnGUI around the centre of the promo tile.
	/// </summary>
	private float RotationAngle = 0;
	
	/// <summary>
	/// Both lists are indexed with the same MyAdIndex, so ListOfMyAdImages must be non-empty and
	/// must not be longer than ListOfMyGameAddresses.
	/// </summary>
	public List<Texture> ListOfMyAdImages = new List<Texture>();
	public List<string> ListOfMyGameAddresses = new List<string>();
	
	/// <summary>
	/// Set while a GetMyAdIndex coroutine is running, so the many OnGUI calls per frame start only
	/// one at a time.
	/// </summary>
	public bool CalledGetMyAdIndex = false;
	public bool CalledGetMyAdIndexFirstTime = false;
	public int MyAdIndex = 0;
	public int myAdChangingFrequency = 4; // In seconds.
	
	[NonSerialized]
	public static string IdBanner = "YOUR_ADMOB_BANNER_ID";
	[NonSerialized]
	public static string IdInterstitial = "YOUR_ADMOB_INTERSTITIAL_ID";
	[NonSerialized]
	public static bool BannerInitAndCreated = false;
	[NonSerialized]
	public static bool InterstitialRequested = false;
	
	[NonSerialized]
	public static int InterstitialPoppingFrequency = 1;
	[NonSerialized]
	public static bool ShowInterstitialAfterPlayIsPressed = true;
	[NonSerialized]
	public static int InterstitialCounter = 0;
	[NonSerialized]
	public static bool InterstitialShownAfterPlayIsPressed = false;
	
	/// <summary>
	/// Set in Awake when showCookieDialog says so, and cleared once the consent OK press has been
	/// handled.
	/// </summary>
	public bool drawCookieWindow = false;
	private bool CookieOkButtonIsPressed = false;
	private bool CookieDetailsButtonIsPressed = false;
	private Rect CookieWindowRect;
	public GUISkin SkinCookieWindow;
	public GUISkin SkinCookieWindowDetailsButton;
	public GUISkin SkinCookieWindowOkButton;
	
	public void Awake()
	{
		// Decided once per Awake; after consent has been stored, showCookieDialog returns false at
		// once.
		if(showCookieDialog())
			drawCookieWindow = true;

		
		// The smart-size banner is created and shown at bottom centre on every Awake.
		AdMobAndroid.createBanner(IdBanner, AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
		AdMobAndroid.hideBanner(false);

		// The static flag limits the interstitial request to the first Awake in the process.
		if (!InterstitialRequested) {
			InterstitialRequested = true;
			AdMobAndroid.requestInterstital(IdInterstitial);
		}

		// These entries pair by index with ListOfMyAdImages, so image 0 links to the first
		// address.
		ListOfMyGameAddresses.Add("market://details?id=com.telnevo.truckchallenge");
		ListOfMyGameAddresses.Add("market://details?id=com.telnevo.wheeliechallenge");
		ListOfMyGameAddresses.Add("market://details?id=com.telnevo.midnighttruckdelivery");

		// Music starts only if the MusicOn pref is nonzero (default 1) and a jukebox instance
		// exists.
		if(PlayerPrefs.GetInt("MusicOn", 1) != 0 && JukeboxScript.instance != null) {
			JukeboxScript.instance.Play();
			
			if(JukeboxScript.instance.AudioSourceMenuBackgroundMusic.isPlaying)
			{
				// Fades in only when the source is playing below MaxBackgroundMusicVolume, so
				// music that is already at full volume is left alone.
				if(JukeboxScript.instance.AudioSourceMenuBackgroundMusic.volume < JukeboxScript.instance.MaxBackgroundMusicVolume)
					StartCoroutine(JukeboxScript.instance.FadeMenuBackgroundMusicIn());
			}
		}
	}

	public void OnGUI(){
		
		sw = Screen.width;
		sh = Screen.height;
		
		// Draw background
		GUI.DrawTexture(new Rect(0,0,sw,sh), TextureBackgroundImage); 
		
		// Draw game logo
		GUI.DrawTexture(new Rect(sw * 0.07f, sh * 0.01f, sw * 0.45f, sh * 0.4f), TextureGameNameImage);
		
		// Draw main car image
		GUI.DrawTexture(new Rect(sw * 0.14f, sh * 0.21f, sw * 0.45f, sh * 0.73f), TextureCarImage);

		// Layout fractions of the screen; on an 800x480 screen, Play is at (460, 120) and is
		// 120x62.4. The 0.12 vertical step is smaller than the 0.13 height.
		float buttonWidth = 0.15f;
		float buttonHeight = 0.13f;
		float buttonX = 0.575f;
		
		// Playing the game.
		if(GUI.Button(new Rect(sw * buttonX, sh * 0.25f, sw * buttonWidth, sh * buttonHeight), string.Empty, StyleButtonPlay))
		{
			// The click plays only when SFX is on (default 1) and the click is not already
			// playing; every button repeats this check.
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// Set before the load call so this same pass draws the overlay.
			TextureLoadingScreenOn = true;
			
			Application.LoadLevel("PreSelectLevel");
		}
		
		// Rating
		if(GUI.Button(new Rect(sw * buttonX, sh * 0.37f, sw * buttonWidth, sh * buttonHeight), string.Empty, StyleButtonRate))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// Stores that rating was chosen, then opens RateAddress.
			PlayerPrefs.SetInt("RateButtonIsPressed", 1);
			Application.OpenURL(RateAddress);
		}
		
		// Credits
		if(GUI.Button(new Rect(sw * buttonX, sh * 0.49f, sw * buttonWidth, sh * buttonHeight), string.Empty, StyleButtonCredits))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// Only opens the credits window; its OK button clears this flag.
			CreditsButtonIsPressed = true;
		}
		
		// Quit pressed?
		if(GUI.Button(new Rect(sw * buttonX, sh * 0.61f, sw * buttonWidth, sh * buttonHeight), string.Empty, StyleButtonQuit))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			Application.Quit();
		}
		
		// Draw credits window
		if(CreditsButtonIsPressed)
		{
			// On 800x480 this gives (232, 96, 320, 278.4). The rect is rebuilt every pass, so the
			// window cannot stay dragged.
			CreditsWindowRect = new Rect(sw / 2 - (sw * 0.21f), sh / 2 - (sh * 0.3f), sw * 0.40f, sh * 0.58f);
			// Window id 0 keeps it distinct from the consent strip's id 1.
			CreditsWindowRect = GUI.Window(0, CreditsWindowRect, id => DrawCreditsWindow(), string.Empty, SkinCreditsWindow.window);
		}
		
		// Drawing loading screen.
		if(TextureLoadingScreenOn == true) {
			
			// A lower depth draws above GUI from other scripts, so the overlay covers the menu.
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
			TextureLoadingScreenOn = false;
		
		if(drawCookieWindow)
		{				
			// A full-width strip along the top 5% of the screen, 24 pixels high on a 480-pixel
			// screen.
			CookieWindowRect = new Rect(0, 0, sw, sh * 0.05f);
			CookieWindowRect = GUI.Window(1, CookieWindowRect, id => DrawCookieWindow(), string.Empty, SkinCookieWindow.window);
		}
		
		// Consent is stored so that showCookieDialog returns false on later launches, and the
		// strip is not drawn again.
		if(CookieOkButtonIsPressed)
		{
			drawCookieWindow = false;
			PlayerPrefs.SetInt("CookiesAccepted", 1);
			CookieOkButtonIsPressed = false;
		}
		
		// Details opens the policy page and leaves the strip showing, then the flag is reset so
		// the page opens once per press.
		if(CookieDetailsButtonIsPressed)
		{
			drawCookieWindow = true;
			Application.OpenURL("http://www.google.com/intl/en/policies/privacy/partners/");
			CookieDetailsButtonIsPressed = false;
		}
		
		// Drawing my ads.
		if(ShowMyAd)
		{
			// On 800x480 the tile is at (600, 120), 96x100.8, with the header 128x67.2 above it at
			// (584, 57.6).
			float xa = sw * 0.75f;
			float ya = sh * 0.25f;			
			float w = sw * 0.12f;
			float h = sh * 0.21f;
						
			GUI.DrawTexture(new Rect(xa - (sw * 0.02f), ya - (sh * 0.13f), sw * 0.16f, sh * 0.14f), TextureAdHeaderImage);
			
			// Starts the index cycle once; the coroutine clears the flag after its wait so the
			// next pass starts another one.
			if(!CalledGetMyAdIndex)
				StartCoroutine(GetMyAdIndex());
			
			// The button is drawn before the rotation, so its click area stays unrotated while the
			// image wobbles.
			if(GUI.Button(new Rect(xa, ya, w, h), string.Empty, StyleButtonEmpty))
				Application.OpenURL(ListOfMyGameAddresses[MyAdIndex]);
			
			// The tile centre, (648, 170.4) in the 800x480 example.
			Vector2 pivotPoint = new Vector2(xa + (w / 2.0f), ya + (h / 2.0f));
			
			if(!CalledJiggleMyAd)
				StartCoroutine(JiggleMyAd());
			
			// The rotation changes the GUI matrix, so it affects only what is drawn after this
			// call.
			GUIUtility.RotateAroundPivot(RotationAngle, pivotPoint);
			
			GUI.DrawTexture(new Rect(xa, ya, w, h), ListOfMyAdImages[MyAdIndex], ScaleMode.ScaleToFit, true, 0);			
		}
	}
	
	/// <summary>
	/// On the first run it picks a random start in [0, Count), since the integer Range excludes the
	/// upper bound. After that it steps forward and wraps: with 3 images, index 2 becomes 0.
	/// </summary>
	public IEnumerator GetMyAdIndex()
	{
		CalledGetMyAdIndex = true;

		if(!CalledGetMyAdIndexFirstTime) {
			CalledGetMyAdIndexFirstTime = true;
			MyAdIndex = UnityEngine.Random.Range(0, ListOfMyAdImages.Count);
		} else {
			MyAdIndex++;
			
			if(MyAdIndex > ListOfMyAdImages.Count - 1)
				MyAdIndex = 0;
		}
	
		// The wait holds CalledGetMyAdIndex true, so the image changes only once every
		// myAdChangingFrequency seconds.
		yield return new WaitForSeconds(myAdChangingFrequency);
		
		CalledGetMyAdIndex = false;
	}
	
	/// <summary>
	/// One cycle holds the image still for 0.625 s, then alternates ±1.7 degrees every 0.125 s and
	/// ends tilted at +1.7. OnGUI then restarts the cycle, which first resets the angle to 0.
	/// </summary>
	public IEnumerator JiggleMyAd()
	{
		float RotationValue = 1.7f;
		float YieldTime = 0.125f;
		 	
		CalledJiggleMyAd = true;
		RotationAngle = 0;
		
		yield return new WaitForSeconds(YieldTime * 5);
		
		RotationAngle = RotationValue;
		
		yield return new WaitForSeconds(YieldTime);
		
		RotationAngle = -RotationValue;
		
		yield return new WaitForSeconds(YieldTime);
		
		RotationAngle = RotationValue;
		
		yield return new WaitForSeconds(YieldTime);
		
		RotationAngle = -RotationValue;
		
		yield return new WaitForSeconds(YieldTime);
		
		RotationAngle = RotationValue;
		
		CalledJiggleMyAd = false;
	}
	
	public void DrawCreditsWindow()
	{		
		float ReferenceScreenWidth = 800;		
		// The font scales with width against 800 pixels: on a 1600-wide screen Scaler is 2, so the
		// label font is 40.
		float Scaler = Screen.width / ReferenceScreenWidth;
		
		// These writes change the shared skin asset on every call and so affect anything else that
		// uses this skin.
		SkinCreditsWindow.label.alignment = TextAnchor.UpperCenter;
							
		// Padding follows the window width: at 320 wide this is top 9, left 32 and right 38.
		SkinCreditsWindow.label.padding.top = (int)(CreditsWindowRect.width * 0.03f);
		SkinCreditsWindow.label.padding.left = (int)(CreditsWindowRect.width * 0.10f);
		SkinCreditsWindow.label.padding.right = (int)(CreditsWindowRect.width * 0.12f);
			
		SkinCreditsWindow.label.fontSize = (int)(MainScript.FontSizeBasePopUpWindow_MoldPapa * Scaler);
		
		string ThisCredit = "Programming and design:\nTelnevo\n\nMusic:\nZenverel";
			
		GUI.Label(new Rect(0, CreditsWindowRect.height * 0.08f, CreditsWindowRect.width, CreditsWindowRect.height), ThisCredit, SkinCreditsWindow.label);
		
		// Ok button draw.
		if(GUI.Button(new Rect((CreditsWindowRect.width * 0.5f) - (((CreditsWindowRect.width * 0.25f)/2.0f)),
		                       CreditsWindowRect.height * 0.7f,
		                       CreditsWindowRect.width * 0.23f,
		                       CreditsWindowRect.height * 0.25f), string.Empty, SkinCreditsWindow.button))
		{
			if(PlayerPrefs.GetInt("SFX", 1) != 0)
				if(!ClickSoundAudioSource.isPlaying)
					ClickSoundAudioSource.Play();
			
			// Closing only clears the flag, so OnGUI stops drawing the window on its next pass.
			CreditsButtonIsPressed = false;
		}
	}
	
	public void DrawCookieWindow()
	{		
		float ReferenceScreenWidth = 800;		
		float Scaler = Screen.width / ReferenceScreenWidth;

		SkinCookieWindow.label.alignment = TextAnchor.MiddleLeft;
		
		SkinCookieWindow.label.padding.top = (int)(CookieWindowRect.width * 0);
		SkinCookieWindow.label.padding.left = (int)(CookieWindowRect.width * 0.01f);
		// The 25% right padding keeps the text clear of the buttons, which span 83–91% (Details)
		// and 91.5–99.5% (OK) of the width.
		SkinCookieWindow.label.padding.right = (int)(CookieWindowRect.width * 0.25f);
		
		// At 90% of the scaled base size, an 800-wide screen gives an 18-point font.
		SkinCookieWindow.label.fontSize = (int)((FontSizeBasePopUpWindow_MoldPapa * Scaler) * 0.9f);

		string CookieDialogText = "This app use device identifiers to personalise content and ads.";

		GUI.Label(new Rect(0, 0, CookieWindowRect.width, CookieWindowRect.height), CookieDialogText, SkinCookieWindow.label);

		//ok button
		if(GUI.Button(new Rect(CookieWindowRect.width * 0.915f, 
		                       CookieWindowRect.height * 0,  
		                       CookieWindowRect.width * 0.08f, 
		                       CookieWindowRect.height * 1.00f), string.Empty, SkinCookieWindowOkButton.button))
		{
			// Only sets a flag; OnGUI stores consent and hides the strip when it next checks it.
			CookieOkButtonIsPressed = true;
		}
		
		//details button
		if(GUI.Button(new Rect(CookieWindowRect.width * 0.83f, 
		                       CookieWindowRect.height * 0,  
		                       CookieWindowRect.width * 0.08f, 
		                       CookieWindowRect.height * 1.00f), string.Empty, SkinCookieWindowDetailsButton.button))
		{
			CookieDetailsButtonIsPressed = true;
		}

	}

	/// <summary>
	/// Returns false if consent is already stored. Otherwise it returns true on the first match:
	/// the upper-cased SIM country or, on non-CDMA phones, the network country found in the list,
	/// or a time zone ID containing "euro". It also returns true if any guarded lookup threw or the
	/// time zone ID is shorter than 10 characters.
	/// </summary>
	public bool showCookieDialog()
	{
		if(PlayerPrefs.GetInt("CookiesAccepted", 0 ) != 0)
		{
			return false;
		}
		
		var countryList = new List<string>();
		countryList.Add("AT");
		countryList.Add("BE");
		countryList.Add("BG");
		countryList.Add("HR");
		countryList.Add("CY");
		countryList.Add("CZ");
		countryList.Add("DK");
		countryList.Add("EE");
		countryList.Add("FI");
		countryList.Add("FR");
		countryList.Add("GF");
		countryList.Add("PF");
		countryList.Add("TF");
		countryList.Add("DE");
		countryList.Add("GR");
		countryList.Add("HU");
		countryList.Add("IE");
		countryList.Add("IT");
		countryList.Add("LV");
		countryList.Add("LT");
		countryList.Add("LU");
		countryList.Add("MT");
		countryList.Add("NL");
		countryList.Add("PL");
		countryList.Add("PT");
		countryList.Add("RO");
		countryList.Add("SK");
		countryList.Add("SI");
		countryList.Add("ES");
		countryList.Add("SE");
		countryList.Add("ES");
		countryList.Add("GB");
		
		// Once set, this flag makes the method return true if no earlier check returned.
		bool isTimezoneForSure = false;
		
		// Reaches the Android TelephonyManager through the Java bridge via the current activity.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass context = new AndroidJavaClass("android.content.Context"); 
		string TELEPHONY_SERVICE = context.GetStatic<string>("TELEPHONY_SERVICE");

		AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", TELEPHONY_SERVICE);
		try
		{
			string simCountry = telephonyManager.Call<string>("getSimCountryIso");
			
			// Only a two-letter code is compared; an empty or null SIM country falls through to
			// the network check.
			if (simCountry != null && simCountry.Length == 2)
			{
				simCountry = simCountry.ToUpper();
				for (int i = 0; i < countryList.Count; i++)
				{
					if (countryList[i].Equals(simCountry))
					{
						return  true;
					}
				}
			}
		}
		catch (Exception)
		{
			isTimezoneForSure = true;
		}
		
		try
		{
			// The network country is consulted only when the phone type is not CDMA.
			int phoneType = telephonyManager.Call<int>("getPhoneType");
			int PHONE_TYPE_CDMA = telephonyManager.GetStatic<int>("PHONE_TYPE_CDMA");
			if (phoneType != PHONE_TYPE_CDMA)
			{
				string networkCountry = telephonyManager.Call<string>("getNetworkCountryIso");
				if (networkCountry != null && networkCountry.Length == 2)
				{
					networkCountry = networkCountry.ToUpper();
					for (int i = 0; i < countryList.Count; i++)
					{
						if (countryList[i].Equals(networkCountry))
						{
							return true;
						}
					}
				}
			}
		}
		catch (Exception)
		{
			isTimezoneForSure = true;
		}			
		
		// Get the Local Time Zone
		AndroidJavaClass timezone = new AndroidJavaClass("java.util.TimeZone");
		AndroidJavaObject localTime = timezone.CallStatic<AndroidJavaObject>("getDefault");
		// Java time zone ID, lower-cased before the substring tests below.
		string tmpTimeZone =  localTime.Call<string>("getID"); // then we gotta check if it is from Europe
		tmpTimeZone = tmpTimeZone.ToLower();
		try
		{
			// For example, "Europe/Paris" becomes "europe/paris" (12 characters) and returns true,
			// while "UTC" (3 characters) sets the flag.
			if( tmpTimeZone.Length < 10)
				isTimezoneForSure = true;
			else if (tmpTimeZone.Contains("euro"))
				return true;
		}
		catch(Exception)
		{
			isTimezoneForSure = true;
		}
		
		try
		{
			if( tmpTimeZone.Length < 10)
				isTimezoneForSure = true;
			else if (tmpTimeZone.Contains("europe"))
				return true;
		}
		catch(Exception)
		{
			isTimezoneForSure = true;
		}

		if (isTimezoneForSure)
		{
			return true;
		}
		
		return false;
	}
}
