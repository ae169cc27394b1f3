/*
 * Drives the stubbed Unity engine from text commands. The constructor resets the engine's static
 * state, and Run turns each line into a change of input, preferences or phone answers, or into a
 * scene load, some frames, or a printout. Load destroys every object that is not kept, builds the
 * chosen scene, then calls Awake and OnEnable on the new scripts, then Start. Frames advances time
 * and calls FixedUpdate, any queued trigger or collision events, Update, coroutines, LateUpdate
 * and OnGUI in that order. Failures print a line and the run goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// Plays Unity's part for the game's scripts: builds the menu, options and level scenes, loads them, runs the
// frames (1/30 s of game time each) and passes a person's input on, one command a line.
public class Host
{
	/// <summary>
	/// Receives every printed line, including each Application report through Application.Reported.
	/// </summary>
	public TextWriter Out;
	/// <summary>
	/// Summed in double and copied into the float Time fields each frame; LevelTime restarts at
	/// each Load while GameTime keeps running.
	/// </summary>
	private double GameTime;
	private double LevelTime;
	/// <summary>
	/// Set by a click command and handed to GUI.click for the next frame's OnGUI only.
	/// </summary>
	private Vector2? Click;
	/// <summary>
	/// Events from enter, exit and hit commands, run in order in the next frame after FixedUpdate,
	/// then dropped.
	/// </summary>
	private List<Action> Queued = new List<Action>();

	// A new run: an empty scene, nothing saved, nothing held, the phone answering nothing.
	public Host(TextWriter output)
	{
		Out = output;
		// Iterates a copy because Destroy removes the object and its children from Scene.
		foreach (GameObject o in GameObject.Scene.ToArray())
			Object.Destroy(o);
		Application.Reports.Clear();
		Application.Reported = line => Out.WriteLine(line);
		Application.platform = RuntimePlatform.LinuxPlayer;
		PlayerPrefs.saved.Clear();
		Input.axes.Clear();
		Input.touches.Clear();
		Input.acceleration = new Vector3(0, 0, 0);
		AndroidJavaObject.phone.Clear();
		Time.time = Time.timeSinceLevelLoad = 0;
		Time.timeScale = 1;
	}

	public void Run(string line)
	{
		// Runs of spaces or tabs count as one separator.
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return;
		try
		{
			// The key is the word and its count of values, so "click 100 200" matches "click 2"
			// and a wrong count falls to the default case.
			switch (w[0] + " " + (w.Length - 1))
			{
				case "load 1": Load(w[1]); break;
				case "frames 1": Frames(int.Parse(w[1])); break;
				case "click 2": Click = new Vector2(Number(w[1]), Number(w[2])); break;
				case "axis 2": Input.axes[w[1]] = Number(w[2]); break;
				case "touch 2": Input.touches.Add(new Touch { position = new Vector2(Number(w[1]), Number(w[2])) }); break;
				case "untouch 0": Input.touches.Clear(); break;
				case "tilt 1": Input.acceleration = new Vector3(Number(w[1]), 0, 0); break;
				case "platform 1": Application.platform = w[1] == "android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; break;
				case "pref 2": PlayerPrefs.saved[w[1]] = int.Parse(w[2]); break;
				case "phone 2": Phone(w[1], w[2]); break;
				case "enter 1": Queue("TargetSlot", "OnTriggerEnter", Tagged(w[1])); break;
				case "exit 1": Queue("TargetSlot", "OnTriggerExit", Tagged(w[1])); break;
				case "hit 1": Hit(w[1]); break;
				case "velocity 3": Named("Car0").rigidbody.velocity = new Vector3(Number(w[1]), Number(w[2]), Number(w[3])); break;
				case "show 0": Show(); break;
				default:
					// Object names may contain spaces; for set, the last two words are the member
					// and the number, so "set A B x 2" sets x to 2 on object "A B".
					if (w[0] == "inspect" && w.Length > 1)
						Inspect(Named(string.Join(" ", w.Skip(1))));
					else if (w[0] == "set" && w.Length > 3)
						Set(Named(string.Join(" ", w.Skip(1).Take(w.Length - 3))), w[w.Length - 2], Number(w[w.Length - 1]));
					else
						Out.WriteLine("unknown command or wrong number of values: " + line);
					break;
			}
		}
		catch (Exception e)
		{
			// Exceptions inside script methods are caught in Call; these come from parsing,
			// lookups or the host's own steps.
			Out.WriteLine(e is FormatException ? "not a number in: " + line : e.Message);
		}
	}

	private static float Number(string text)
	{
		// Invariant culture, so "0.5" parses the same on any machine.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	private static GameObject Named(string name)
	{
		GameObject found = GameObject.Find(name);
		// A destroyed object also compares equal to null here.
		if (found == null)
			throw new ArgumentException("no object " + name);
		return found;
	}

	private static Collider Tagged(string tag)
	{
		// The first object in scene order with the tag and a Collider.
		GameObject found = GameObject.Scene.Find(o => o.tag == tag && o.GetComponent(typeof(Collider)) != null);
		if (found == null)
			throw new ArgumentException("no collider tagged " + tag);
		return (Collider)found.GetComponent(typeof(Collider));
	}

	private void Phone(string what, string value)
	{
		// Pairs of command word and Java method name; the even index check accepts only the words,
		// so "phone phonetype 2" stores the int 2 under getPhoneType.
		string[] calls = { "sim", "getSimCountryIso", "network", "getNetworkCountryIso", "phonetype", "getPhoneType", "timezone", "getID" };
		int i = Array.IndexOf(calls, what);
		if (i < 0 || i % 2 != 0)
			throw new ArgumentException("phone answers sim, network, phonetype or timezone");
		// Removing the answer makes that Java call throw.
		if (value == "none")
			AndroidJavaObject.phone.Remove(calls[i + 1]);
		else
			AndroidJavaObject.phone[calls[i + 1]] = what == "phonetype" ? (object)int.Parse(value) : value;
	}

	// The car knocks into an object tagged so, which is gone after the knock.
	private void Hit(string tag)
	{
		// A fresh root object named and tagged as given, holding the Collider.
		Collider obstacle = Make<Collider>(tag);
		obstacle.gameObject.tag = tag;
		Queue("Car0", "OnCollisionEnter", new Collision { collider = obstacle });
		// Queued after the collision, so the obstacle is destroyed only once Car0's
		// OnCollisionEnter has run in the same frame.
		Queued.Add(() => Object.Destroy(obstacle.gameObject));
	}

	private void Queue(string receiver, string method, object argument)
	{
		GameObject target = Named(receiver);
		Queued.Add(() => Send(target, method, argument));
	}

	// The scripts of the active objects, in scene order.
	private static List<MonoBehaviour> Scripts(IEnumerable<GameObject> objects)
	{
		// Inactive objects, or those under an inactive parent, are skipped.
		return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
	}

	private void Send(string method)
	{
		// The script list is built before any call, so objects a script creates during this
		// broadcast don't get the call.
		foreach (MonoBehaviour script in Scripts(GameObject.Scene.ToArray()))
			Call(script, method);
	}

	private void Send(GameObject target, string method, object argument)
	{
		foreach (MonoBehaviour script in Scripts(new[] { target }))
			Call(script, method, argument);
	}

	// Calls a script's method by name, as Unity does; an exception is printed on one line and the run goes on.
	private void Call(MonoBehaviour script, string method, params object[] arguments)
	{
		// Also true for a script destroyed earlier in the same broadcast, through the overloaded
		// ==.
		if (script == null)
			return;
		// Private methods count too; a script without the method is skipped silently.
		MethodInfo found = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (found == null)
			return;
		try
		{
			found.Invoke(script, arguments);
		}
		catch (TargetInvocationException e)
		{
			// Prints Type.Method: ExceptionType: message.
			Out.WriteLine("{0}.{1}: {2}: {3}", script.GetType().Name, method, e.InnerException.GetType().Name, e.InnerException.Message);
		}
	}

	public void Load(string scene)
	{
		Action build = scene == "menu" ? BuildMenu : scene == "options" ? BuildOptions : scene == "level" ? (Action)BuildLevel : null;
		if (build == null)
			throw new ArgumentException("scenes: menu, options, level");
		// Objects marked by DontDestroyOnLoad, which survive with all their children.
		List<GameObject> kept = GameObject.Scene.FindAll(o => o.keptOnLoad);
		List<GameObject> old = GameObject.Scene.FindAll(o => !kept.Any(o.IsUnder));
		// OnDisable runs on every old script before any old object is destroyed.
		foreach (MonoBehaviour script in Scripts(old))
			Call(script, "OnDisable");
		foreach (GameObject o in old)
			Object.Destroy(o);
		LevelTime = 0;
		// Time.time keeps running across loads.
		Time.timeSinceLevelLoad = 0;

		// Only objects created by build count as new, so kept objects are not awakened again.
		List<GameObject> before = GameObject.Scene.ToList();
		build();
		List<MonoBehaviour> scripts = Scripts(GameObject.Scene.Except(before));
		// Awake and OnEnable run for each new script before any Start, so every Start sees all
		// Awakes done.
		foreach (MonoBehaviour script in scripts)
		{
			Call(script, "Awake");
			Call(script, "OnEnable");
		}
		foreach (MonoBehaviour script in scripts)
			Call(script, "Start");
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Scaled by timeScale: at 1 a frame is 1/30 s, so 30 frames make one second; at 0 time
			// stands still but frameCount still rises.
			double step = Time.timeScale / 30.0;
			GameTime += step;
			LevelTime += step;
			Time.deltaTime = (float)step;
			Time.time = (float)GameTime;
			Time.timeSinceLevelLoad = (float)LevelTime;
			Time.frameCount++;

			// The physics step: bodies move by their velocity.
			foreach (Rigidbody body in GameObject.Scene.SelectMany(o => o.Components.OfType<Rigidbody>()))
				body.transform.position = body.transform.position + body.velocity * (float)step;
			Send("FixedUpdate");
			foreach (Action call in Queued)
				call();
			Queued.Clear();
			Send("Update");
			// Coroutines resume after Update, as in Unity.
			MonoBehaviour.RunCoroutines();
			Send("LateUpdate");

			// Cleared each frame, so Show prints only the last frame's OnGUI calls.
			GUI.drawn.Clear();
			GUI.click = Click;
			Send("OnGUI");
			// The click is consumed: with "frames 5" only the first frame's buttons see it.
			GUI.click = Click = null;
		}
	}

	// What the last frame drew, then the HUD: each active GUITexture with its texture's name.
	private void Show()
	{
		foreach (string call in GUI.drawn)
			Out.WriteLine(call);
		// GUITextures without a texture are left out.
		foreach (GUITexture hud in GameObject.Scene.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<GUITexture>()))
			if (hud.texture != null)
				Out.WriteLine("GUITexture {0}/{1} {2}", hud.transform.parent.gameObject.name, hud.gameObject.name, hud.texture.name);
	}

	private void Inspect(GameObject target)
	{
		// DeclaredOnly leaves out members inherited from Component, such as gameObject and
		// transform.
		const BindingFlags members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
		foreach (Component component in target.Components)
		{
			Out.WriteLine(component.GetType().Name);
			foreach (FieldInfo field in component.GetType().GetFields(members))
				Out.WriteLine("  {0} = {1}", field.Name, Describe(field.GetValue(component)));
			foreach (PropertyInfo property in component.GetType().GetProperties(members))
				Out.WriteLine("  {0} = {1}", property.Name, Describe(property.GetValue(component)));
		}
	}

	private static string Describe(object value)
	{
		// Components print their object's name; destroyed objects print null.
		if (value is Object)
			return (Object)value == null ? "null" : value is Component ? ((Component)value).gameObject.name : ((Object)value).name;
		// Collections print only their count, such as "3 items".
		if (value is ICollection)
			return ((ICollection)value).Count + " items";
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	private void Set(GameObject target, string name, float value)
	{
		foreach (Component component in target.Components)
		{
			// Only public instance members; the first component with such a field or property
			// wins, a field before a property.
			FieldInfo field = component.GetType().GetField(name);
			PropertyInfo property = component.GetType().GetProperty(name);
			if (field != null)
				field.SetValue(component, Convert.ChangeType(value, field.FieldType));
			else if (property != null)
				property.SetValue(component, Convert.ChangeType(value, property.PropertyType));
			else
				continue;
			return;
		}
		// Reached only when no component has a member of that name.
		throw new ArgumentException("no number " + name + " on " + target.name);
	}

	// The scenes, as the Unity scenes hold them. Textures are blank placeholders named after their field.
	private static T Make<T>(string name, GameObject parent = null) where T : Component, new()
	{
		// The constructor adds the object to Scene, so it is part of the loaded scene.
		GameObject made = new GameObject(name);
		if (parent != null)
			made.transform.parent = parent.transform;
		return made.AddComponent<T>();
	}

	private static T Script<T>(string name) where T : MonoBehaviour, new()
	{
		T script = Make<T>(name);
		// Public Texture, GUIStyle and GUISkin fields get placeholders named after the field, so
		// GUI records name them.
		foreach (FieldInfo field in typeof(T).GetFields())
		{
			if (typeof(Texture).IsAssignableFrom(field.FieldType))
				field.SetValue(script, new Texture2D(64, 64) { name = field.Name });
			else if (field.FieldType == typeof(GUIStyle))
				field.SetValue(script, new GUIStyle { name = field.Name });
			else if (field.FieldType == typeof(GUISkin))
			{
				GUISkin skin = new GUISkin { name = field.Name };
				// The skin's styles are named too, so window, label and button records show which
				// style drew them.
				skin.window.name = field.Name + ".window";
				skin.label.name = field.Name + ".label";
				skin.button.name = field.Name + ".button";
				field.SetValue(script, skin);
			}
		}
		return script;
	}

	private static AudioSource Sound(Component owner, string name, float length = 0)
	{
		// The sound is a child of the owner's object and dies with it.
		AudioSource sound = Make<AudioSource>(name, owner.gameObject);
		sound.length = length;
		return sound;
	}

	private static void BuildJukebox()
	{
		JukeboxScript jukebox = Script<JukeboxScript>("Jukebox");
		jukebox.AudioSourceMenuBackgroundMusic = Sound(jukebox, "MenuMusic");
		jukebox.AudioSourceMenuBackgroundMusic.volume = 0;
	}

	private static void BuildMenu()
	{
		BuildJukebox();
		MainScript menu = Script<MainScript>("MainMenu");
		menu.ClickSoundAudioSource = Sound(menu, "ClickSound", 0.3f);
		for (int i = 0; i < 3; i++)
			menu.ListOfMyAdImages.Add(new Texture2D(64, 64) { name = "MyAdImage" + i });
	}

	private static void BuildOptions()
	{
		BuildJukebox();
		OptionsScript options = Script<OptionsScript>("Options");
		options.ClickSoundAudioSource = Sound(options, "ClickSound", 0.3f);
	}

	private static WheelCollider Wheel(CarScript car, string name, string tag, out ParticleEmitter dust)
	{
		// Wheel, tag and dust emitter share one child object of the car.
		WheelCollider wheel = Make<WheelCollider>(name, car.gameObject);
		wheel.gameObject.tag = tag;
		wheel.radius = 0.5f;
		dust = wheel.gameObject.AddComponent<ParticleEmitter>();
		return wheel;
	}

	private static GUITexture Hud(string name, GameObject parent)
	{
		return Make<GUITexture>(name, parent);
	}

	/// <summary>
	/// A holder with children named "0" to count-1, so "Minutes" gets "0" to "9", found by a path
	/// such as "RaceTimeDigits/Minutes/3".
	/// </summary>
	private static void Digits(string name, GameObject parent, int count)
	{
		GameObject holder = Hud(name, parent).gameObject;
		for (int i = 0; i < count; i++)
			Hud(i.ToString(), holder);
	}

	private static void BuildLevel()
	{
		LapTimeManagerScript manager = Script<LapTimeManagerScript>("LapTimeManager");
		manager.AudioSourceHitSound = Sound(manager, "HitSound", 0.5f);
		manager.AudiosSourceRaceBackgroundMusic = Sound(manager, "RaceMusic");
		manager.AudiosSourceRaceBackgroundMusic.volume = 0;

		CarScript car = Script<CarScript>("Car0");
		// The Rigidbody lets the velocity command and the frame's physics step move the car.
		car.gameObject.AddComponent<Rigidbody>();
		car.AudioSourceEngine = Sound(car, "EngineSound");
		car.WheelColliderFL = Wheel(car, "WheelFL", "ColliderLeftFront", out car.WheelDustFL);
		car.WheelColliderFR = Wheel(car, "WheelFR", "ColliderRightFront", out car.WheelDustFR);
		car.WheelColliderRL = Wheel(car, "WheelRL", "ColliderLeftRear", out car.WheelDustRL);
		car.WheelColliderRR = Wheel(car, "WheelRR", "ColliderRightRear", out car.WheelDustRR);

		Script<CameraScript>("Main Camera");
		Script<TouchInputScript>("TouchInput");
		TargetSlotScript slot = Script<TargetSlotScript>("TargetSlot");
		slot.HornSoundAudioSource = Sound(slot, "HornSound", 1);

		GameObject hud = new GameObject("GUITextures");
		GameObject digits = new GameObject("RaceTimeDigits");
		digits.transform.parent = hud.transform;
		Digits("Minutes", digits, 10);
		Hud("DoublePointFirst", digits);
		Digits("TensOfSeconds", digits, 6);
		Digits("OnesOfSeconds", digits, 10);
		Hud("DoublePointSecond", digits);
		Digits("OneTenthOfSeconds", digits, 10);
		for (int i = 0; i < 3; i++)
			Hud("CarHitIcon" + i, hud).texture = new Texture2D(64, 64) { name = "CarHitIcon" };
	}
}
