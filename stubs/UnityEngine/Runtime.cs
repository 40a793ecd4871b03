// Stand-in for the Unity engine: the static services src/ calls (Time, Input, Application, Screen,
// Debug, Random, GUI, Event) and the enums they take.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace,
		Return,
		Escape,
		Space,
		A,
		D,
		E,
		Q,
		S,
		W,
		KeypadEnter,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow
	}

	public enum RuntimePlatform
	{
		WindowsPlayer,
		Android
	}

	public enum EventType
	{
		KeyDown,
		Repaint
	}

	public class Event
	{
		public static Event current;

		public EventType type;
		public char character;
	}

	public static class Time
	{
		private static readonly Stopwatch m_clock = Stopwatch.StartNew();

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get { return (float)m_clock.Elapsed.TotalSeconds; } }
	}

	public static class Input
	{
		public static bool GetKey( KeyCode key ) { return Engine.m_held.Contains( key ); }
		public static bool GetKeyDown( KeyCode key ) { return Engine.m_down.Contains( key ); }
		public static bool GetKeyUp( KeyCode key ) { return Engine.m_up.Contains( key ); }
		public static bool anyKeyDown { get { return Engine.m_down.Count > 0; } }
		public static Touch[] touches { get { return Engine.m_touches; } }

		// Horizontal is -1 while Left or A is held, 1 while Right or D is, else 0.
		public static float GetAxis( string axisName )
		{
			if( axisName != "Horizontal" )
				return 0f;
			float right = GetKey( KeyCode.RightArrow ) || GetKey( KeyCode.D ) ? 1f : 0f;
			float left = GetKey( KeyCode.LeftArrow ) || GetKey( KeyCode.A ) ? 1f : 0f;
			return right - left;
		}
	}

	// Quit and OpenURL are recorded for the host in Engine.quitAsked and Engine.lastUrl.
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel( string name ) { Engine.m_levelToLoad = name; }
		public static void Quit() { Engine.quitAsked = true; }
		public static void OpenURL( string url ) { Engine.lastUrl = url; }
	}

	public static class Screen
	{
		public static int width = 1274;
		public static int height = 716;
		public static bool fullScreen;
		public static bool showCursor = true;
	}

	// Each line goes to the console and to Engine.log.
	public static class Debug
	{
		public static void Log( object message ) { Engine.Write( message ); }
		public static void LogWarning( object message ) { Engine.Write( message ); }
		public static void LogError( object message ) { Engine.Write( message ); }
	}

	public static class Random
	{
		private static System.Random m_random = new System.Random( 0 );

		public static int seed { set { m_random = new System.Random( value ); } }

		// The max is excluded.
		public static int Range( int min, int max ) { return m_random.Next( min, max ); }
	}

	public static class GUI
	{
		// Applies a KeyDown event's character to the text (backspace removes one) up to maxLength.
		public static string TextField( Rect position, string text, int maxLength )
		{
			Event e = Event.current;
			if( e == null || e.type != EventType.KeyDown )
				return text;
			if( e.character == '\b' )
				return text.Length > 0 ? text.Substring( 0, text.Length - 1 ) : text;
			return text.Length < maxLength ? text + e.character : text;
		}
	}
}
