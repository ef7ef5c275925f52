/*
 * Slot-sized car view: Show stores the car and draws its icon, grade stars and, for Random-stat
 * cars, a stat grade sprite, while Select, Unselect and SetVisibleExtraObject toggle optional
 * overlay objects.
 */
using UnityEngine;

public class CarUI : RHMonoBehaviour
{
	public UISprite m_carSprite;
	public GradeUI m_gradeUI;
	public UISprite m_statGradeSprite;
	public GameObject m_selectObject;
	public GameObject m_extraObject;

	protected Car m_car;

	public Car Car
	{
		get
		{
			return m_car;
		}
	}

	public virtual void Show(Car car)
	{
		// Stored even when null, so Car always reflects the last call, while the visuals change
		// only for a non-null car.
		m_car = car;

		if( car )
		{
			MRUtil.SetCarSpriteAtlas(m_carSprite, car.Data.AtlasNum);
			Util.SetUISpriteFileName(m_carSprite, car.Data.IconFileName, true);
			if( m_gradeUI )
			{
				m_gradeUI.Show(car.Data.Grade);
			}

			if (m_statGradeSprite)
			{
				m_statGradeSprite.cachedGameObject.SetActive(car.Data.CarStatsType == CarStatsType.Random);

				if (car.Data.CarStatsType == CarStatsType.Random)
				{
					Util.SetUISpriteFileName(m_statGradeSprite, MRUtil.GetCarStatGradeSpirteName(car.StatGrade), true);
				}
			}
		}
	}

	public void Select()
	{
		if( m_selectObject )
		{
			m_selectObject.SetActive(true);
		}
	}

	public void Unselect()
	{
		if( m_selectObject )
		{
			m_selectObject.SetActive(false);
		}
	}

	public void SetVisibleExtraObject(bool b)
	{
		if( m_extraObject )
		{
			m_extraObject.SetActive(b);
		}
	}
}
