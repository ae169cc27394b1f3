/*
 * Runs the race scene's timer and finish sequence. On load it resets the static race flags, looks
 * up the camera, touch input, car and GUI textures by name, tunes the car's handling from the
 * saved steering choice, and lays out a minutes:seconds:tenths timer. The public static flags and
 * StartTimer control the rest: Update refreshes the timer digits each frame between StartTimer and
 * the finish. Finishing eases time toward 0.8, copies the last time into ResultsRaceTime and loads
 * the Results scene once, after a short wait. Each timer slot is a row of prebuilt digit textures,
 * and only the one lit digit is swapped when its value changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LapTimeManagerScript : MonoBehaviour
{
    /// <summary>
    /// Found by name in Awake, so any value set in the inspector is replaced.
    /// </summary>
    public CameraScript ScriptForCamera;
    public TouchInputScript TouchInput;
    /// <summary>
    /// Assigned twice in Awake, both times from the object named Car0.
    /// </summary>
    public CarScript ScriptForCar;

    /// <summary>
    /// Collected into ListOfCarHitIcons by InitializeOtherGUITextures, where their count sets
    /// CarHitCounterMax.
    /// </summary>
    public GUITexture GUITextureCarHitIcon0;
    public GUITexture GUITextureCarHitIcon1;
    public GUITexture GUITextureCarHitIcon2;

    /// <summary>
    /// Parent of all timer digits; found in InitializeOtherGUITextures and switched on in Awake.
    /// </summary>
    public GameObject GUITextureHolderRaceTimeDigitsGameObject;

    /// <summary>
    /// Holders for each timer position; SetRaceTimeDigitGUITexturesPosition moves these, and the
    /// digit objects are found by paths beneath them.
    /// </summary>
    public GUITexture GUITextureRHolderMinutes;
    public GUITexture GUITextureRHolderDoublePointFirst;
    public GUITexture GUITextureRHolderDoublePointSecond;
    public GUITexture GUITextureRHolderOnesOfSeconds;
    public GUITexture GUITextureRHolderTensOfSeconds;
    public GUITexture GUITextureRHolderOneTenthOfSeconds;

    //ListOfR = List of the race timer GUI textures. Time: 0.00 -> infinity.
    public List<GUITexture> ListOfRMinutes = new List<GUITexture>();
    /// <summary>
    /// Entry n carries the texture for digit n, so UpdateRaceTimeDigits can index these lists
    /// directly by the digit value.
    /// </summary>
    public List<GUITexture> ListOfROnesOfSeconds = new List<GUITexture>();
    /// <summary>
    /// Holds only six entries, 0 to 5, because the tens digit of a seconds value below 60 never
    /// exceeds 5.
    /// </summary>
    public List<GUITexture> ListOfRTensOfSeconds = new List<GUITexture>();
    public List<GUITexture> ListOfROneTenthOfSeconds = new List<GUITexture>();

    //Variables for separating the race time to right format
    private int RMinutes = 0;
    /// <summary>
    /// Whole seconds within the current minute, 0 to 59, split into tens and ones in
    /// UpdateRaceTimeDigits.
    /// </summary>
    private int RSeconds = 0;

    //tens of seconds place
    private int RTensOfSeconds = 0;

    //ones of seconds place
    private int ROnesOfSeconds = 0;

    //one tenth of second place
    private int ROneTenthOfSeconds = 0;

    //Previous value for the timers, to not update when it does not need to.
    private int RPreviousMinutes = 0;
    private int RPreviousSeconds = 0;
    /// <summary>
    /// These must match the digit currently lit, because a slot is only swapped when the new value
    /// differs; all start at 0 to match the zero digits Awake switches on.
    /// </summary>
    private int RPreviousTensOfSeconds = 0;
    private int RPreviousOnesOfSeconds = 0;
    private int RPreviousOneTenthOfSeconds = 0;

    //Previous activated race timer digits.
    private GameObject RPreviousActiveMinutesGameObject;
    /// <summary>
    /// Each holds the one digit object lit in its slot, so a swap can switch it off without
    /// scanning the list.
    /// </summary>
    private GameObject RPreviousActiveTensOfSecondsGameObject;
    private GameObject RPreviousActiveOnesOfSecondsGameObject;
    private GameObject RPreviousActiveOneTenthOfSecondsGameObject;

    private List<GUITexture> ListOfStartingLightNumbers = new List<GUITexture>();

    //Used for transporting time to Results! scene
    [NonSerialized] public static float ResultsRaceTime = 0;

    //Should starting lights be used and visible. This is needed in singleplayer mode. 
    [NonSerialized] public static bool UseStartingLights;

    //Should the race end
    [NonSerialized] public static bool RaceFinishedForPlayer;
    /// <summary>
    /// Set by StartTimer; until then Update leaves the timer showing 0:00.0.
    /// </summary>
    [NonSerialized] public static bool RaceStartedForPlayer;

    //Show the boudary objects' warning signs
    [NonSerialized] public static bool ShowWarningSigns;

    //LoadResultsSceneCalled is called only once
    [NonSerialized] public static bool LoadResultsSceneCalled;
    /// <summary>
    /// Gate for starting the background music in Update; Awake resets it to false, so music only
    /// starts once something sets it true.
    /// </summary>
    [NonSerialized] public static bool PlayBackgroundMusic;

    /// <summary>
    /// Filled with Numbers/0 to Numbers/9 in order, so index n is the texture for digit n.
    /// </summary>
    private List<Texture2D> ListOfNumberTextures = new List<Texture2D>();

    private Texture2D CornerHardLeft;
    private Texture2D CornerHardRight;

    //Shows for how long the warning sign has been diplayed
    public float WarningSignShowingStartTime;

    //Shows the warning sign for this amount of seconds to player
    public int DurationForCornerWarningSign;

    public AudioSource AudiosSourceRaceBackgroundMusic;
    public AudioSource AudioSourceHitSound;

    public bool
        StartingLightsAreOn; //Are the starting red lights are activated and blocking the car. This is needed in singleplayer mode.

    private float
        StartTimeForTimer; //The timer's value is this value minus the current time. The timer does not start from zero.

    public
        float StartingLightsAreOnDuration; //the duration for the starting red lights to block the car in singleplayer mode. 

    /// <summary>
    /// Delay before LoadResultsScene switches scenes; WaitForSeconds counts scaled time, so the
    /// lowered time scale after the finish stretches it a little in real time.
    /// </summary>
    private int WaitThisAmountOfSecondsToLoadResultsAfterRaceFinished;

    //Shows track by its global number
    public int ChosenTrackNumber;

    public GameObject ChosenCarObject;

    //Hold car's number for transportation
    public int ChosenCarNumber;

    /// <summary>
    /// Elapsed race seconds, rewritten every frame by UpdateRaceTimeDigits while the race runs; it
    /// stops changing after the finish and is then copied into ResultsRaceTime.
    /// </summary>
    public float RaceTimeForCar;

    /// <summary>
    /// Read from the Steering preference in Awake, with wheel as the default.
    /// </summary>
    private int SteeringMode; // SteeringModeType.Tilt or SteeringModeType.Wheel

    [NonSerialized] public static bool CargoDropped;
    [NonSerialized] public static bool LevelCompleted;

    /// <summary>
    /// Filled in InitializeOtherGUITextures; its count becomes CarHitCounterMax.
    /// </summary>
    public List<GUITexture> ListOfCarHitIcons = new List<GUITexture>();
    public int CarHitCounter = 0;
    public int CarHitCounterMax = 0;
    public GUIText ApuTeksti;

    /// <summary>
    /// Keeps the device screen from dimming while this component is enabled; OnDisable puts back
    /// the system setting.
    /// </summary>
    public void OnEnable()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void OnDisable()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    // Use this for initialization
    public void Awake()
    {
        // Hides the banner and requests the interstitial that LoadResultsScene later displays.
        AdMobAndroid.hideBanner(true);
        AdMobAndroid.requestInterstital(MainScript.IdInterstitial);

        // Caps the frame rate at 30; the music fade steps once per frame, so its length in seconds
        // depends on this.
        Application.targetFrameRate = 30;
        // Order matters: the digit and hit-icon lists must be filled before ScaleGUITextures walks
        // them, and scaling must come before SetRaceTimeDigitGUITexturesPosition, which reads the
        // scaled digit width.
        InitializeRaceTimeDigits();
        InitializeOtherGUITextures();

        ScriptForCamera = (CameraScript)GameObject.Find("Main Camera").GetComponent(typeof(CameraScript));
        TouchInput = (TouchInputScript)GameObject.Find("TouchInput").GetComponent(typeof(TouchInputScript));

        ScaleGUITextures();

        // Static fields outlive a scene load, so these flags are reset here to begin each race
        // fresh.
        PlayBackgroundMusic = false;

        // Update only runs the timer and music while UseStartingLights is false, and this sets it
        // false.
        UseStartingLights = false;
        StartingLightsAreOn = UseStartingLights;

        RaceStartedForPlayer = false;

        ShowWarningSigns = false;

        ResultsRaceTime = 0;

        LoadResultsSceneCalled = false;

        CargoDropped = false;

        // Restores normal speed, since the finish branch of Update lowers Time.timeScale toward
        // 0.8.
        Time.timeScale = 1;

        WaitThisAmountOfSecondsToLoadResultsAfterRaceFinished = 1;

        DurationForCornerWarningSign = 3;

        StartingLightsAreOnDuration = 4.5f;
        RaceFinishedForPlayer = false;

        SteeringMode = PlayerPrefs.GetInt("Steering", SteeringModeType.Wheel);

        //Get which track was chosen for racing
        ChosenTrackNumber = PlayerPrefs.GetInt("ChosenTrack", 0);

        //Get which car was chosen for racing and transport it 
        ChosenCarNumber = PlayerPrefs.GetInt("ChosenCar", 0);

        // The car is always the object named Car0, whatever ChosenCarNumber holds; its handling
        // values are then set in code, replacing the inspector values.
        ChosenCarObject = GameObject.Find("Car0");
        ScriptForCar = (CarScript)GameObject.Find("Car0").GetComponent(typeof(CarScript));
        ScriptForCar.TurningAmount = 55;
        ScriptForCar.WheelColliderFLSidewaysFrictionStiffness = 0.4f;
        ScriptForCar.WheelColliderFRSidewaysFrictionStiffness = 0.4f;
        ScriptForCar.WheelColliderRLSidewaysFrictionStiffness = 0.4f;
        ScriptForCar.WheelColliderRRSidewaysFrictionStiffness = 0.4f;
        ScriptForCar.RigidbodyVelocityLimiterDefault = 25;
        ScriptForCar.MaxBrakeTorque = 400;
        ScriptForCar.ReversingSpeedLimiter = 0.2f;
        ScriptForCar.BrakeForceWhenNoUpOrDown = 50;

        // Wheel steering turns less and grips more at the rear: TurningAmount 55 becomes 38.5, and
        // rear sideways stiffness 0.4 becomes 0.6; tilt keeps 55 and 0.4.
        if (SteeringMode == SteeringModeType.Wheel)
        {
            ScriptForCar.TurningAmount = ScriptForCar.TurningAmount * 0.7f;
            ScriptForCar.WheelColliderRLSidewaysFrictionStiffness *= 1.5f;
            ScriptForCar.WheelColliderRRSidewaysFrictionStiffness *= 1.5f;
        }

        ChosenCarObject.SetActive(true);

        ScriptForCamera.target = ChosenCarObject.transform;
        ScriptForCar = (CarScript)ChosenCarObject.GetComponent("CarScript");

        // The timer is shown and laid out, then the 0 digit in each slot is lit, matching the
        // RPrevious values of 0 so the first change swaps the right objects.
        GUITextureHolderRaceTimeDigitsGameObject.gameObject.SetActive(true);

        SetRaceTimeDigitGUITexturesPosition();
        ListOfRMinutes[0].gameObject.SetActive(true);
        ListOfRTensOfSeconds[0].gameObject.SetActive(true);
        ListOfROnesOfSeconds[0].gameObject.SetActive(true);
        ListOfROneTenthOfSeconds[0].gameObject.SetActive(true);

        // Records which object is lit in each slot; UpdateRaceTimeDigits switches these off on the
        // first change.
        RPreviousActiveMinutesGameObject = ListOfRMinutes[0].gameObject;
        RPreviousActiveTensOfSecondsGameObject = ListOfRTensOfSeconds[0].gameObject;
        RPreviousActiveOnesOfSecondsGameObject = ListOfROnesOfSeconds[0].gameObject;
        RPreviousActiveOneTenthOfSecondsGameObject = ListOfROneTenthOfSeconds[0].gameObject;

        // Reverse torque mirrors forward torque: 150 forward gives -150 in reverse.
        ScriptForCar.MotorTorqueDefault = 150;
        ScriptForCar.MotorTorque = ScriptForCar.MotorTorqueDefault;
        ScriptForCar.MotorTorqueReverse = -ScriptForCar.MotorTorqueDefault;


    }

    public void Update()
    {
        // Timer and music only run before the finish and only while starting lights are off.
        if (!RaceFinishedForPlayer && !UseStartingLights)
        {
            // Starts the music once: after Play, isPlaying stays true, so later frames skip this;
            // the MusicOn preference counts as on when unset.
            if ((PlayBackgroundMusic) && (PlayerPrefs.GetInt("MusicOn", 1) != 0) &&
                (AudiosSourceRaceBackgroundMusic != null) && (!AudiosSourceRaceBackgroundMusic.isPlaying))
            {
                AudiosSourceRaceBackgroundMusic.Play();
                // StartCoroutine runs the fade up to its first yield at once, so the volume drops
                // to 0 in the same frame that Play is called.
                StartCoroutine(FadeBackgroundMusicIn());
            }
            
            if (RaceStartedForPlayer) UpdateRaceTimeDigits();
            
        }
        
        // Runs every frame once the finish flag is set.
        if (RaceFinishedForPlayer)
        {
            // Eases the time scale a fraction of the way toward 0.8 each frame: from 1 with a
            // frame of about 0.033 s, the first step gives 1 + (0.8 - 1) × 0.033 ≈ 0.993, nearing
            // 0.8 without reaching it.
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0.8f, Time.deltaTime);

            // The flag makes sure the load coroutine starts only once per race; Awake clears it
            // for the next race.
            if (!LoadResultsSceneCalled)
            {
                LoadResultsSceneCalled = true;
                StartCoroutine(LoadResultsScene());
                // RaceTimeForCar stopped updating when the race finished, so this stores the last
                // time shown for the Results scene.
                ResultsRaceTime = RaceTimeForCar;
            }
        }
        
    }
    
    /// <summary>
    /// Splits elapsed time into digits and swaps the lit object only in slots whose digit changed.
    /// Example: 75.37 s gives minutes 1, seconds 15, tens 1, ones 5 and tenths (int)753.7 % 10 = 3,
    /// shown as 1:15.3.
    /// </summary>
    public void UpdateRaceTimeDigits()
    {
        // Time.timeSinceLevelLoad counts from when this scene loaded, so the value stored by
        // StartTimer is subtracted to count from the race start instead.
        RaceTimeForCar = Time.timeSinceLevelLoad - StartTimeForTimer;

        RMinutes = (int)(RaceTimeForCar / 60);
        RSeconds = (int)(RaceTimeForCar % 60);

        RTensOfSeconds = RSeconds / 10;
        ROnesOfSeconds = RSeconds % 10;

        // Tenths come from the whole time: multiply by 10, truncate, then keep the last digit.
        ROneTenthOfSeconds = (int)(RaceTimeForCar * 10);
        ROneTenthOfSeconds = ROneTenthOfSeconds % 10;

        // Each slot switches off the old digit, switches on the new one and records both; the
        // change check skips SetActive calls on frames where the digit stays the same.
        if (RMinutes != RPreviousMinutes)
        {
            RPreviousActiveMinutesGameObject.SetActive(false);

            ListOfRMinutes[RMinutes].gameObject.SetActive(true);

            RPreviousActiveMinutesGameObject = ListOfRMinutes[RMinutes].gameObject;
            RPreviousMinutes = RMinutes;
        }

        if (RTensOfSeconds != RPreviousTensOfSeconds)
        {
            RPreviousActiveTensOfSecondsGameObject.SetActive(false);

            ListOfRTensOfSeconds[RTensOfSeconds].gameObject.SetActive(true);

            RPreviousActiveTensOfSecondsGameObject = ListOfRTensOfSeconds[RTensOfSeconds].gameObject;
            RPreviousTensOfSeconds = RTensOfSeconds;
        }

        if (ROnesOfSeconds != RPreviousOnesOfSeconds)
        {
            RPreviousActiveOnesOfSecondsGameObject.SetActive(false);

            ListOfROnesOfSeconds[ROnesOfSeconds].gameObject.SetActive(true);

            RPreviousActiveOnesOfSecondsGameObject = ListOfROnesOfSeconds[ROnesOfSeconds].gameObject;
            RPreviousOnesOfSeconds = ROnesOfSeconds;
        }

        if (ROneTenthOfSeconds != RPreviousOneTenthOfSeconds)
        {
            RPreviousActiveOneTenthOfSecondsGameObject.SetActive(false);

            ListOfROneTenthOfSeconds[ROneTenthOfSeconds].gameObject.SetActive(true);

            RPreviousActiveOneTenthOfSecondsGameObject = ListOfROneTenthOfSeconds[ROneTenthOfSeconds].gameObject;
            RPreviousOneTenthOfSeconds = ROneTenthOfSeconds;
        }
    }

    /// <summary>
    /// Raises the volume by 0.001 per frame from 0 until it reaches 0.2, which takes about 200
    /// frames, roughly 6.7 seconds at the 30 fps target. The loop tests the volume written on the
    /// step before, so the last value written is the first one at or above 0.2.
    /// </summary>
    public IEnumerator FadeBackgroundMusicIn()
    {
        const float maxVolume = 0.2f;
        const float fadeSpeed = 0.001f;

        var i = 0f;

        while (AudiosSourceRaceBackgroundMusic.volume < maxVolume)
        {
            AudiosSourceRaceBackgroundMusic.volume = i;
            yield return null;
            i += fadeSpeed;
        }
    }

    /// <summary>
    /// Waits in scaled time, shows the interstitial requested in Awake, then loads the scene named
    /// Results.
    /// </summary>
    public IEnumerator LoadResultsScene()
    {
        yield return new WaitForSeconds(WaitThisAmountOfSecondsToLoadResultsAfterRaceFinished);
        AdMobAndroid.displayInterstital();
        Application.LoadLevel("Results");
    }

    /// <summary>
    /// Marks the race as started and stores the current level time as the zero point for
    /// UpdateRaceTimeDigits.
    /// </summary>
    public void StartTimer()
    {
        RaceStartedForPlayer = true;
        StartTimeForTimer = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Shuffles the array in place, walking from the end and swapping each slot with a random slot
    /// at or before it. Random.Range with int bounds excludes the maximum, hence x + 1. Arrays of
    /// length 0 or 1 are left unchanged.
    /// </summary>
    public void RandomizeBuiltinIntArray(int[] arr)
    {
        for (var x = arr.Length - 1; x > 0; x--)
        {
            var y = UnityEngine.Random.Range(0, x + 1);

            var z = arr[x];
            arr[x] = arr[y];
            arr[y] = z;
        }
    }

    /// <summary>
    /// The same in-place shuffle as the int version, applied to floats.
    /// </summary>
    public void RandomizeBuiltinFloatArray(float[] arr)
    {
        for (var x = arr.Length - 1; x > 0; x--)
        {
            var y = UnityEngine.Random.Range(0, x + 1);

            var z = arr[x];
            arr[x] = arr[y];
            arr[y] = z;
        }
    }

    /// <summary>
    /// Finds each holder and digit object by its path, switches every digit off and gives entry n
    /// the texture for digit n. GameObject.Find returns only active objects, so this must run while
    /// the digit objects are still active, once per load.
    /// </summary>
    public void InitializeRaceTimeDigits()
    {
        GUITextureRHolderMinutes =
            (GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes").GetComponent(typeof(GUITexture));
        GUITextureRHolderDoublePointFirst =
            (GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/DoublePointFirst")
                .GetComponent(typeof(GUITexture));
        GUITextureRHolderDoublePointSecond =
            (GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/DoublePointSecond")
                .GetComponent(typeof(GUITexture));
        GUITextureRHolderOnesOfSeconds =
            (GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds").GetComponent(typeof(GUITexture));
        GUITextureRHolderTensOfSeconds =
            (GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds").GetComponent(typeof(GUITexture));
        GUITextureRHolderOneTenthOfSeconds =
            (GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds").GetComponent(typeof(GUITexture));

        // Both colons use the same DoublePoint texture.
        GUITextureRHolderDoublePointFirst.guiTexture.texture =
            (Texture2D)Resources.Load("Numbers/DoublePoint", typeof(Texture2D));
        GUITextureRHolderDoublePointSecond.guiTexture.texture =
            (Texture2D)Resources.Load("Numbers/DoublePoint", typeof(Texture2D));

        //Race Timer
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/0")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/1")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/2")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/3")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/4")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/5")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/6")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/7")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/8")
            .GetComponent(typeof(GUITexture)));
        ListOfRMinutes.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/Minutes/9")
            .GetComponent(typeof(GUITexture)));

        // All digits start hidden; Awake later lights the 0 in each slot.
        ListOfRMinutes[0].gameObject.SetActive(false);
        ListOfRMinutes[1].gameObject.SetActive(false);
        ListOfRMinutes[2].gameObject.SetActive(false);
        ListOfRMinutes[3].gameObject.SetActive(false);
        ListOfRMinutes[4].gameObject.SetActive(false);
        ListOfRMinutes[5].gameObject.SetActive(false);
        ListOfRMinutes[6].gameObject.SetActive(false);
        ListOfRMinutes[7].gameObject.SetActive(false);
        ListOfRMinutes[8].gameObject.SetActive(false);
        ListOfRMinutes[9].gameObject.SetActive(false);

        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/0")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/1")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/2")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/3")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/4")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/5")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/6")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/7")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/8")
            .GetComponent(typeof(GUITexture)));
        ListOfROnesOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OnesOfSeconds/9")
            .GetComponent(typeof(GUITexture)));

        ListOfROnesOfSeconds[0].gameObject.SetActive(false);
        ListOfROnesOfSeconds[1].gameObject.SetActive(false);
        ListOfROnesOfSeconds[2].gameObject.SetActive(false);
        ListOfROnesOfSeconds[3].gameObject.SetActive(false);
        ListOfROnesOfSeconds[4].gameObject.SetActive(false);
        ListOfROnesOfSeconds[5].gameObject.SetActive(false);
        ListOfROnesOfSeconds[6].gameObject.SetActive(false);
        ListOfROnesOfSeconds[7].gameObject.SetActive(false);
        ListOfROnesOfSeconds[8].gameObject.SetActive(false);
        ListOfROnesOfSeconds[9].gameObject.SetActive(false);

        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/0")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/1")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/2")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/3")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/4")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/5")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/6")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/7")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/8")
            .GetComponent(typeof(GUITexture)));
        ListOfROneTenthOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/OneTenthOfSeconds/9")
            .GetComponent(typeof(GUITexture)));

        ListOfROneTenthOfSeconds[0].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[1].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[2].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[3].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[4].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[5].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[6].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[7].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[8].gameObject.SetActive(false);
        ListOfROneTenthOfSeconds[9].gameObject.SetActive(false);

        // The tens-of-seconds slot needs only the digits 0 to 5.
        ListOfRTensOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds/0")
            .GetComponent(typeof(GUITexture)));
        ListOfRTensOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds/1")
            .GetComponent(typeof(GUITexture)));
        ListOfRTensOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds/2")
            .GetComponent(typeof(GUITexture)));
        ListOfRTensOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds/3")
            .GetComponent(typeof(GUITexture)));
        ListOfRTensOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds/4")
            .GetComponent(typeof(GUITexture)));
        ListOfRTensOfSeconds.Add((GUITexture)GameObject.Find("GUITextures/RaceTimeDigits/TensOfSeconds/5")
            .GetComponent(typeof(GUITexture)));

        ListOfRTensOfSeconds[0].gameObject.SetActive(false);
        ListOfRTensOfSeconds[1].gameObject.SetActive(false);
        ListOfRTensOfSeconds[2].gameObject.SetActive(false);
        ListOfRTensOfSeconds[3].gameObject.SetActive(false);
        ListOfRTensOfSeconds[4].gameObject.SetActive(false);
        ListOfRTensOfSeconds[5].gameObject.SetActive(false);


        // Loads the digit textures in order, so the list index equals the digit.
        for (var x = 0; x < 10; x++)
            ListOfNumberTextures.Add((Texture2D)Resources.Load("Numbers/" + x, typeof(Texture2D)));

        // The counter restarts for each list, so each list's entry n gets texture n; the tens list
        // stops after six.
        var texturecounter = 0;

        foreach (GUITexture T in ListOfRMinutes)
        {
            T.guiTexture.texture = ListOfNumberTextures[texturecounter];
            texturecounter++;
        }

        texturecounter = 0;

        foreach (GUITexture T in ListOfROnesOfSeconds)
        {
            T.guiTexture.texture = ListOfNumberTextures[texturecounter];
            texturecounter++;
        }

        texturecounter = 0;

        foreach (GUITexture T in ListOfROneTenthOfSeconds)
        {
            T.guiTexture.texture = ListOfNumberTextures[texturecounter];
            texturecounter++;
        }

        texturecounter = 0;

        foreach (GUITexture T in ListOfRTensOfSeconds)
        {
            T.guiTexture.texture = ListOfNumberTextures[texturecounter];
            texturecounter++;
        }
    }

    /// <summary>
    /// Looks up the timer parent and the three hit icons, and sets CarHitCounterMax from the icon
    /// count, which is 3.
    /// </summary>
    public void InitializeOtherGUITextures()
    {
        GUITextureHolderRaceTimeDigitsGameObject = GameObject.Find("RaceTimeDigits").gameObject;

        GUITextureCarHitIcon0 = (GUITexture)GameObject.Find("CarHitIcon0").GetComponent(typeof(GUITexture));
        GUITextureCarHitIcon1 = (GUITexture)GameObject.Find("CarHitIcon1").GetComponent(typeof(GUITexture));
        GUITextureCarHitIcon2 = (GUITexture)GameObject.Find("CarHitIcon2").GetComponent(typeof(GUITexture));

        ListOfCarHitIcons.Add(GUITextureCarHitIcon0);
        ListOfCarHitIcons.Add(GUITextureCarHitIcon1);
        ListOfCarHitIcons.Add(GUITextureCarHitIcon2);
        CarHitCounterMax = ListOfCarHitIcons.Count;
    }

    /// <summary>
    /// Scales sizes against an 800-pixel-wide reference screen, using the width ratio for both
    /// width and height so the shape is kept. Example: on a 1600-wide screen, a 32×48 inset becomes
    /// 64×96. Only the size changes, not the inset offsets, and a second call would scale again.
    /// </summary>
    public void ScaleGUITextures()
    {
        float ReferenceScreenWidth = 800;
        var ScaledScalingX = Screen.width / ReferenceScreenWidth;

        foreach (var T in ListOfCarHitIcons)
        {
            var inset = T.pixelInset;
            inset.width *= ScaledScalingX;
            inset.height *= ScaledScalingX;
            T.pixelInset = inset;
        }

        foreach (var T in ListOfRMinutes)
        {
            var inset = T.pixelInset;
            inset.width *= ScaledScalingX;
            inset.height *= ScaledScalingX;
            T.pixelInset = inset;
        }

        // The colons are single textures rather than lists, so each one is scaled on its own.
        var doublePointFirstInset = GUITextureRHolderDoublePointFirst.pixelInset;
        doublePointFirstInset.width *= ScaledScalingX;
        doublePointFirstInset.height *= ScaledScalingX;
        GUITextureRHolderDoublePointFirst.pixelInset = doublePointFirstInset;

        foreach (var T in ListOfRTensOfSeconds)
        {
            var inset = T.pixelInset;
            inset.width *= ScaledScalingX;
            inset.height *= ScaledScalingX;
            T.pixelInset = inset;
        }

        foreach (var T in ListOfROnesOfSeconds)
        {
            var inset = T.pixelInset;
            inset.width *= ScaledScalingX;
            inset.height *= ScaledScalingX;
            T.pixelInset = inset;
        }

        foreach (var T in ListOfROneTenthOfSeconds)
        {
            var inset = T.pixelInset;
            inset.width *= ScaledScalingX;
            inset.height *= ScaledScalingX;
            T.pixelInset = inset;
        }

        var doublePointSecondInset = GUITextureRHolderDoublePointSecond.pixelInset;
        doublePointSecondInset.width *= ScaledScalingX;
        doublePointSecondInset.height *= ScaledScalingX;
        GUITextureRHolderDoublePointSecond.pixelInset = doublePointSecondInset;
    }

    /// <summary>
    /// Lays out the timer from left to right in viewport units from 0 to 1. Each element is placed
    /// from the x of the element before it, and all share the minutes row's y of 0.93.
    /// </summary>
    public void SetRaceTimeDigitGUITexturesPosition()
    {
        // The scaled digit width as a fraction of the screen, so this must run after
        // ScaleGUITextures; for example, 64 px on a 1600 px screen gives 0.04.
        var digitWidth = ListOfRMinutes[0].pixelInset.width / Screen.width;
        var scalePosX = 0.3f;
        var scalePosY = 0.93f;

        // Worked layout with digitWidth 0.04: minutes at 0.44, first colon 0.456, tens 0.476, ones
        // 0.5, second colon 0.516, tenths 0.538.
        var minutesPosition = GUITextureRHolderMinutes.transform.position;
        minutesPosition.x = scalePosX + 0.14f;
        minutesPosition.y = scalePosY;
        GUITextureRHolderMinutes.transform.position = minutesPosition;

        var doublePointFirstPosition = GUITextureRHolderDoublePointFirst.transform.position;
        doublePointFirstPosition.x = GUITextureRHolderMinutes.transform.position.x + 0.016f;
        doublePointFirstPosition.y = GUITextureRHolderMinutes.transform.position.y;
        GUITextureRHolderDoublePointFirst.transform.position = doublePointFirstPosition;

        var tensOfSecondsPosition = GUITextureRHolderTensOfSeconds.transform.position;
        // Digits step by digitWidth less a small overlap, while colons step by a fixed 0.016.
        tensOfSecondsPosition.x = GUITextureRHolderDoublePointFirst.transform.position.x + digitWidth - 0.02f;
        tensOfSecondsPosition.y = GUITextureRHolderMinutes.transform.position.y;
        GUITextureRHolderTensOfSeconds.transform.position = tensOfSecondsPosition;

        var onesOfSecondsPosition = GUITextureRHolderOnesOfSeconds.transform.position;
        onesOfSecondsPosition.x = GUITextureRHolderTensOfSeconds.transform.position.x + digitWidth - 0.016f;
        onesOfSecondsPosition.y = GUITextureRHolderMinutes.transform.position.y;
        GUITextureRHolderOnesOfSeconds.transform.position = onesOfSecondsPosition;

        var doublePointSecondPosition = GUITextureRHolderDoublePointSecond.transform.position;
        doublePointSecondPosition.x = GUITextureRHolderOnesOfSeconds.transform.position.x + 0.016f;
        doublePointSecondPosition.y = GUITextureRHolderMinutes.transform.position.y;
        GUITextureRHolderDoublePointSecond.transform.position = doublePointSecondPosition;

        var oneTenthOfSecondsPosition = GUITextureRHolderOneTenthOfSeconds.transform.position;
        oneTenthOfSecondsPosition.x = GUITextureRHolderDoublePointSecond.transform.position.x + digitWidth - 0.018f;
        oneTenthOfSecondsPosition.y = GUITextureRHolderMinutes.transform.position.y;
        GUITextureRHolderOneTenthOfSeconds.transform.position = oneTenthOfSecondsPosition;
    }
}
