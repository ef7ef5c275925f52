/*
 * Builds the start screen's inventory of one team's rare-garage cars, one cell per distinct car
 * id, and shows an empty marker when there are none. Init must run before Show, because Show reads
 * the cars Init collected.
 */
using UnityEngine;

public class TimeAttackStartLayer : RHMonoBehaviour
{
	public int TeamID;
	public ScrollViewGrid m_grid;
	public GameObject m_emptyObject;
	
	System.Collections.Generic.Dictionary<int, Car> m_dict = new System.Collections.Generic.Dictionary<int, Car> ();
	System.Collections.Generic.List<TimeAttackStartInventoryCell> m_cells = new System.Collections.Generic.List<TimeAttackStartInventoryCell> ();

	public void Init (System.Action<SelectMinicarInventoryCell> selectCallback)
	{	
		System.Collections.Generic.List<Car> cars = CarManager.Instance.GetCars (GarageType.Rare, TeamID);
		// Nightmare-team cars are ordered by StatGrade, highest first, so the dedup below keeps
		// the highest-graded car for each id.
		if( Config.CONST_NIGHTMARE_TEAM_ID == TeamID ){
			cars.Sort(delegate(Car xx, Car yy) { 
 
				if (xx.StatGrade < yy.StatGrade)
				{
				     return 1;
				}
				else if (xx.StatGrade > yy.StatGrade)
				{
				     return -1;
				}
				return 0;
			} );
		}
		
		// Only the first car seen for each Data.id is kept.
		for (int i=0; i<cars.Count; i++) {
			if (!m_dict.ContainsKey (cars [i].Data.id)) {
				m_dict.Add (cars [i].Data.id, cars [i]);
			}
		}
		
		cars.Clear ();
		
		System.Collections.Generic.List<Car> list = new System.Collections.Generic.List<Car> (m_dict.Values);

		// Sorted by CharacterID, then by Grade, both ascending.
		list.Sort (delegate(Car xx, Car yy) { 
			if( xx.Data.CharacterID < yy.Data.CharacterID ){
				return -1;
			}else if( xx.Data.CharacterID > yy.Data.CharacterID ){
				return 1;
			}
			else{

				if( xx.Data.Grade < yy.Data.Grade ){
					return -1;
				}else if( xx.Data.Grade > yy.Data.Grade ){
					return 1;
				}
			}
			
			return 0;
		} );

		for (int i=0; i<list.Count; i++) {
			TimeAttackStartInventoryCell cell = Util.CreateObject <TimeAttackStartInventoryCell>(m_grid.cacheTransform, m_grid.scrollViewItem, m_cells);
			
			if (cell) {
				cell.Show (list [i], selectCallback);
			}
		}
		
		m_grid.reposition ();
	}

	public void Show ()
	{
		cacheGameObject.SetActive (true);
		if (m_emptyObject) {
			// The empty marker shows only when Init collected no cars.
			m_emptyObject.SetActive (0 >= m_dict.Count);
		}
	}

	public void Hide ()
	{
		cacheGameObject.SetActive (false);
	}
}
