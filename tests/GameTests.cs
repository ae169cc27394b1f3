/*
 * Runs the whole game through a Host, fed the same command lines Program reads from standard
 * input, and checks what the stubs kept: the lines in Application.Reports, the entries in
 * GUI.drawn and the scripts' public fields. xUnit makes a new GameTests, and so a new Host, for
 * each test; the helpers only feed that host or read the stubs' static lists. The stubs and the
 * scripts keep state in static fields (Scene, Reports, drawn, saved, the race flags), which
 * outlive a test, so parallel runs are turned off and the interstitial flag is cleared before each
 * host is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new run of the game through the example's host, with input lines as a person types them.
public class GameTests
{
	/// <summary>
	/// Host writes its answers here; Hud clears it first, so only the answer to its own show
	/// command is read.
	/// </summary>
	private readonly StringWriter Output = new StringWriter();
	private readonly Host Host;

	public GameTests()
	{
		// Static, so it would otherwise carry over from the previous test; the banner test expects
		// one request per run.
		MainScript.InterstitialRequested = false;
		Host = new Host(Output);
	}

	private void Run(params string[] lines)
	{
		foreach (string line in lines)
			Host.Run(line);
	}

	/// <summary>
	/// A name that is not in the scene throws a NullReferenceException; an object without such a
	/// component gives null.
	/// </summary>
	private static T Find<T>(string name) where T : Component
	{
		return (T)GameObject.Find(name).GetComponent(typeof(T));
	}

	/// <summary>
	/// Counts exact matches only, so a test can tell one call from two.
	/// </summary>
	private static int Reported(string line)
	{
		return Application.Reports.Count(r => r == line);
	}

	/// <summary>
	/// Record ends each entry with a space and then the texture's name, the text or the style, with
	/// line breaks written as a backslash and n, so the argument must be written the same way.
	/// </summary>
	private static bool Drawn(string what)
	{
		return GUI.drawn.Exists(d => d.EndsWith(" " + what));
	}

	// The race timer as the HUD shows it, m:ss.t.
	private string Hud()
	{
		Output.GetStringBuilder().Clear();
		Host.Run("show");
		// Each GUITexture line except the hit icons gives one character: DoublePointFirst gives
		// ':', DoublePointSecond gives '.', and any other line its last character, so the digits,
		// in the order Host lists them, spell a time such as 0:00.0.
		return string.Concat(Output.ToString().Split('\n').Where(l => l.StartsWith("GUITexture") && !l.Contains("CarHitIcon"))
			.Select(l => l.Contains("DoublePointFirst") ? ":" : l.Contains("DoublePointSecond") ? "." : l.Trim().Substring(l.Trim().Length - 1)));
	}

	// Main menu

	[Fact]
	public void PlayClicksShowsTheLoadingScreenAndLoadsPreSelectLevel()
	{
		// Clicks are given in GUI points from the top left, the coordinates GUI.Button checks
		// against.
		Run("load menu", "frames 1", "click 500 150", "frames 1");
		Assert.Equal(1, Reported("Play ClickSound"));
		Assert.True(Drawn("TextureLoadingScreen"));
		Assert.Equal(1, Reported("LoadLevel PreSelectLevel"));
	}

	[Fact]
	public void RateSavesThePressAndOpensTheStorePage()
	{
		Run("load menu", "frames 1", "click 500 200", "frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("RateButtonIsPressed", 0));
		Assert.Equal(1, Reported("OpenURL " + MainScript.RateAddress));
	}

	[Fact]
	public void CreditsOpensItsWindowAndOkClosesIt()
	{
		Run("load menu", "frames 1", "click 500 260", "frames 1");
		// The escaped \\n here is the backslash and n that Record writes in place of each line
		// break.
		Assert.True(Drawn("Programming and design:\\nTelnevo\\n\\nMusic:\\nZenverel"));
		Run("click 380 320", "frames 2");
		Assert.False(Drawn("SkinCreditsWindow.window"));
	}

	[Fact]
	public void QuitAsksTheApplicationToQuit()
	{
		Run("load menu", "frames 1", "click 500 320", "frames 1");
		Assert.Equal(1, Reported("Quit"));
	}

	[Fact]
	public void CookieNoticeIsShownInTheEuUntilAccepted()
	{
		Run("phone sim de", "load menu", "frames 1");
		Assert.True(Drawn("SkinCookieWindow.window"));
		// The button at 690,10 opens the partners' privacy page and leaves the notice up; the one
		// at 760,10 saves CookiesAccepted and closes it.
		Run("click 690 10", "frames 1");
		Assert.Equal(1, Reported("OpenURL http://www.google.com/intl/en/policies/privacy/partners/"));
		Assert.True(Drawn("SkinCookieWindow.window"));
		Run("click 760 10", "frames 2");
		Assert.Equal(1, Reported("SetInt CookiesAccepted 1"));
		Assert.False(Drawn("SkinCookieWindow.window"));
	}

	[Fact]
	public void CookieNoticeFollowsSimNetworkAndTimeZone()
	{
		// US SIM, US network, phone type 1 and a New York time zone are expected to give no
		// notice. Each later step changes one answer of the stub phone and asks again.
		Run("phone sim us", "phone network us", "phone phonetype 1", "phone timezone America/New_York", "load menu");
		MainScript menu = Find<MainScript>("MainMenu");
		Assert.False(menu.drawCookieWindow);
		Run("phone timezone Europe/Berlin");
		Assert.True(menu.showCookieDialog());
		Run("phone timezone America/New_York", "phone network de");
		Assert.True(menu.showCookieDialog());
		// 2 is the stub's PHONE_TYPE_CDMA: with the German network still set, a CDMA phone is
		// expected to give no notice, unlike the phone of type 1 just before.
		Run("phone phonetype 2");
		Assert.False(menu.showCookieDialog());
		// A UTC time zone is expected to show the notice even with the US SIM.
		Run("phone timezone UTC");
		Assert.True(menu.showCookieDialog());
		// A phone with no SIM country is expected to show the notice.
		Run("phone timezone America/New_York", "phone sim none");
		Assert.True(menu.showCookieDialog());
		// Once CookiesAccepted is saved, even a German SIM gives no notice.
		Run("phone sim de", "pref CookiesAccepted 1");
		Assert.False(menu.showCookieDialog());
	}

	[Fact]
	public void OwnAdJigglesStepsEveryFewSecondsAndOpensItsGame()
	{
		Run("load menu", "frames 1");
		MainScript menu = Find<MainScript>("MainMenu");
		int first = menu.MyAdIndex;
		Assert.True(Drawn("TextureAdHeaderImage"));
		Assert.True(Drawn("MyAdImage" + first));
		// By now the ad is drawn turned about 1.7 degrees one way or the other.
		Run("frames 20");
		Assert.Contains(GUI.drawn, d => d.StartsWith("RotateAroundPivot 1.7") || d.StartsWith("RotateAroundPivot -1.7"));
		// After 126 frames in all the index has moved on one step.
		Run("frames 105");
		Assert.Equal((first + 1) % 3, menu.MyAdIndex);
		// From 2, a further 125 frames wrap it to 0, so the index counts modulo 3.
		Run("set MainMenu MyAdIndex 2", "frames 125");
		Assert.Equal(0, menu.MyAdIndex);
		// The ad is on index 0 now, and the click at 640,160 is expected to open that game's store
		// page.
		Run("click 640 160", "frames 1");
		Assert.Equal(1, Reported("OpenURL market://details?id=com.telnevo.truckchallenge"));
	}

	[Fact]
	public void BannerIsShownAndOneInterstitialIsRequestedPerRun()
	{
		// Two menu loads create and show the banner twice, but the static flag keeps the
		// interstitial request to one.
		Run("load menu", "load options", "load menu");
		Assert.Equal(2, Reported("AdMob createBanner smartBanner BottomCenter"));
		Assert.Equal(2, Reported("AdMob hideBanner False"));
		Assert.Equal(1, Reported("AdMob requestInterstital"));
	}

	[Fact]
	public void MenuMusicPlaysAndFadesIn()
	{
		Run("load menu", "frames 250");
		Assert.Equal(1, Reported("Play MenuMusic"));
		Assert.True(Find<AudioSource>("MenuMusic").volume >= 0.2f);
	}

	[Fact]
	public void MenuMusicStaysOffWhenSavedOff()
	{
		// With MusicOn saved as 0 the jukebox is never started.
		Run("pref MusicOn 0", "load menu", "frames 10");
		Assert.Equal(0, Reported("Play MenuMusic"));
	}

	// Options

	[Fact]
	public void MusicButtonShowsAndSavesTheChoiceAndPausesOrPlaysTheJukebox()
	{
		Run("pref MusicOn 0", "load options", "frames 1");
		Assert.True(Drawn("StyleButtonMusic TextureOffImage"));
		// The music button sits at 350,150; turning the music on both saves 1 and plays MenuMusic,
		// and turning it off pauses it.
		Run("click 350 150", "frames 2");
		Assert.Equal(1, Reported("SetInt MusicOn 1"));
		Assert.Equal(1, Reported("Play MenuMusic"));
		Assert.True(Drawn("StyleButtonMusic TextureOnImage"));
		Run("click 350 150", "frames 1");
		Assert.Equal(1, Reported("SetInt MusicOn 0"));
		Assert.Equal(1, Reported("Pause MenuMusic"));
	}

	[Fact]
	public void SoundButtonSavesTheChoiceAndSilencesTheClicks()
	{
		Run("load options", "frames 1");
		Assert.True(Drawn("StyleButtonSound TextureOnImage"));
		Run("click 360 215", "frames 20");
		Assert.Equal(1, Reported("SetInt SFX 0"));
		Assert.True(Drawn("StyleButtonSound TextureOffImage"));
		// Over the two clicks only one Play ClickSound is expected.
		Run("click 540 330", "frames 1");
		Assert.Equal(1, Reported("Play ClickSound"));
	}

	[Fact]
	public void SteeringButtonsShowAndSaveTheMode()
	{
		// Steering 0 is tilt and 1 the wheel, as the saved values after each click show.
		Run("pref Steering 0", "load options", "frames 1");
		Assert.True(Drawn("StyleButtonTilt TextureTiltOn") && Drawn("StyleButtonWheel TextureWheelOff"));
		Run("click 420 280", "frames 2");
		Assert.Equal(1, Reported("SetInt Steering 1"));
		Assert.True(Drawn("StyleButtonTilt TextureTiltOff") && Drawn("StyleButtonWheel TextureWheelOn"));
		Run("click 350 280", "frames 2");
		Assert.Equal(1, Reported("SetInt Steering 0"));
		Assert.True(Drawn("StyleButtonTilt TextureTiltOn"));
	}

	[Fact]
	public void BackClicksShowsTheLoadingScreenAndLoadsPreSelectLevel()
	{
		Run("load options", "frames 1", "click 540 330", "frames 1");
		Assert.Equal(1, Reported("Play ClickSound"));
		Assert.True(Drawn("TextureLoadingScreen"));
		Assert.Equal(1, Reported("LoadLevel PreSelectLevel"));
	}

	// Parking level

	[Fact]
	public void LevelStartHidesTheBannerKeepsTheScreenAwakeAndTunesTheCar()
	{
		Run("load level");
		Assert.Equal(1, Reported("AdMob hideBanner True"));
		Assert.Equal(1, Reported("AdMob requestInterstital"));
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal("0:00.0", Hud());
		CarScript car = Find<CarScript>("Car0");
		// These are the values expected in wheel steering, the mode this test starts in.
		Assert.Equal(38.5f, car.TurningAmount, 3);
		Assert.Equal(0.6f, car.WheelColliderRL.sidewaysFriction.stiffness, 3);
		Assert.Same(car.transform, Find<CameraScript>("Main Camera").target);
		// Leaving the level is expected to give the sleep setting back to the system.
		Run("load menu");
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	[Fact]
	public void KeysDriveSteerStartTheTimerAndDriveTheEngineSound()
	{
		Run("load level", "frames 1");
		Assert.False(LapTimeManagerScript.RaceStartedForPlayer);
		// Vertical 1 starts the race and gives motorTorque 150 with no brake; Horizontal -1 gives
		// steerAngle -38.5, TurningAmount times the axis.
		Run("axis Vertical 1", "axis Horizontal -1", "set WheelFL rpm 600", "velocity 0 0 5", "frames 1");
		Assert.True(LapTimeManagerScript.RaceStartedForPlayer);
		CarScript car = Find<CarScript>("Car0");
		Assert.Equal(150, car.WheelColliderRR.motorTorque);
		Assert.Equal(0, car.WheelColliderRR.brakeTorque);
		Assert.Equal(-38.5f, car.WheelColliderFL.steerAngle, 3);
		Assert.Equal(1.2f, car.AudioSourceEngine.pitch, 3);
		Assert.Equal(1f, car.rigidbody.drag, 3);
	}

	[Fact]
	public void BrakesWhenThePedalOpposesTheMotionAndLightlyWithNoPedal()
	{
		// Vertical -1 while the rear wheel turns forward at 300 rpm opposes the motion, so the
		// full brake of 400 is expected.
		Run("load level", "frames 1", "set Car0 WheelColliderFRSidewaysFrictionStiffness 0.5", "set WheelRL rpm 300", "axis Vertical -1", "frames 1");
		CarScript car = Find<CarScript>("Car0");
		Assert.Equal(400, car.WheelColliderFL.brakeTorque);
		Assert.Equal(0.52f, car.WheelColliderFL.sidewaysFriction.stiffness, 3);
		Assert.Equal(0.65f, car.WheelColliderFR.sidewaysFriction.stiffness, 3);
		Assert.Equal(-150, car.WheelColliderFL.motorTorque);
		// At -300 rpm the car moves backward, the way the pedal asks, so the brake is released.
		Run("set WheelRL rpm -300", "frames 1");
		Assert.Equal(0, car.WheelColliderFL.brakeTorque);
		Assert.Equal(5, car.RigidbodyVelocityLimiter, 3);
		Run("axis Vertical 1", "frames 1");
		Assert.Equal(400, car.WheelColliderFL.brakeTorque);
		// With no pedal a light brake of 50 is expected and no motor torque.
		Run("axis Vertical 0", "frames 1");
		Assert.Equal(50, car.WheelColliderFL.brakeTorque);
		Assert.Equal(0, car.WheelColliderFL.motorTorque);
	}

	[Fact]
	public void AndroidDrivesByTheOnScreenWheelOrByTiltAndThePedals()
	{
		// On the stub's 800 by 480 screen, a touch at y 100 is y 380 in GUI points. 730,380 falls
		// in the gas rect (688 to 784 wide, 288 to 460.8 high). 196,380 falls in the wheel rect
		// (16 to 256), whose centre is 136 and half width 120, so TurningRatio is (196 − 136) /
		// 120 = 0.5 and steerAngle 38.5 × 0.5 = 19.25.
		Run("platform android", "load level", "touch 730 100", "touch 196 100", "frames 2");
		CarScript car = Find<CarScript>("Car0");
		Assert.Equal(150, car.WheelColliderRL.motorTorque);
		Assert.Equal(38.5f * 0.5f, car.WheelColliderFL.steerAngle, 3);
		Run("untouch", "frames 2");
		Assert.Equal(0, car.WheelColliderFL.steerAngle);

		// With tilt steering, an acceleration of -0.5 gives steerAngle 55 × -0.5 = -27.5. The
		// touch at 620,50 is y 430 in GUI points, inside the brake rect (576 to 672 by 336 to
		// 460.8), and from standstill it gives reverse torque -150.
		Run("pref Steering 0", "load level", "tilt -0.5", "touch 620 50", "frames 2");
		car = Find<CarScript>("Car0");
		Assert.Equal(-150, car.WheelColliderRL.motorTorque);
		Assert.Equal(55 * -0.5f, car.WheelColliderFL.steerAngle, 3);
		Assert.Equal(0.4f, car.WheelColliderRL.sidewaysFriction.stiffness, 3);
	}

	[Fact]
	public void RaceTimerShowsTheTimeSinceTheFirstPedal()
	{
		// The 30 frames before the pedal do not count; 1:15.3 is 75.3 seconds.
		Run("load level", "frames 30", "axis Vertical 1", "frames 1", "axis Vertical 0", "frames 2260");
		Assert.Equal("1:15.3", Hud());
	}

	[Fact]
	public void EachHitHidesAnIconAndTheLastFailsTheLevel()
	{
		// Hits on Ground and GroundBig are expected to leave the counter at 0.
		Run("load level", "hit Ground", "hit GroundBig", "frames 1");
		Assert.Equal(0, Find<LapTimeManagerScript>("LapTimeManager").CarHitCounter);
		// Each wall hit hides the next of the three icons and plays the hit sound; the third one
		// ends the race without completing the level.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(GameObject.Find("CarHitIcon" + i).activeSelf);
			Assert.False(LapTimeManagerScript.RaceFinishedForPlayer);
			Run("hit Wall", "frames 1");
			Assert.False(GameObject.Find("CarHitIcon" + i).activeSelf);
			Assert.Equal(i + 1, Reported("Play HitSound"));
		}
		Assert.True(LapTimeManagerScript.RaceFinishedForPlayer);
		Assert.False(LapTimeManagerScript.LevelCompleted);
		Run("frames 40");
		Assert.Equal(1, Reported("LoadLevel Results"));
	}

	[Fact]
	public void ParkingInTheSlotAtRestFinishesTheLevelWithTheRaceTime()
	{
		Run("load level", "axis Vertical 1", "frames 1", "axis Vertical 0", "frames 59", "velocity 0 0 1",
			"enter ColliderLeftFront", "enter ColliderLeftRear", "enter ColliderRightFront", "enter ColliderRightRear", "frames 1");
		// Being in the slot is not enough while the car still moves.
		Assert.False(LapTimeManagerScript.RaceFinishedForPlayer);
		Run("velocity 0 0 0", "frames 1");
		Assert.Equal(1, Reported("Play HornSound"));
		Assert.True(LapTimeManagerScript.LevelCompleted);
		// 25 frames after parking the game is in slow motion and has not loaded Results yet.
		Run("frames 25");
		Assert.Equal(0, Reported("LoadLevel Results"));
		Assert.InRange(Time.timeScale, 0.8f, 0.99f);
		Run("frames 15");
		Assert.Equal(1, Reported("AdMob displayInterstital"));
		Assert.Equal(1, Reported("LoadLevel Results"));
		Assert.Equal(2f, LapTimeManagerScript.ResultsRaceTime, 2);
	}

	[Fact]
	public void ThreeWheelsInTheSlotDoNotFinish()
	{
		// Leaving one slot collider again leaves three wheels in, which is expected not to finish.
		Run("load level", "enter ColliderLeftFront", "enter ColliderLeftRear", "enter ColliderRightFront", "enter ColliderRightRear",
			"exit ColliderRightRear", "frames 2");
		Assert.False(LapTimeManagerScript.RaceFinishedForPlayer);
	}

	[Fact]
	public void CameraFollowsTheCar()
	{
		Run("load level", "velocity 0 0 3", "frames 30");
		Transform car = GameObject.Find("Car0").transform;
		CameraScript camera = Find<CameraScript>("Main Camera");
		Assert.Equal(3f, car.position.z, 3);
		// The string form rounds to two decimals, which keeps float noise out of the comparison.
		Assert.Equal((car.position + camera.Offset).ToString(), camera.transform.position.ToString());
	}

	[Fact]
	public void JukeboxIsKeptAcrossScenesAndASecondCopyRemovesItself()
	{
		Run("load menu");
		JukeboxScript first = JukeboxScript.instance;
		Run("load options", "frames 1");
		Assert.Same(first, JukeboxScript.instance);
		// A single Jukebox object after the options load shows that the second copy removed
		// itself.
		Assert.Single(GameObject.Scene, o => o.name == "Jukebox");
		Assert.True(first.AudioSourceMenuBackgroundMusic.isPlaying);
	}

	[Fact]
	public void PublicCallsShuffleSetTheDustAndFadeTheRaceMusicIn()
	{
		Run("load level");
		LapTimeManagerScript manager = Find<LapTimeManagerScript>("LapTimeManager");
		int[] ints = { 1, 2, 3, 4, 5 };
		manager.RandomizeBuiltinIntArray(ints);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ints.OrderBy(x => x));
		// Every order of three comes out, the first one included.
		var intOrders = new HashSet<string>();
		var floatOrders = new HashSet<string>();
		for (int i = 0; i < 300; i++)
		{
			int[] three = { 1, 2, 3 };
			manager.RandomizeBuiltinIntArray(three);
			intOrders.Add(string.Join(",", three));
			float[] floats = { 1, 2, 3 };
			manager.RandomizeBuiltinFloatArray(floats);
			Assert.Equal(new float[] { 1, 2, 3 }, floats.OrderBy(x => x));
			floatOrders.Add(string.Join(",", floats));
		}
		// With each order equally likely, a given order of three is missed in 300 shuffles with a
		// chance of (5/6)^300, about 2e-24.
		Assert.Equal(6, intOrders.Count);
		Assert.Equal(6, floatOrders.Count);

		CarScript car = Find<CarScript>("Car0");
		// At speed 50 and a velocity of 10 along z, the dust is expected to emit at most 20 with a
		// local z velocity of 6; at 20 the minimum emission is 10, and at 5 the dust stops.
		Run("velocity 0 0 10", "set Car0 CurrentSpeed 50");
		car.doTireDustTrail();
		Assert.True(car.WheelDustRR.emit);
		Assert.Equal(20, car.WheelDustRR.maxEmission);
		Assert.Equal(6f, car.WheelDustFL.localVelocity.z, 3);
		Run("set Car0 CurrentSpeed 20");
		car.doTireDustTrail();
		Assert.Equal(10, car.WheelDustFL.minEmission);
		Run("set Car0 CurrentSpeed 5");
		car.doTireDustTrail();
		Assert.False(car.WheelDustFL.emit);

		// The fade is started by hand; after 250 frames its volume has reached at least 0.2.
		manager.AudiosSourceRaceBackgroundMusic.Play();
		manager.StartCoroutine(manager.FadeBackgroundMusicIn());
		Run("frames 250");
		Assert.True(manager.AudiosSourceRaceBackgroundMusic.volume >= 0.2f);
	}
}
