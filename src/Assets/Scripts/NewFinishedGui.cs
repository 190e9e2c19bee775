/*
 * Runs the popup that lists newly finished matches. Init builds one NewFinishedData row per match.
 * Each row edits the shared matches list of selected match ids and calls onListChange. MarkAsRead
 * stores the selected ids as read and raises the static OnMarkAsRead event, which match-list rows
 * listen to, then removes the checked rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewFinishedGui : MonoBehaviour
{
	[SerializeField] private NewFinishedData m_dataPrefab;
	[SerializeField] private UIGrid m_dataGrid;
	[SerializeField] private UIButton m_button;
	[SerializeField] private UIToggle m_toggleAll;
	[SerializeField] private UIScrollView m_scroll;

	public static event System.Action< List<string> > OnMarkAsRead;

	private List<string> m_matchesID;
	/// <summary>
	/// Hands out the list itself, so the rows add and remove ids in place.
	/// </summary>
	public List<string> matches
	{
		set{ m_matchesID = value; }
		get{ return m_matchesID; }
	}

	public void Init( Match[] finished )
	{
		m_matchesID = new List<string>();
		for( int i = 0, l = finished.Length; i < l; i++ )
		{
			InstantiateData( finished[ i ] );
		}

		m_dataGrid.Reposition();
		m_scroll.ResetPosition();

		m_toggleAll.onChange.Add( new EventDelegate( ToggleAll ) );
	}

	/// <summary>
	/// The button is enabled only while at least one id is selected. Select-all is checked when
	/// every row is selected, for example 3 ids with 3 rows.
	/// </summary>
	public void onListChange()
	{
		int count = m_matchesID.Count;

		if( count <= 0 )
		{
			m_button.isEnabled = false;
		} else
		{
			m_button.isEnabled = true;
		}

		m_toggleAll.value = (count == m_dataGrid.GetChildList().Count ? true : false);
	}

	void OnDisable()
	{
		// Clears every subscriber of the static event, not only those added by this popup.
		OnMarkAsRead = null;

		List< Transform > children = m_dataGrid.GetChildList();
		foreach( Transform child in children )
		{
			Destroy( child.gameObject );
		}
	}

	public void MarkAsRead()
	{
		int count = m_matchesID.Count;

		if( count <= 0 )
		{
			Debug.LogWarning( "This shouldn't happen." );
		}

		for( int i = 0; i < count; i++ )
		{
			LinkedPlayerPrefs.AddString( "PP_NewMatchsFinished", m_matchesID[ i ] );
		}
		// Listeners receive the list that was just stored, and the next line swaps in a new list,
		// so the one they got is not changed later.
		if( OnMarkAsRead != null ) OnMarkAsRead( m_matchesID );

		m_matchesID = new List<string>();
		List < Transform > children = m_dataGrid.GetChildList();
		foreach( Transform child in children )
		{
			NewFinishedData d = child.GetComponent< NewFinishedData >();
			if( d.m_curToggle.value )
			{
				// Destroy takes effect at the end of the frame, so the repositioning below is
				// requested rather than done at once.
				Destroy( d.gameObject );
			}
		}

		// When every row was checked, nothing remains, so the popup closes.
		if( m_toggleAll.value )
		{
			GUIPopupManager.GetInstance().Hide();
		} else
		{
			m_dataGrid.repositionNow = true;
			m_scroll.ResetPosition();
		}
	}

	public void ToggleAll()
	{
		//da pra usar o valor de UIToggle.current pra fazer essa checagem, visto que todos os LastValues serao iguais
		bool shouldToggle = UIToggle.current.value;

		List< Transform > children = m_dataGrid.GetChildList();

		// With no rows there is nothing to toggle, and onListChange is not called.
		if( children == null || children.Count <= 0 )
			return;
		
		foreach( Transform child in children )
		{
			NewFinishedData d = child.GetComponent< NewFinishedData >();
			d.AddRemoveMatch( shouldToggle );
			d.m_curToggle.value = shouldToggle;
		}

		onListChange();
	}

	/// <summary>
	/// Reparenting keeps the world scale, so the local scale is reset to one under the grid.
	/// </summary>
	private void InstantiateData( Match match )
	{
		NewFinishedData d = Instantiate( m_dataPrefab ) as NewFinishedData;
		d.transform.parent = m_dataGrid.transform;
		d.transform.localScale = Vector3.one;
		d.Init( match, this );
	}
}
