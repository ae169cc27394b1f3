/*
 * Drives a wheel-collider car on each physics step and counts the car's collisions against a hit
 * limit. Awake looks up the lap-time manager and the touch input by object name. Start sets the
 * center of mass and the base sideways stiffness, and reads the steering and sound preferences.
 * FixedUpdate holds the rear wheels while the starting lights are on. Otherwise it derives speed
 * and drag, then turns keyboard axes, or on Android the touch pedals with tilt or wheel steering,
 * into motor, brake, steer and friction settings. OnCollisionEnter updates the hit counter shared
 * on the lap-time manager and ends the player's race at the limit.
 */
using System;
using UnityEngine;

[Serializable]
public class CarScript : MonoBehaviour
{
	public virtual void Awake()
	{
		// Awake runs before Start, so both references are set before Start and FixedUpdate use
		// them; GameObject.Find returns null when no active object has that name, and the later
		// member accesses would then throw.
		LapTimeManager = ((LapTimeManagerScript)GameObject.Find("LapTimeManager").GetComponent(typeof(LapTimeManagerScript)));
		TouchInput = ((TouchInputScript)GameObject.Find("TouchInput").GetComponent(typeof(TouchInputScript)));
	}

	public virtual void Start()
	{
		CenterOfMassX = 0;
		// Places the center of mass 0.75 units below the body origin, in the rigidbody's local
		// space.
		CenterOfMassY = -0.75f;
		CenterOfMassZ = 0;
		rigidbody.centerOfMass = new Vector3(CenterOfMassX, CenterOfMassY, CenterOfMassZ);
		RigidbodyVelocityLimiter = RigidbodyVelocityLimiterDefault;
		// WheelFrictionCurve is a struct, so the copy is edited and then assigned back; changing
		// the returned copy alone would leave the collider unchanged.
		var temp_WheelFrictionCurve = WheelColliderFL.sidewaysFriction;
		temp_WheelFrictionCurve.stiffness = WheelColliderFLSidewaysFrictionStiffness;
		WheelColliderFL.sidewaysFriction = temp_WheelFrictionCurve;
		temp_WheelFrictionCurve = WheelColliderFR.sidewaysFriction;
		temp_WheelFrictionCurve.stiffness = WheelColliderFRSidewaysFrictionStiffness;
		WheelColliderFR.sidewaysFriction = temp_WheelFrictionCurve;
		temp_WheelFrictionCurve = WheelColliderRL.sidewaysFriction;
		temp_WheelFrictionCurve.stiffness = WheelColliderRLSidewaysFrictionStiffness;
		WheelColliderRL.sidewaysFriction = temp_WheelFrictionCurve;
		temp_WheelFrictionCurve = WheelColliderRR.sidewaysFriction;
		temp_WheelFrictionCurve.stiffness = WheelColliderRRSidewaysFrictionStiffness;
		WheelColliderRR.sidewaysFriction = temp_WheelFrictionCurve;
		// With no saved key, wheel steering is the default and sound is on (1).
		SteeringMode = PlayerPrefs.GetInt("Steering", SteeringModeType.Wheel);
		SFXOn = PlayerPrefs.GetInt("SFX", 1);
	}

	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}

	public virtual void OnCollisionEnter(Collision other)
	{
		// Collisions with objects tagged Ground or GroundBig are ignored, so only other contacts
		// count as hits.
		string collision_layer_tag = other.collider.tag;
		if (collision_layer_tag == "Ground")
		{
			return;
		}
		if (collision_layer_tag == "GroundBig")
		{
			return;
		}
		// Example with CarHitCounterMax 3: hits 1 and 2 hide icons 0 and 1 and play the sound, hit
		// 3 hides icon 2 and ends the race as not completed, and hit 4 or later only sets the two
		// flags again. Icons are indexed by CarHitCounter - 1, so the list needs at least
		// CarHitCounterMax entries.
		LapTimeManager.CarHitCounter = LapTimeManager.CarHitCounter + 1;
		if (LapTimeManager.CarHitCounter < LapTimeManager.CarHitCounterMax)
		{
			LapTimeManager.ListOfCarHitIcons[LapTimeManager.CarHitCounter - 1].gameObject.SetActive(false);
			// The preference is read again on each hit, not taken from SFXOn.
			if (PlayerPrefs.GetInt("SFX", 1) != 0 && LapTimeManager.AudioSourceHitSound != null)
			{
				LapTimeManager.AudioSourceHitSound.Play();
			}
		}
		else if (LapTimeManager.CarHitCounter == LapTimeManager.CarHitCounterMax)
		{
			LapTimeManager.ListOfCarHitIcons[LapTimeManager.CarHitCounter - 1].gameObject.SetActive(false);
			if (PlayerPrefs.GetInt("SFX", 1) != 0 && LapTimeManager.AudioSourceHitSound != null)
			{
				LapTimeManager.AudioSourceHitSound.Play();
			}
			LapTimeManagerScript.RaceFinishedForPlayer = true;
			LapTimeManagerScript.LevelCompleted = false;
		}
		else if (LapTimeManager.CarHitCounter > LapTimeManager.CarHitCounterMax)
		{
			LapTimeManagerScript.RaceFinishedForPlayer = true;
			LapTimeManagerScript.LevelCompleted = false;
		}
	}

	public virtual void FixedUpdate()
	{
		// While the lights are on, only the rear wheels get MaxBrakeTorque; speed, drag, input and
		// engine sound are all skipped.
		if (LapTimeManagerScript.UseStartingLights && LapTimeManager.StartingLightsAreOn)
		{
			WheelColliderRL.brakeTorque = MaxBrakeTorque;
			WheelColliderRR.brakeTorque = MaxBrakeTorque;
		}
		else
		{
			WheelColliderRL.brakeTorque = 0;
			WheelColliderRR.brakeTorque = 0;
			// Wheel circumference times revolutions per hour, divided by 1000, then scaled by 1.6.
			// Example: radius 0.4 and rpm 500 give 2.513 × 30 × 1.6 ≈ 120.6. The sign follows rpm,
			// so the value is negative when the wheel rolls backward, and the input code relies on
			// that.
			CurrentSpeed = 2 * Mathf.PI * WheelColliderRL.radius * (WheelColliderRL.rpm * 60 / 1000) * 1.6f;
			Velocity = rigidbody.velocity.sqrMagnitude;
			// Drag grows with squared speed: at 20 m/s, sqrMagnitude is 400, and with a limiter of
			// 1000 the drag is 0.4. The limiter used here is the one left by the previous step,
			// because the input code below resets or scales it after this line.
			rigidbody.drag = Velocity / RigidbodyVelocityLimiter;
			WheelFrictionCurve temp_WheelFrictionCurve = default(WheelFrictionCurve);
			if (Application.platform != RuntimePlatform.Android)
			{
				// Steering is taken straight from the Horizontal axis, so direction only keeps the
				// formula in the same form as the Android branch.
				float direction = 1;
				Up = Input.GetAxis("Vertical") > 0;
				Down = Input.GetAxis("Vertical") < 0;
				RigidbodyVelocityLimiter = RigidbodyVelocityLimiterDefault;
				// The lap timer starts on the first throttle or brake input while
				// RaceStartedForPlayer is false.
				if (!LapTimeManagerScript.RaceStartedForPlayer)
				{
					if (Up || Down)
					{
						LapTimeManager.StartTimer();
					}
				}
				if (!Up && !Down)
				{
					WheelColliderFL.motorTorque = 0;
					WheelColliderFR.motorTorque = 0;
					WheelColliderRL.motorTorque = 0;
					WheelColliderRR.motorTorque = 0;
				}
				// Pressing forward while rolling backward counts as braking: full brake is applied
				// together with forward torque.
				if (Up)
				{
					if (CurrentSpeed >= 0) // car not reversing
					{
						IsBraking = false;
					}
					else
					{
						IsBraking = true;
					}
					WheelColliderFL.motorTorque = MotorTorque;
					WheelColliderFR.motorTorque = MotorTorque;
					WheelColliderRL.motorTorque = MotorTorque;
					WheelColliderRR.motorTorque = MotorTorque;
				}
				else if (Down)
				{
					// Pressing back while moving forward brakes. Otherwise the car reverses, and
					// the limiter is scaled down: ReversingSpeedLimiter 0.5 on a default of 1000
					// gives 500, which doubles drag at the same speed on the next step.
					if (CurrentSpeed > 0) // car driving forward
					{
						IsBraking = true;
					}
					else
					{
						IsBraking = false;
						RigidbodyVelocityLimiter = ReversingSpeedLimiter * RigidbodyVelocityLimiterDefault;
					}
					WheelColliderFL.motorTorque = MotorTorqueReverse;
					WheelColliderFR.motorTorque = MotorTorqueReverse;
					WheelColliderRL.motorTorque = MotorTorqueReverse;
					WheelColliderRR.motorTorque = MotorTorqueReverse;
				}
				// IsBraking keeps its last value when neither Up nor Down is pressed, so this
				// block must come before the coasting brake below, which overrides it.
				if (IsBraking)
				{
					WheelColliderFL.brakeTorque = MaxBrakeTorque;
					WheelColliderFR.brakeTorque = MaxBrakeTorque;
					WheelColliderRL.brakeTorque = MaxBrakeTorque;
					WheelColliderRR.brakeTorque = MaxBrakeTorque;
				}
				else if (!IsBraking)
				{
					WheelColliderFL.brakeTorque = 0;
					WheelColliderFR.brakeTorque = 0;
					WheelColliderRL.brakeTorque = 0;
					WheelColliderRR.brakeTorque = 0;
				}
				if (!Up && !Down)
				{
					WheelColliderFL.brakeTorque = BrakeForceWhenNoUpOrDown;
					WheelColliderFR.brakeTorque = BrakeForceWhenNoUpOrDown;
					WheelColliderRL.brakeTorque = BrakeForceWhenNoUpOrDown;
					WheelColliderRR.brakeTorque = BrakeForceWhenNoUpOrDown;
				}
				WheelColliderFL.steerAngle = TurningAmount * direction * Input.GetAxis("Horizontal");
				WheelColliderFR.steerAngle = TurningAmount * direction * Input.GetAxis("Horizontal");
				// While braking, front sideways stiffness rises to 1.3 times the base set in
				// Start; otherwise the base is restored. Because IsBraking can be stale, with no
				// input the stiffness follows the last braking state.
				if (IsBraking)
				{
					temp_WheelFrictionCurve = WheelColliderFL.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFLSidewaysFrictionStiffness * 1.3f;
					WheelColliderFL.sidewaysFriction = temp_WheelFrictionCurve;
					temp_WheelFrictionCurve = WheelColliderFR.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFRSidewaysFrictionStiffness * 1.3f;
					WheelColliderFR.sidewaysFriction = temp_WheelFrictionCurve;
				}
				else if (!IsBraking)
				{
					temp_WheelFrictionCurve = WheelColliderFL.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFLSidewaysFrictionStiffness;
					WheelColliderFL.sidewaysFriction = temp_WheelFrictionCurve;
					temp_WheelFrictionCurve = WheelColliderFR.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFRSidewaysFrictionStiffness;
					WheelColliderFR.sidewaysFriction = temp_WheelFrictionCurve;
				}
			}
			if (Application.platform == RuntimePlatform.Android)
			{
				// If SteeringMode matches neither type, direction stays 0 and Left/Right keep
				// their previous values, so the front wheels steer to 0.
				float direction = 0;
				if (SteeringMode == SteeringModeType.Tilt)
				{
					// The accelerometer x value is used as the steering fraction: x = -0.5 with
					// TurningAmount 30 gives -15 degrees.
					direction = Input.acceleration.x;
					Up = TouchInput.GasPedalTouched;
					Down = TouchInput.BrakePedalTouched;
					if (Input.acceleration.x < 0)
					{
						Left = true;
						Right = false;
					}
					else
					{
						Left = false;
						Right = true;
					}
				}
				else if (SteeringMode == SteeringModeType.Wheel)
				{
					direction = TouchInput.TurningRatio;
					Up = TouchInput.GasPedalTouched;
					Down = TouchInput.BrakePedalTouched;
					// Zero counts as Right. Both modes always set exactly one of Left/Right, and
					// both branches below write the same angle.
					if (direction < 0)
					{
						Left = true;
						Right = false;
					}
					else
					{
						Left = false;
						Right = true;
					}
				}
				RigidbodyVelocityLimiter = RigidbodyVelocityLimiterDefault;
				if (!LapTimeManagerScript.RaceStartedForPlayer)
				{
					if (Up || Down)
					{
						LapTimeManager.StartTimer();
					}
				}
				if (!Up && !Down)
				{
					WheelColliderFL.motorTorque = 0;
					WheelColliderFR.motorTorque = 0;
					WheelColliderRL.motorTorque = 0;
					WheelColliderRR.motorTorque = 0;
				}
				if (Up)
				{
					if (CurrentSpeed >= 0) // car not reversing
					{
						IsBraking = false;
					}
					else
					{
						IsBraking = true;
					}
					WheelColliderFL.motorTorque = MotorTorque;
					WheelColliderFR.motorTorque = MotorTorque;
					WheelColliderRL.motorTorque = MotorTorque;
					WheelColliderRR.motorTorque = MotorTorque;
				}
				else if (Down)
				{
					if (CurrentSpeed > 0) // car driving forward
					{
						IsBraking = true;
					}
					else
					{
						IsBraking = false;
						RigidbodyVelocityLimiter = ReversingSpeedLimiter * RigidbodyVelocityLimiterDefault;
					}
					WheelColliderFL.motorTorque = MotorTorqueReverse;
					WheelColliderFR.motorTorque = MotorTorqueReverse;
					WheelColliderRL.motorTorque = MotorTorqueReverse;
					WheelColliderRR.motorTorque = MotorTorqueReverse;
				}
				if (IsBraking)
				{
					WheelColliderFL.brakeTorque = MaxBrakeTorque;
					WheelColliderFR.brakeTorque = MaxBrakeTorque;
					WheelColliderRL.brakeTorque = MaxBrakeTorque;
					WheelColliderRR.brakeTorque = MaxBrakeTorque;
				}
				else if (!IsBraking)
				{
					WheelColliderFL.brakeTorque = 0;
					WheelColliderFR.brakeTorque = 0;
					WheelColliderRL.brakeTorque = 0;
					WheelColliderRR.brakeTorque = 0;
				}
				if (!Up && !Down)
				{
					WheelColliderFL.brakeTorque = BrakeForceWhenNoUpOrDown;
					WheelColliderFR.brakeTorque = BrakeForceWhenNoUpOrDown;
					WheelColliderRL.brakeTorque = BrakeForceWhenNoUpOrDown;
					WheelColliderRR.brakeTorque = BrakeForceWhenNoUpOrDown;
				}
				if (Left)
				{
					WheelColliderFL.steerAngle = TurningAmount * direction;
					WheelColliderFR.steerAngle = TurningAmount * direction;
				}
				if (Right)
				{
					WheelColliderFL.steerAngle = TurningAmount * direction;
					WheelColliderFR.steerAngle = TurningAmount * direction;
				}
				// This is reached only when neither mode ran and both flags were still false from
				// their initial values.
				if (!Left && !Right)
				{
					WheelColliderFL.steerAngle = 0;
					WheelColliderFR.steerAngle = 0;
				}
				// On Android, front stiffness follows the gas pedal rather than braking: 1.15
				// times the base when gas is released, and the base when it is held.
				if (!Up)
				{
					temp_WheelFrictionCurve = WheelColliderFL.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFLSidewaysFrictionStiffness * 1.15f;
					WheelColliderFL.sidewaysFriction = temp_WheelFrictionCurve;
					temp_WheelFrictionCurve = WheelColliderFR.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFRSidewaysFrictionStiffness * 1.15f;
					WheelColliderFR.sidewaysFriction = temp_WheelFrictionCurve;
				}
				else if (Up)
				{
					temp_WheelFrictionCurve = WheelColliderFL.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFLSidewaysFrictionStiffness * 1f;
					WheelColliderFL.sidewaysFriction = temp_WheelFrictionCurve;
					temp_WheelFrictionCurve = WheelColliderFR.sidewaysFriction;
					temp_WheelFrictionCurve.stiffness = WheelColliderFRSidewaysFrictionStiffness * 1f;
					WheelColliderFR.sidewaysFriction = temp_WheelFrictionCurve;
				}
			}
			// The engine sound is updated only after the lights phase, and only when the saved SFX
			// value is exactly 1.
			if (SFXOn == 1)
			{
				doEngineSound();
			}
		}
	}

	public virtual void doEngineSound()
	{
		if (!AudioSourceEngine.isPlaying)
		{
			AudioSourceEngine.Play();
		}
		// Pitch and volume scale with front-left rpm: rpm 600 gives pitch 1.2 and volume 0.2.
		// Negative rpm lowers both below their base values.
		AudioSourceEngine.pitch = 1f + WheelColliderFL.rpm / 1200 * 0.4f;
		AudioSourceEngine.volume = 0.1f + WheelColliderFL.rpm / 1200 * 0.2f;
	}

	/// <summary>
	/// Speed bands: above 40 every wheel emits 20 particles, from 10 to 40 each emits 10, and below
	/// 10 emission stops. At exactly 10 the middle band wins because it is tested first. The front
	/// and rear flags are always true here.
	/// </summary>
	public virtual void doTireDustTrail()
	{
		bool frontTireDust = true;
		bool rearTireDust = true;
		int maxSpeedDust = 40;
		int minSpeedDust = 10;
		int maxDustParticles = 20;
		int minDustParticles = 10;
		if (CurrentSpeed > maxSpeedDust)
		{
			if (frontTireDust)
			{
				WheelDustFL.particleEmitter.minEmission = maxDustParticles;
				WheelDustFR.particleEmitter.minEmission = maxDustParticles;
				WheelDustFL.particleEmitter.maxEmission = maxDustParticles;
				WheelDustFR.particleEmitter.maxEmission = maxDustParticles;
				WheelDustFL.emit = true;
				WheelDustFR.emit = true;
			}
			if (rearTireDust)
			{
				WheelDustRL.particleEmitter.minEmission = maxDustParticles;
				WheelDustRR.particleEmitter.minEmission = maxDustParticles;
				WheelDustRL.particleEmitter.maxEmission = maxDustParticles;
				WheelDustRR.particleEmitter.maxEmission = maxDustParticles;
				WheelDustRL.emit = true;
				WheelDustRR.emit = true;
			}
		}
		else if (CurrentSpeed >= minSpeedDust && CurrentSpeed <= maxSpeedDust)
		{
			if (frontTireDust)
			{
				WheelDustFL.emit = true;
				WheelDustFR.emit = true;
				WheelDustFL.particleEmitter.minEmission = minDustParticles;
				WheelDustFR.particleEmitter.minEmission = minDustParticles;
				WheelDustFL.particleEmitter.maxEmission = minDustParticles;
				WheelDustFR.particleEmitter.maxEmission = minDustParticles;
			}
			if (rearTireDust)
			{
				WheelDustRL.emit = true;
				WheelDustRR.emit = true;
				WheelDustRL.particleEmitter.minEmission = minDustParticles;
				WheelDustRR.particleEmitter.minEmission = minDustParticles;
				WheelDustRL.particleEmitter.maxEmission = minDustParticles;
				WheelDustRR.particleEmitter.maxEmission = minDustParticles;
			}
		}
		else if (CurrentSpeed <= minSpeedDust)
		{
			if (frontTireDust)
			{
				WheelDustFL.emit = false;
				WheelDustFR.emit = false;
			}
			if (rearTireDust)
			{
				WheelDustRL.emit = false;
				WheelDustRR.emit = false;
			}
		}
		if (frontTireDust)
		{
			// Vector3 is a struct, so it is copied, changed and written back. The particles'
			// forward velocity is 0.6 times the body speed, whatever the emission state.
			var temp_Vector3 = WheelDustFL.particleEmitter.localVelocity;
			temp_Vector3.z = rigidbody.velocity.magnitude * 0.6f;
			WheelDustFL.particleEmitter.localVelocity = temp_Vector3;
			temp_Vector3 = WheelDustFR.particleEmitter.localVelocity;
			temp_Vector3.z = rigidbody.velocity.magnitude * 0.6f;
			WheelDustFR.particleEmitter.localVelocity = temp_Vector3;
		}
		if (rearTireDust)
		{
			var temp_Vector3 = WheelDustRL.particleEmitter.localVelocity;
			temp_Vector3.z = rigidbody.velocity.magnitude * 0.6f;
			WheelDustRL.particleEmitter.localVelocity = temp_Vector3;
			temp_Vector3 = WheelDustRR.particleEmitter.localVelocity;
			temp_Vector3.z = rigidbody.velocity.magnitude * 0.6f;
			WheelDustRR.particleEmitter.localVelocity = temp_Vector3;
		}
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// This holds the shared hit counter, the hit icons, the hit sound and the starting-light state
	/// used above.
	/// </summary>
	public LapTimeManagerScript LapTimeManager;

	public TouchInputScript TouchInput;

	public GUIText fps;

	public WheelCollider WheelColliderFL;

	public WheelCollider WheelColliderFR;

	public WheelCollider WheelColliderRL;

	public WheelCollider WheelColliderRR;

	public ParticleEmitter WheelDustRCenter;

	public ParticleEmitter WheelDustFL;

	public ParticleEmitter WheelDustFR;

	public ParticleEmitter WheelDustRL;

	public ParticleEmitter WheelDustRR;

	/// <summary>
	/// Signed speed: negative while the rear-left wheel turns backward.
	/// </summary>
	public float CurrentSpeed;

	/// <summary>
	/// Persists across physics steps, because no-input frames do not reset it.
	/// </summary>
	private bool IsBraking;

	public float MaxBrakeTorque;

	private bool IsBackwarding;

	public float MotorTorqueDefault;

	public float MotorTorque;

	public float MotorTorqueReverse;

	public float TurningAmount;

	private float EngineTorque;

	private float MaxBackwardSpeed;

	private float CenterOfMassX;

	private float CenterOfMassY;

	private float CenterOfMassZ;

	public float Velocity;

	public float RigidbodyVelocityLimiterDefault;

	/// <summary>
	/// Divisor of squared speed in the drag formula; smaller values mean more drag.
	/// </summary>
	public float RigidbodyVelocityLimiter;

	public float WheelColliderFLSidewaysFrictionStiffness;

	public float WheelColliderFRSidewaysFrictionStiffness;

	public float WheelColliderRLSidewaysFrictionStiffness;

	public float WheelColliderRRSidewaysFrictionStiffness;

	private float WheelColliderFLSuspensionDistance;

	private float WheelColliderFRSuspensionDistance;

	private float WheelColliderRLSuspensionDistance;

	private float WheelColliderRRSuspensionDistance;

	private bool Up;

	private bool Down;

	private bool Left;

	private bool Right;

	public AudioSource AudioSourceEngine;

	private float WheelColliderFrontMassDefault;

	private float WheelColliderRearMassDefault;

	private float TerrainSpeedDecrementMultiplier;

	private int SteeringMode;

	private int SFXOn;

	private bool CarIsOnTerrain;

	/// <summary>
	/// Multiplier applied to the default limiter while reversing.
	/// </summary>
	public float ReversingSpeedLimiter;

	/// <summary>
	/// Brake torque applied on every wheel when neither pedal nor axis is active.
	/// </summary>
	public float BrakeForceWhenNoUpOrDown;

	public GUIText teksti;
}
