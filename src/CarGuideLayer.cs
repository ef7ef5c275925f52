/*
 * Shows a guide to the cars of one garage type: Start fills the inventory cells from the car
 * table, selects the first car and wires the slider callbacks. Choosing a cell goes through
 * select(cell). It unselects the previous cell, hands the car data to select(data) and resets the
 * slider. select(data) shows the car info and calls Refresh, which sets the reward button and the
 * completed cover from the car's collection record. For the Rare type, a flow table maps each car
 * id to a list of car ids that the slider pages through. Finishing a slide selects that car's data
 * while the selected cell stays the same.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public class CarGuideLayer : RHMonoBehaviour 
{
	// ===========================================================
	// Fields
	// ===========================================================
	public GarageType type = GarageType.None;

	public	CarInfoUI			m_carInfoUI;
	public	CarGuideInventoryCell[]	m_cells;

	[Header("Reward")]
	public	dhUIButton			m_rewardButton;
	public	GameObject			m_rewardCompleteCoverObject;
	public	SkeletonAnimation	m_rewardEffectSpine;

	[Header("Scroll")]
	public	SliderScrollView	m_sliderScrollView;

	CarData					m_selectCarData;
	CarGuideInventoryCell	m_selectCell;
	Dictionary< int, List<int> >	m_rareCarFlowDict;

	// ===========================================================
	// Methods
	// ===========================================================
	void Start()
	{
		if( type == GarageType.Rare )
		{
			//연출용 테이블 만듦.
			m_rareCarFlowDict = CarTable.GetRareCarFlow();
		}

		bool is_first = false;
		List<CarData> list = CarTable.GetDataWithGarageType( type, true );

		for( int i = 0; i < list.Count; ++i )
		{
			// With more cars than cells, the extra cars are never shown.
			if( m_cells.Length <= i )
				break;

			// Cars missing from the flow table, and every car when the type is not Rare, get an
			// empty list instead of null.
			List<int> flow_id_list = new List<int>();
			if( m_rareCarFlowDict != null && m_rareCarFlowDict.ContainsKey( list[ i ].id ) == true )
			{
				flow_id_list = m_rareCarFlowDict[ list[ i ].id ];
			}

			m_cells[ i ].Show( list[ i ], delegate( CarGuideInventoryCell cell ) 
			{
				select( cell );
			} , flow_id_list );

			// is_first lets only the first shown car be selected, so the info panel starts filled.
			if( is_first == false )
			{
				is_first = true;
				select( m_cells[ i ] );
			}
		}

		if( m_sliderScrollView != null )
		{
			m_sliderScrollView.OnChange = delegate(int index, GameObject obj) {

				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "wheel_out" );

				if( m_selectCell != null && m_rareCarFlowDict.ContainsKey( m_selectCell.CarData.id ) && obj != null )
				{
					// index is the slider page and is used as a position in the selected car's
					// flow list; e.g. index 2 picks the third id in that list.
					CarData data = CarTable.GetData( m_rareCarFlowDict[ m_selectCell.CarData.id ][index] );
					if( data != null )
					{
						UISprite sprite = obj.GetComponent<UISprite>();
						if( sprite != null )
						{
							MRUtil.SetCarSpriteAtlas( sprite, data.AtlasNum );
							Util.SetUISpriteFileName( sprite, data.IconFileName, true );

							Collect record = RecordManager.Instance.GetCollectCar( data.id );
							// Uncollected cars are tinted nearly black, and the sprite's first
							// child is shown only for them.
							sprite.color = record != null ? Color.white : new Color( 0.1f, 0.1f, 0.1f, 1.0f );

							if( 0 < sprite.cachedTransform.GetChildCount() )
							{
								Transform child = sprite.cachedTransform.GetChild(0);
								if( child != null )
								{
									child.gameObject.SetActive( record == null );
								}
							}
						}
					}
				}

			};

			m_sliderScrollView.OnFInishedChange = delegate(int index)
			{
				if( m_selectCell != null )
				{
					if (m_rareCarFlowDict.ContainsKey(m_selectCell.CarData.id))
					{
						CarData data = CarTable.GetData(m_rareCarFlowDict[m_selectCell.CarData.id][index]);
						if (data != null)
						{
							// Only the car data changes here; m_selectCell is kept, so the slider
							// goes on paging the same flow list.
							select(data);
						}
					}
				}
			};
		}
	}

	void select( CarGuideInventoryCell cell )
	{
		// Tapping the already selected cell does nothing, so the slider is not reset by a repeat
		// tap.
		if( m_selectCell != cell )
		{
			if( m_selectCell != null )
			{
				m_selectCell.Unselect();
			}

			select( cell.CarData );

			m_selectCell = cell;

			if( cell != null )
			{
				cell.Select();
			}

			if( m_sliderScrollView != null )
			{
				m_sliderScrollView.Reset();
			}
		}
	}

	void select( CarData data )
	{
		// Reselecting the same data skips the info update and the refresh.
		if( m_selectCarData != data )
		{
			m_selectCarData = data;

			if( m_carInfoUI != null )
			{
				m_carInfoUI.Show( data );
			}

			Refresh();
		}
	}

	public void Refresh()
	{
		if( m_selectCarData != null )
		{
			Collect record = RecordManager.Instance.GetCollectCar( m_selectCarData.id );
			if( m_rewardCompleteCoverObject != null )
			{
				m_rewardCompleteCoverObject.SetActive( record != null && record.IsGainReward );
			}

			if( m_rewardButton != null )
			{
				m_rewardButton.SetValue( string.Format("{0}", m_selectCarData.CollectRewardDia ) );
				// The button is usable only when the car is collected, its record value is above
				// zero and its reward has not been taken.
				m_rewardButton.Enabled = record != null && 0 < record.Value && record.IsGainReward == false;
			}
		}
	}

	public void SetVisible( bool b )
	{
		cacheGameObject.SetActive( b );
	}

	public void onClickReward()
	{
		// Sound, refresh and effect run only when the record manager accepts the reward.
		if( m_selectCarData != null && RecordManager.Instance.OnRewardCollectCar( m_selectCarData ) == true )
		{
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy" );

			Refresh();

			if( m_selectCell != null )
			{
				m_selectCell.Refresh();
			}

			if( m_rewardEffectSpine != null )
			{
				m_rewardEffectSpine.gameObject.SetActive( true );
				// Re-initializing the skeleton lets the one-shot animation replay on each claim.
				m_rewardEffectSpine.Initialize( true );
				m_rewardEffectSpine.state.SetAnimation( 0, "animation", false );
			}
		}
	}
}
