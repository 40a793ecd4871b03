/*
 * Drives a keyboard- and mouse-navigable menu built from a list of Menu_Item_Script objects, and
 * turns item activations into scene loads, a cutscene, resuming from pause or quitting. Start
 * selects the first item and subscribes to each item's clicked, selected and unselected delegates.
 * Update moves m_selectedIndex with the arrow keys and activates the item on Enter, while item
 * events flow back into OnMenuItemSelected and OnItemClicked. The selected index drives the arrow,
 * the highlight colour and the marker height together. A menu linked through m_subMenu and a sub
 * menu linked back through m_parentMenu take turns being shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class Main_Menu_Script : MonoBehaviour 
{
	public enum StartGameType
	{
		LoadLevel = 0,
		StartCutscene
	};

	public List< Menu_Item_Script > m_menuItems = new List< Menu_Item_Script >();
	public StartGameType m_startGameType;
	public bool m_isMainGameMenu = true;
	public List< float > m_markerPositionY = new List< float >();
	public float m_markerFlickTime = 0.5f;
	public AudioSource m_backgroundMusic;
	public string m_playSceneName = string.Empty;
	public string m_aboutSceneName = string.Empty;
	public string m_souvenirsSceneName = string.Empty;
	public string m_mainMenuSceneName = string.Empty;
	public string m_scoreSceneName = string.Empty;
	public string m_levelSelectSceneName = string.Empty;
	public Cutscene_Script m_cutsceneScript = null;
	public GameObject m_menuItemMarker = null;
	public GameObject m_menuItemMarkerRender = null;
	public Score_Manager_Script m_scoreManager = null;
	public Score_Screen_Script m_scoreScreenScript = null;
	public Main_Menu_Script m_subMenu = null;
	public Main_Menu_Script m_parentMenu = null;
	public Username_Script m_usernameScript = null;
		
	//private variables
	private bool m_menuIsActive = true;
	/// <summary>
	/// -1 means nothing is selected yet, and Update ignores keys until Start or a selection event
	/// sets a real index.
	/// </summary>
	private int m_selectedIndex = -1;
	/// <summary>
	/// Holds the Time.time of the last marker toggle or of the last ShowMenu(true), and the blink
	/// interval is measured from it.
	/// </summary>
	private float m_markerTimer = 0f;
	/// <summary>
	/// Set when a PlayGame or LevelSelect action starts, it stops all further key handling and
	/// clicks so a scene load is not triggered twice.
	/// </summary>
	private bool m_disableAll = false;

	/// <summary>
	/// Shared by every menu instance, and StartPlaytomic returns at once when it is false.
	/// </summary>
	private static bool m_playtomicEnabled = true;
	public static bool IsPlaytomicEnabled { get { return m_playtomicEnabled; } }	
	public static void StartPlaytomic()
	{		
		if(!m_playtomicEnabled)
			return;
		Playtomic.Initialize( 0L, "YOUR_PLAYTOMIC_GUID", "YOUR_PLAYTOMIC_API_KEY" );
		Playtomic.Log.View();		
		Playtomic.GeoIP.Lookup();
				
		m_playtomicEnabled = true;
	}

	/// <summary>
	/// Shows or hides every item, its collider and the marker, and sets whether this menu reacts to
	/// input; disabled colliders also stop mouse events from reaching the items.
	/// </summary>
	public void ShowMenu( bool show )
	{
		m_menuIsActive = show;

		foreach( Menu_Item_Script menuItem in m_menuItems )
		{			
			//renderer may not exist if a menu item renders children menu items or directly renders the submenu
			// Group items have no renderer of their own, so only the enabled flag and the collider
			// are toggled for them.
			if( menuItem.renderer != null )
				menuItem.renderer.enabled = show;

			// Items check this flag in their mouse handlers, so the items of a hidden menu ignore
			// hovering and clicking.
			menuItem.EnabledMenuItem = show;

			//enable or disable the box collider
			BoxCollider coll = menuItem.GetComponent< BoxCollider >();
			if( coll )
			{
				coll.isTrigger = show;
				coll.enabled = show;
			}
		}

		if( m_menuItemMarkerRender != null )
			m_menuItemMarkerRender.renderer.enabled = show; 

		if( show )
			m_markerTimer = Time.time;

		//make sure the selected index is valid
		if( m_selectedIndex > -1 && m_selectedIndex < m_menuItems.Count )
		{
			SetMenuItemArrow( m_menuItems[ m_selectedIndex ] );
			// Colour highlighting is skipped for a single-item menu, which instead reverts its
			// colour in OnMenuItemUnSelected.
			if( m_menuItems.Count > 1 )
				m_menuItems[ m_selectedIndex ].SetColour( true );
		}
	}

	public bool IsEnabled()
	{
		return m_menuIsActive;
	}

	public void EnableMenu( bool enabled )
	{
		m_menuIsActive = enabled;
	}

	public void SelectFirstMenuItem()
	{
		if( m_menuItems.Count == 0 )
			return;

		// The old item is deselected first so it shrinks back and loses its selected state before
		// the first item takes over.
		if( m_selectedIndex >= 0 )
			m_menuItems[ m_selectedIndex ].SelectMenuItem( false );
		
		m_selectedIndex = 0;
		m_menuItems[ m_selectedIndex ].SelectMenuItem( true );
		ChangeMarkerPosition();
	}

	// Use this for initialization
	void Start () 
	{
		// At startup the sub menu is hidden and this menu is shown, so only the top menu is
		// visible.
		if( m_subMenu != null )
		{
			m_subMenu.ShowMenu( false );
			ShowMenu( true );
		}

		if( m_isMainGameMenu )
			StartPlaytomic();

		if( m_menuItems.Count > 0 )
		{
			m_selectedIndex = 0;
			m_menuItems[ m_selectedIndex ].SelectMenuItem( true );

			if( m_menuItems.Count > 1 )
				m_menuItems[ m_selectedIndex ].SetColour( true );

			SetMenuItemArrow( m_menuItems[ m_selectedIndex ] );
		}

		//attach to events
		foreach( Menu_Item_Script child in m_menuItems )
		{
			child.m_onItemClicked	+= new Menu_Item_Script.OnMouseEvent( OnItemClicked );
			child.m_onSelected		+= new Menu_Item_Script.OnMouseEvent( OnMenuItemSelected );
			child.m_onUnselected	+= new Menu_Item_Script.OnMouseEvent( OnMenuItemUnSelected );
		}
	}

	void OnMouseUp()
	{

	}

	// Update is called once per frame
	void Update () 
	{
		if( m_disableAll )
			return;

		// A hidden sub menu shows its parent again on its next frame, which is how BackToMainMenu
		// returns to the parent even though it only hides the sub menu.
		if( m_parentMenu != null && !m_menuIsActive )
		{
			if( !m_parentMenu.IsEnabled() )
				m_parentMenu.ShowMenu( true );

			return;
		}

		if( m_menuIsActive == false || m_menuItems.Count == 0 )
			return;

		if( m_selectedIndex < 0 )
			return;

		if( Input.GetKeyUp( KeyCode.DownArrow ) ) 
		{
			// Selection wraps around: with three items, Down from index 2 goes to 0 and Up from 0
			// goes to 2.
			m_selectedIndex++;
			if( m_selectedIndex >= m_menuItems.Count )
				m_selectedIndex = 0;

			SetMenuItemsHoverState();
		}
		else if( Input.GetKeyUp( KeyCode.UpArrow ) ) 
		{
			m_selectedIndex--;
			if( m_selectedIndex < 0 )
				m_selectedIndex = m_menuItems.Count - 1;
									
			SetMenuItemsHoverState();
		}
		else if( Input.GetKeyUp( KeyCode.KeypadEnter ) || Input.GetKeyUp( KeyCode.Return ) ) 
		{
			m_menuItems[ m_selectedIndex ].ActivateMenuItem();
		}

		//handle flicking of arrows or marker
		if( m_menuItemMarker != null && m_menuItemMarkerRender != null )
		{
			float markerDelta		 = Time.time - m_markerTimer;
			// The marker renderer is toggled once every m_markerFlickTime seconds, which gives 0.5
			// s on and 0.5 s off with the default value.
			if( markerDelta > m_markerFlickTime )
			{
				bool markerActive =  m_menuItemMarkerRender.renderer.enabled;
				m_menuItemMarkerRender.renderer.enabled = !markerActive;
				m_markerTimer = Time.time;
			}
		}

	}

	/// <summary>
	/// Selecting the chosen item fires its m_onSelected delegate, so OnMenuItemSelected updates the
	/// arrow and colour, while every other item is unselected.
	/// </summary>
	void SetMenuItemsHoverState()
	{
		//set this item as moused over
		foreach( Menu_Item_Script child in m_menuItems )
		{
			bool mousedOver		= child == m_menuItems[ m_selectedIndex ];
			child.SelectMenuItem( mousedOver );
		}

		ChangeMarkerPosition();
	}

	void SetMenuItemArrow( Menu_Item_Script menuItem )
	{
		//turn off all other sub menu item arrows
		foreach( Menu_Item_Script child in m_menuItems )
		{
			if( child.m_arrow != null )
				child.m_arrow.renderer.enabled = false;
		}

		//turn on the one
		if( menuItem.m_arrow != null )
			menuItem.m_arrow.renderer.enabled = m_menuIsActive;
	}

	void OnMenuItemSelected( Menu_Item_Script menuItem )
	{	
		// Items are matched by GameObject name, so two items with the same name resolve to the
		// first one; when no name matches, FindIndex returns -1 and the last item is chosen.
		int selectedIndex = m_menuItems.FindIndex( delegate( Menu_Item_Script item) { return item.name == menuItem.name; } );
		if( selectedIndex >= m_menuItems.Count )
			m_selectedIndex = 0;
		else if( selectedIndex < 0 )
			m_selectedIndex = m_menuItems.Count - 1;
		else
			m_selectedIndex = selectedIndex;

		SetMenuItemArrow( menuItem );
		ChangeMarkerPosition();

		//unselect all other items except this one
		foreach( Menu_Item_Script child in m_menuItems )
		{
			// Only the hovered item keeps the hover colour, and the rest revert to their initial
			// colour.
			child.SetColour( child == menuItem );

			if( child == menuItem )
				continue;

			child.SelectMenuItem( false );
		}
	}

	void OnMenuItemUnSelected( Menu_Item_Script menuItem )
	{
		//on last remaining item on menu so change the colour back
		if( m_menuItems.Count == 1 )
			menuItem.SetColour( false );
	}

	void ChangeMarkerPosition()
	{
		// The marker moves only when there is exactly one Y value per item, and its X and Z stay
		// unchanged.
		if( m_menuItemMarker != null && m_markerPositionY.Count == m_menuItems.Count )
		{
			float posY = m_markerPositionY[ m_selectedIndex ];
			m_menuItemMarker.transform.position = new  Vector3( m_menuItemMarker.transform.position.x, posY, m_menuItemMarker.transform.position.z );
		}
	}

	void OnItemClicked( Menu_Item_Script menuItem )
	{
		// Hidden menus ignore clicks, so an item of a hidden parent menu or sub menu cannot
		// trigger an action.
		if( menuItem == null || !m_menuIsActive )
			return;

		if( m_disableAll )
			return;

		if( m_usernameScript != null )
			m_usernameScript.Show = false;

		switch( menuItem.m_menuAction )
		{
		case Menu_Item_Script.MenuAction.PlayGame:
			m_disableAll = true;

			if( m_scoreManager != null )
			{
				m_scoreManager.RestartLevel();
				Game_Manager_Script.Variations = 0;
			}			
            
			if (m_playtomicEnabled)
			{
				Playtomic.Log.Play();
			}
			
			// In StartCutscene mode the cutscene script takes over instead of a scene load.
			if( m_startGameType == StartGameType.LoadLevel )
			{
				LoadScene( m_playSceneName, "Play Game" );
			}
			else if( m_cutsceneScript != null )
			{
				m_cutsceneScript.StartCutscene();
			}
			
			break;

		case Menu_Item_Script.MenuAction.Score:
			LoadScene( m_scoreSceneName, "Score" );
			break;

		case Menu_Item_Script.MenuAction.About:
			LoadScene( m_aboutSceneName, "About" );
			break;

		case Menu_Item_Script.MenuAction.LevelSelect:
			m_disableAll = true;

			// An item's own scene name takes precedence over the menu-wide level select scene.
			if( string.IsNullOrEmpty( menuItem.m_sceneName ) )
			{
				if( !string.IsNullOrEmpty( m_levelSelectSceneName ) )
					LoadScene( m_levelSelectSceneName, "Level Select" );
			}
			else
			{
				LoadScene( menuItem.m_sceneName, "Level Select" );
			}

			break;

		case Menu_Item_Script.MenuAction.Souvenirs:
			LoadScene( m_souvenirsSceneName, "Souvenirs" );
			break;

		case Menu_Item_Script.MenuAction.Exit:
			Application.Quit();
			break;

		case Menu_Item_Script.MenuAction.MainMenu:
			if( m_scoreManager != null )
			{
				m_scoreManager.RestartLevel();
				Game_Manager_Script.Variations = 0;
			}
			LoadScene( m_mainMenuSceneName, "Main Menu" );
			break;

		case Menu_Item_Script.MenuAction.NextSceneFromScore:
			if( m_scoreScreenScript != null )
			{
				string sceneName = m_scoreScreenScript.GetNextSceneName();
				LoadScene( sceneName, "From Score Screen" );
			}
			break;

		case Menu_Item_Script.MenuAction.LevelSelectSubMenu:
			// Control is handed to the sub menu, and its first item is selected so keyboard
			// navigation starts from the top.
			if( m_subMenu != null )
			{
				if( m_usernameScript != null )
					m_usernameScript.Show = true;

				ShowMenu( false );
				m_subMenu.ShowMenu( true );
				m_subMenu.SelectFirstMenuItem();
			}
			break;

		case Menu_Item_Script.MenuAction.BackToMainMenu:
			if( m_usernameScript != null )
				m_usernameScript.Show = false;
			ShowMenu( false );
			break;

		case Menu_Item_Script.MenuAction.Pause:
			if( menuItem.m_pauseScript != null )
				menuItem.m_pauseScript.Resume();
			break;

		case Menu_Item_Script.MenuAction.GoToMainMenuFromPause:
			// The pause state of frozen time and paused audio is undone before leaving, because
			// Time.timeScale and AudioListener.pause are global and persist across scene loads.
			Time.timeScale = 1f;
			AudioListener.pause = false;
			
			if( m_scoreManager != null )
			{
				m_scoreManager.RestartLevel();
				Game_Manager_Script.Variations = 0;
			}

			if( !string.IsNullOrEmpty( menuItem.m_sceneName ) )
				LoadScene( menuItem.m_sceneName, "Level Select" );

			break;

		default:
			Debug.LogWarning( "Menu_Item_Script::OnItemClicked menu item doesn't have a valid action" );
			break;
		}
	}

	void LoadScene( string sceneName, string menu )
	{
		// An empty name only logs a warning naming the menu action, and the current scene stays
		// loaded.
		if( string.IsNullOrEmpty( sceneName ) )
		{
			string message = string.Format( "Main_Menu_Script::OnItemClicked {0} was selected but no scene name was specified. Please check your main menu script variables.", menu );
			Debug.LogWarning( message );
			return;
		}

		Application.LoadLevel( sceneName );
	}
}
