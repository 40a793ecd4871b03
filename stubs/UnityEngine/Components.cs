// Stand-in for the Unity engine: the built-in components src/ uses (colliders, character controller,
// renderers, cameras, text, GUI textures, particles, audio). They hold state a host or test can read;
// nothing is drawn or heard.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds( transform.position, Vector3.zero ); } }
	}

	// Centred on its transform with its size.
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds( transform.position, size ); } }
	}

	// A box of its radius and height; the floor is the plane y = 0, which Move never passes.
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		public override Bounds bounds { get { return new Bounds( transform.position, new Vector3( radius * 2f, height, radius * 2f ) ); } }

		public void Move( Vector3 motion )
		{
			Vector3 start = transform.position;
			Vector3 end = start + motion;
			isGrounded = end.y <= 0f;
			if( isGrounded )
				end.y = 0f;
			transform.position = end;
			velocity = Time.deltaTime > 0f ? ( end - start ) / Time.deltaTime : Vector3.zero;
		}
	}

	public class Texture : Object
	{
	}

	public class Material
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	[RequireComponent( typeof( Renderer ) )]
	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;

		public bool HitTest( Vector3 screenPosition )
		{
			return pixelInset.Contains( screenPosition );
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	// The old particle emitter: Emit only counts its emissions (emitCount, a stand-in member).
	public class ParticleEmitter : Component
	{
		public int emitCount;

		public void Emit()
		{
			emitCount++;
		}
	}

	public class AudioClip : Object
	{
	}

	// lastOneShot (a stand-in member) is the last clip PlayOneShot was given. volume stays within 0..1.
	public class AudioSource : Behaviour
	{
		private float m_volume = 1f;
		public float volume { get { return m_volume; } set { m_volume = System.Math.Max( 0f, System.Math.Min( 1f, value ) ); } }
		public bool mute;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot( AudioClip oneShot )
		{
			lastOneShot = oneShot;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1f;
	}
}
