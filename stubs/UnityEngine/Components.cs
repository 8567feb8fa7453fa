// Stand-in for the Unity engine (UnityEngine): sound, physics, particles and renderers. Nothing is
// heard or drawn: AudioSource records the clips it plays, a Rigidbody moves by its velocity in the
// frame loop, and the start reports contacts.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool playOnAwake;
		public float volume = 1;
		public float panLevel = 1;
		public float pan;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Record(clip);
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			Record(clip);
		}

		private void Record(AudioClip played)
		{
			if (played != null)
			{
				Engine.Sounds.Add(played.name + (mute ? " (muted)" : ""));
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		/// <summary>
		/// A body here never sleeps.
		/// </summary>
		public bool IsSleeping()
		{
			return false;
		}

		public void WakeUp()
		{
		}
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;

		public void Emit()
		{
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
