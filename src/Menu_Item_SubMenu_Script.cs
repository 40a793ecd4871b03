/*
 * Menu item that shows or hides a linked menu manager when one is set.
 */
using UnityEngine;

public class Menu_Item_SubMenu_Script : Menu_Item_Script 
{
	public Main_Menu_Script m_subMenuManager = null;

	public void ShowSubMenu( bool show )
	{
		if( m_subMenuManager == null )
			return;

		m_subMenuManager.ShowMenu( show );
	}
}
