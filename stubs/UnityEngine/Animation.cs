// Stand-in for the Unity engine: legacy animation (Animation, AnimationState, AnimationClip,
// AnimationEvent, WrapMode). A clip only keeps time and sends its events; nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
	}

	// length is settable here, as there are no imported clips to read it from.
	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

		public void AddEvent( AnimationEvent animationEvent )
		{
			m_events.Add( animationEvent );
		}
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		internal bool m_playing;
		internal bool m_fresh;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		private AnimationState m_current;

		public AnimationState this[ string name ]
		{
			get
			{
				AnimationState state;
				m_states.TryGetValue( name, out state );
				return state;
			}
		}

		public bool isPlaying { get { return m_current != null && m_current.m_playing; } }

		public void AddClip( AnimationClip clip, string newName )
		{
			m_states[ newName ] = new AnimationState { name = newName, clip = clip };
		}

		// Starts the clip of that name from time 0; a clip already playing goes on where it is, and an
		// unknown name plays nothing.
		public bool Play( string animation )
		{
			AnimationState state = this[ animation ];
			if( state == null )
				return false;
			if( state.m_playing )
				return true;
			if( m_current != null )
				m_current.m_playing = false;
			m_current = state;
			state.time = 0f;
			state.m_playing = true;
			state.m_fresh = true;
			return true;
		}

		public void CrossFade( string animation )
		{
			Play( animation );
		}

		public bool IsPlaying( string name )
		{
			return isPlaying && m_current.name == name;
		}

		// Moves the playing clip on by deltaTime and sends the events it passes to this object.
		internal void Advance( float deltaTime )
		{
			AnimationState state = m_current;
			if( state == null || !state.m_playing )
				return;
			float from = state.time;
			bool fresh = state.m_fresh;
			bool loop = state.clip.wrapMode == WrapMode.Loop;
			state.m_fresh = false;
			state.time += deltaTime;
			if( !SendEvents( state, from, fresh, loop ? state.time : Math.Min( state.time, state.clip.length ) ) )
				return;
			if( state.time >= state.clip.length )
			{
				if( loop )
				{
					// A wrap starts the next pass: its events from the clip's start up to the new time go too.
					state.time -= state.clip.length;
					SendEvents( state, 0f, true, state.time );
				}
				else
					state.m_playing = false;
			}
		}

		// Sends the clip's events after from (or at it, where fresh) up to to; false once one has
		// started another clip.
		private bool SendEvents( AnimationState state, float from, bool fresh, float to )
		{
			foreach( AnimationEvent animationEvent in state.clip.m_events.ToArray() )
			{
				if( ( animationEvent.time > from || ( fresh && animationEvent.time == from ) ) && animationEvent.time <= to )
				{
					Engine.SendEvent( gameObject, animationEvent );
					if( m_current != state )
						return false;
				}
			}
			return true;
		}
	}
}
