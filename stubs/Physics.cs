// Stand-in for the Unity engine's physics, sound, particle and HUD components. Nothing here simulates:
// they hold the values that the scripts and the host set.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 centerOfMass;
		public float drag;
	}

	public class Collider : Component
	{
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;

		public override string ToString()
		{
			return "stiffness " + stiffness.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class WheelCollider : Collider
	{
		public float radius;
		public float rpm;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public WheelFrictionCurve sidewaysFriction;
	}

	public class Collision
	{
		public Collider collider;
	}

	public class ParticleEmitter : Component
	{
		public float minEmission;
		public float maxEmission;
		public bool emit;
		public Vector3 localVelocity;
	}

	public class AudioSource : Component
	{
		public float volume = 1;
		public float pitch = 1;
		// The clip's length in seconds; 0 plays until paused.
		public float length;
		private bool playing;
		private float startedAt;

		public bool isPlaying { get { return playing && (length == 0 || Time.time < startedAt + length); } }

		/// <summary>
		/// Unity starts the clip's sound here; this stub only marks the source as playing from
		/// Time.time and reports the object's name.
		/// </summary>
		public void Play()
		{
			playing = true;
			startedAt = Time.time;
			Application.Report("Play " + gameObject.name);
		}

		public void Pause()
		{
			playing = false;
			Application.Report("Pause " + gameObject.name);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class GUITexture : Component
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class GUIText : Component
	{
	}
}
