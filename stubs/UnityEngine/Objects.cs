// Stand-in for the Unity engine: the object and component tree (Object, Component, GameObject,
// Transform, Behaviour, MonoBehaviour), written from what src/ calls. No rendering, no physics engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = string.Empty;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static implicit operator bool( Object obj ) { return !ReferenceEquals( obj, null ); }
		/// <summary>
		/// Reference equality only, whereas Unity also makes a destroyed object compare equal to
		/// null.
		/// </summary>
		public static bool operator ==( Object a, Object b ) { return ReferenceEquals( a, b ); }
		public static bool operator !=( Object a, Object b ) { return !ReferenceEquals( a, b ); }
		public override bool Equals( object other ) { return ReferenceEquals( this, other ); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true, Inherited = true )]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;

		public RequireComponent( Type requiredComponent ) { m_Type0 = requiredComponent; }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException( string message ) : base( message ) { }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		// The routine runs to its end at once; a StartCoroutine yielded inside it has already run.
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			// Yielded values are ignored, so a wait takes no time; Unity resumes the routine on
			// later frames instead.
			while( routine.MoveNext() )
			{
			}
			return new Coroutine();
		}

		public static void print( object message )
		{
			Debug.Log( message );
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();

		/// <summary>
		/// Any string is accepted here; Unity throws when a tag that is not defined is set.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Every GameObject joins the loaded scene until a scene load clears it.
		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.m_scene.Add( this );
		}

		public Component AddComponent( Type componentType )
		{
			foreach( RequireComponent required in componentType.GetCustomAttributes( typeof( RequireComponent ), true ) )
			{
				if( GetComponent( required.m_Type0 ) == null )
					AddComponent( required.m_Type0 );
			}
			Component component = (Component)Activator.CreateInstance( componentType );
			component.m_gameObject = this;
			m_components.Add( component );
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component GetComponent( Type type )
		{
			return m_components.Find( component => type.IsInstanceOfType( component ) );
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent( typeof( T ) );
		}

		// This object's components of the type, then those of every object below it.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach( Component component in m_components )
			{
				if( component is T )
					found.Add( (T)component );
			}
			foreach( Transform child in transform.m_children )
				found.AddRange( child.gameObject.GetComponentsInChildren<T>() );
			return found.ToArray();
		}

		public static GameObject[] FindGameObjectsWithTag( string tag )
		{
			return Engine.m_scene.FindAll( gameObject => gameObject.tag == tag ).ToArray();
		}

		public void SendMessage( string methodName )
		{
			SendMessage( methodName, null );
		}

		public void SendMessage( string methodName, object value )
		{
			// A message that no component receives is dropped silently here, while Unity logs an
			// error by default.
			foreach( Component component in m_components.ToArray() )
			{
				if( component is MonoBehaviour )
					Engine.Send( (MonoBehaviour)component, methodName, type => value );
			}
		}
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;

		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// A plain field that rotation never changes; in Unity forward is derived from rotation.
		/// </summary>
		public Vector3 forward = new Vector3( 0f, 0f, 1f );

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if( m_parent != null )
					m_parent.m_children.Remove( this );
				m_parent = value;
				if( m_parent != null )
					m_parent.m_children.Add( this );
			}
		}
	}
}
