// Stand-in for the Playtomic analytics and leaderboard service: its client and the service's server in
// one process, written from the callers in src/. Boards live in memory for the life of the process;
// the analytics calls are recorded in Playtomic.Recorded for the caller to read.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Playtomic_PlayerScore
{
	public string Name;
	public long Points;
}

public class Playtomic_Response
{
	public bool Success;
	public int ErrorCode;
	public string ErrorDescription;
	public int NumItems;
	public List<Playtomic_PlayerScore> Scores = new List<Playtomic_PlayerScore>();
}

public static class Playtomic
{
	public static readonly List<string> Recorded = new List<string>();
	private static bool m_started;

	public static void Initialize( long gameId, string guid, string apiKey )
	{
		m_started = true;
	}

	// Back to a service never started, with no boards and nothing recorded.
	public static void Reset()
	{
		m_started = false;
		Recorded.Clear();
		Leaderboards.m_boards.Clear();
		Leaderboards.m_responses.Clear();
	}

	public static class Log
	{
		public static void View() { Recorded.Add( "View" ); }
		public static void Play() { Recorded.Add( "Play" ); }
		public static void CustomMetric( string name, string group ) { Recorded.Add( "CustomMetric " + name + " " + group ); }
		public static void LevelCounterMetric( string name, string level ) { Recorded.Add( "LevelCounterMetric " + name + " " + level ); }
	}

	public static class GeoIP
	{
		public static void Lookup() { Recorded.Add( "GeoIP" ); }
	}

	public static class Link
	{
		public static void Open( string url, string name, string group ) { Recorded.Add( "Link " + url + " " + name + " " + group ); }
	}

	// Each request does its work when its IEnumerator is run and keeps its response under its action's
	// name. Flags that no caller gives a meaning to are accepted and ignored; every mode lists all time.
	public static class Leaderboards
	{
		internal static readonly Dictionary<string, List<Playtomic_PlayerScore>> m_boards = new Dictionary<string, List<Playtomic_PlayerScore>>();
		internal static readonly Dictionary<string, Playtomic_Response> m_responses = new Dictionary<string, Playtomic_Response>();

		public static Playtomic_Response GetResponse( string action )
		{
			Playtomic_Response response;
			m_responses.TryGetValue( action, out response );
			return response;
		}

		public static IEnumerator Save( string table, Playtomic_PlayerScore score, bool highest, bool unusedFlag, bool otherUnusedFlag )
		{
			m_responses[ "Save" ] = Answer( () => Board( table ).Add( score ) );
			yield break;
		}

		public static IEnumerator List( string table, bool highest, string mode, int page, int perPage, bool unusedFlag )
		{
			m_responses[ "List" ] = Listing( table, highest, page, perPage );
			yield break;
		}

		public static IEnumerator SaveAndList( string table, Playtomic_PlayerScore score, bool highest, string mode, int perPage, bool unusedFlag )
		{
			Playtomic_Response saved = Answer( () => Board( table ).Add( score ) );
			m_responses[ "SaveAndList" ] = saved.Success ? Listing( table, highest, 1, perPage ) : saved;
			yield break;
		}

		private static List<Playtomic_PlayerScore> Board( string table )
		{
			if( !m_boards.ContainsKey( table ) )
				m_boards[ table ] = new List<Playtomic_PlayerScore>();
			return m_boards[ table ];
		}

		// Requests made before Initialize fail.
		private static Playtomic_Response Answer( System.Action work )
		{
			if( !m_started )
				return new Playtomic_Response { ErrorCode = 1, ErrorDescription = "the service was not initialised" };
			work();
			return new Playtomic_Response { Success = true };
		}

		private static Playtomic_Response Listing( string table, bool highest, int page, int perPage )
		{
			Playtomic_Response response = Answer( () => { } );
			if( !response.Success )
				return response;
			List<Playtomic_PlayerScore> board = Board( table );
			IEnumerable<Playtomic_PlayerScore> ordered = highest ? board.OrderByDescending( s => s.Points ) : board.OrderBy( s => s.Points );
			response.Scores = ordered.Skip( ( page - 1 ) * perPage ).Take( perPage ).ToList();
			response.NumItems = board.Count;
			return response;
		}
	}
}
