// Stand-in for the Unity engine: the engine's own side, which a host (the example) or a test drives.
// It keeps the loaded scene, builds scenes from registered builders, takes key presses, typed
// characters and touches, and runs one frame at a time the way the engine calls the scripts.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> m_scene = new List<GameObject>();
		internal static readonly HashSet<KeyCode> m_held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> m_down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> m_up = new HashSet<KeyCode>();
		internal static Touch[] m_touches = new Touch[ 0 ];
		internal static string m_levelToLoad;
		private static readonly Dictionary<string, Action> m_builders = new Dictionary<string, Action>();
		private static HashSet<KeyValuePair<Collider, Collider>> m_overlaps = new HashSet<KeyValuePair<Collider, Collider>>();
		private static string m_typed = string.Empty;

		public static bool quitAsked;
		public static string lastUrl;
		public static readonly List<string> log = new List<string>();

		// Back to a new engine: no scene, no keys, clock at 0, settings at their defaults.
		public static void Reset()
		{
			m_scene.Clear();
			m_builders.Clear();
			m_held.Clear();
			m_down.Clear();
			m_up.Clear();
			m_overlaps.Clear();
			m_touches = new Touch[ 0 ];
			m_typed = string.Empty;
			m_levelToLoad = null;
			quitAsked = false;
			lastUrl = null;
			log.Clear();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			AudioListener.pause = false;
			AudioListener.volume = 1f;
			Application.platform = RuntimePlatform.WindowsPlayer;
			Application.loadedLevelName = string.Empty;
			Screen.width = 1274;
			Screen.height = 716;
			Screen.fullScreen = false;
			Screen.showCursor = true;
			Random.seed = 0;
			Event.current = null;
		}

		public static void RegisterScene( string name, Action build )
		{
			m_builders[ name ] = build;
		}

		// The scene's objects go, and the builder registered for the name (if any) builds the new one.
		public static void LoadScene( string name )
		{
			m_scene.Clear();
			m_overlaps.Clear();
			Application.loadedLevelName = name;
			Action build;
			if( m_builders.TryGetValue( name, out build ) )
				build();
		}

		public static void Press( KeyCode key )
		{
			if( m_held.Add( key ) )
				m_down.Add( key );
		}

		public static void Release( KeyCode key )
		{
			if( m_held.Remove( key ) )
				m_up.Add( key );
		}

		public static void Type( string characters )
		{
			m_typed += characters;
		}

		public static void SetTouches( params Touch[] touches )
		{
			m_touches = touches;
		}

		public static void Frame( float deltaTime )
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach( MonoBehaviour behaviour in Components<MonoBehaviour>() )
			{
				if( !behaviour.m_started && behaviour.enabled )
				{
					behaviour.m_started = true;
					Send( behaviour, "Start", null );
				}
			}
			CheckTriggers();
			foreach( MonoBehaviour behaviour in Components<MonoBehaviour>() )
			{
				if( behaviour.m_started && behaviour.enabled )
					Send( behaviour, "Update", null );
			}
			foreach( Animation animation in Components<Animation>() )
			{
				if( animation.enabled )
					animation.Advance( Time.deltaTime );
			}
			foreach( char character in m_typed )
				GuiPass( new Event { type = EventType.KeyDown, character = character } );
			GuiPass( new Event { type = EventType.Repaint } );
			m_typed = string.Empty;
			m_down.Clear();
			m_up.Clear();
			m_touches = new Touch[ 0 ];
			if( m_levelToLoad != null )
			{
				string name = m_levelToLoad;
				m_levelToLoad = null;
				LoadScene( name );
			}
		}

		internal static void Write( object message )
		{
			log.Add( message + string.Empty );
			Console.WriteLine( message );
		}

		// Calls the method of that name (public or not, on the class or a base class) on the behaviour,
		// passing the argument where the method takes one.
		internal static void Send( MonoBehaviour behaviour, string methodName, Func<Type, object> argument )
		{
			for( Type type = behaviour.GetType(); type != typeof( MonoBehaviour ); type = type.BaseType )
			{
				foreach( MethodInfo method in type.GetMethods( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly ) )
				{
					ParameterInfo[] parameters = method.GetParameters();
					if( method.Name != methodName || parameters.Length > 1 )
						continue;
					try
					{
						method.Invoke( behaviour, parameters.Length == 0 ? null : new[] { argument( parameters[ 0 ].ParameterType ) } );
					}
					catch( TargetInvocationException e )
					{
						ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
					}
					return;
				}
			}
		}

		// An animation event reaches the method with the parameter its signature asks for.
		internal static void SendEvent( GameObject target, AnimationEvent animationEvent )
		{
			foreach( Component component in target.m_components.ToArray() )
			{
				if( component is MonoBehaviour )
				{
					Send( (MonoBehaviour)component, animationEvent.functionName, type =>
						type == typeof( string ) ? animationEvent.stringParameter
						: type == typeof( int ) ? (object)animationEvent.intParameter : animationEvent );
				}
			}
		}

		private static List<T> Components<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach( GameObject gameObject in m_scene.ToArray() )
			{
				foreach( Component component in gameObject.m_components )
				{
					if( component is T )
						found.Add( (T)component );
				}
			}
			return found;
		}

		private static void GuiPass( Event guiEvent )
		{
			Event.current = guiEvent;
			foreach( MonoBehaviour behaviour in Components<MonoBehaviour>() )
			{
				if( behaviour.m_started && behaviour.enabled )
					Send( behaviour, "OnGUI", null );
			}
		}

		// A character controller overlapping an enabled trigger sends OnTriggerEnter to the trigger's
		// object when the overlap starts, and OnTriggerExit when it ends.
		private static void CheckTriggers()
		{
			List<Collider> colliders = Components<Collider>();
			HashSet<KeyValuePair<Collider, Collider>> overlaps = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach( Collider controller in colliders )
			{
				if( !( controller is CharacterController ) || !controller.enabled )
					continue;
				foreach( Collider trigger in colliders )
				{
					if( trigger != controller && trigger.enabled && trigger.isTrigger && controller.bounds.Intersects( trigger.bounds ) )
						overlaps.Add( new KeyValuePair<Collider, Collider>( controller, trigger ) );
				}
			}
			foreach( KeyValuePair<Collider, Collider> pair in m_overlaps )
			{
				if( !overlaps.Contains( pair ) )
					pair.Value.gameObject.SendMessage( "OnTriggerExit", pair.Key );
			}
			foreach( KeyValuePair<Collider, Collider> pair in overlaps )
			{
				if( !m_overlaps.Contains( pair ) )
					pair.Value.gameObject.SendMessage( "OnTriggerEnter", pair.Key );
			}
			m_overlaps = overlaps;
		}
	}
}
