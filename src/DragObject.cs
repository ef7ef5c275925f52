/*
 * Shows the icon of a car dragged from a CarSlot and, on mouse release, decides what the drop
 * does. A drop near the selected track's start tries to put the car on the track; a drop near the
 * sell area asks for confirmation and then sells; otherwise the nearest drag spot takes the car by
 * moving, merging or swapping. A refused drop animates the icon back to its slot and asks
 * DragManager to hide it on arrival, while an accepted drop hides it at once. m_slot marks an
 * active drag and m_isReturnAction blocks drop handling during the return.
 */
using UnityEngine;

public class DragObject : RHMonoBehaviour
{
    public UISprite[] m_carIconSprites;

    public dhDragScriptUpdate m_dhDragScriptUpdate;

    public Camera m_ingameCamera;


    private CarSlot m_slot;
    private CarSlot m_sellCarSlot;

    private bool m_isReturnAction = false;

    #region FUNCTION - Public
    public void Show(CarSlot slot)
    {
        m_isReturnAction = false;
        m_slot = slot;

        if (slot && slot.car)
        {
            cacheGameObject.SetActive(true);

            // Only the sprite whose index equals the car's AtlasNum gets the icon and stays
            // visible; an AtlasNum outside the array hides them all.
            for (int i = 0; i < m_carIconSprites.Length; i++)
            {
                if (slot.car.Data.AtlasNum == i)
                {
                    Util.SetUISpriteFileName(m_carIconSprites[i], slot.car.Data.IconFileName, true);
                    m_carIconSprites[i].cachedTransform.localScale = Vector3.one * slot.car.Data.IconScale;
                }

                m_carIconSprites[i].cachedGameObject.SetActive(slot.car.Data.AtlasNum == i);
            }
        }

        if (m_dhDragScriptUpdate)
            m_dhDragScriptUpdate.Play();
    }

    public void ShowReturnAnimation(CarSlot slot, Vector3 pt)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "car_return");

        m_isReturnAction = true;
        // The return animation starts from pt and moves toward the slot in Update.
        cacheTransform.position = pt;
        
        m_slot = slot;

        if (slot && slot.car)
        {
            cacheGameObject.SetActive(true);

            for (int i = 0; i < m_carIconSprites.Length; i++)
            {
                if (slot.car.Data.AtlasNum == i)
                {
                    Util.SetUISpriteFileName(m_carIconSprites[i], slot.car.Data.IconFileName, true);
                    m_carIconSprites[i].cachedTransform.localScale = Vector3.one * slot.car.Data.IconScale;
                }

                m_carIconSprites[i].cachedGameObject.SetActive(slot.car.Data.AtlasNum == i);
            }
        }
    }

    public void Hide()
    {
        m_slot = null;
        cacheGameObject.SetActive(false);
    }
    #endregion

    #region FUNCTION - Private
    private void sellCar()
    {
        // Uses the slot captured when the sell popup opened rather than m_slot, which Show can
        // reassign before confirmation.
        if (m_sellCarSlot)
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy");

            DH_Singleton<QuestManager>.Instance.AddQuestValue(QuestType.CarSell, 1, m_sellCarSlot.car.Data.id);
            DH_Singleton<AchievementManager>.Instance.AddAchievementValue(AchievementType.CarSell, 1);

            // Reads the sell price and id from the slot's car before the car is removed and the
            // slot cleared.
            UI_Singleton<GameUI>.Instance.ShowSellCoinEffect(m_sellCarSlot.car.Data.SellGold);
            Wealth.Instance.AddGold(m_sellCarSlot.car.Data.SellGold);

            DH_Singleton<CarManager>.Instance.RemoveCar(m_sellCarSlot.car);
            m_sellCarSlot.Clear();
            m_sellCarSlot.Refresh();

            UIRoot.Broadcast("RefreshDropCarBox");
        }
    }
    #endregion



    #region UNITY
    void Update()
    {
        if (m_isReturnAction && m_slot)
        {            
            // Moves at 5 world units per second; the arrival test uses Vector2 distance, ignoring
            // z, with a 0.1 threshold.
            cacheTransform.position = Vector3.MoveTowards(cacheTransform.position, m_slot.cacheTransform.position, Time.deltaTime * 5f);

            if (0.1f > Vector2.Distance(cacheTransform.position, m_slot.cacheTransform.position))
            {
                m_isReturnAction = false;

                UI_Singleton<DragManager>.Instance.HideDragObject();
            }
        }

        // Drop handling runs only while a slot is being dragged and no return is animating.
        if (Input.GetMouseButtonUp(0) && m_slot && !m_isReturnAction)
        {
            // check true means the drop is refused and the icon flies back.
            bool check = false;

            if (UI_Singleton<GameLayer>.Instance.SelectTrackObject && UI_Singleton<GameLayer>.Instance.SelectTrackObject.IsNearDistanceStartingPoint(m_ingameCamera, cacheTransform.position))
            {
                if (UI_Singleton<GameLayer>.Instance.PlayCar(m_slot.car, true))
                {
                    m_slot.car.SetStatus(CarStatus.Play);
                    m_slot.Refresh();

                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "car_start");

                    check = false;
                }
                else
                {
                    check = true;

                    // The track refused the car, so the user is warned and the icon returns.
                    UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("AlertWarningTrackSlot"));
                }
            }
            else if (UI_Singleton<GameUI>.Instance.IsNearDistanceSell(cacheTransform.position))
            {
                m_sellCarSlot = m_slot;

                WarningPopupData data = new WarningPopupData(LangPack.Get("WarningSellCar"), "SELL");
                PopupUI.ShowPopup(PopupType.WarningPopup, data, () =>
                {
                    sellCar();
                    m_sellCarSlot = null;
                });

                // The sell branch always sends the icon back, since the sale itself waits for the
                // popup.
                check = true;
            }
            else
            {
                // Only spots matching the slot's type and the car's team are candidates.
                CarSlot spot = UI_Singleton<DragManager>.Instance.GetNearDistanceDragSpot(cacheTransform.position, m_slot.Type, m_slot.car.Data.TeamID);

                // The target must exist, differ from the source and be unlocked; otherwise the
                // icon returns.
                if (spot && spot != m_slot && spot.isLock == false)
                {
                    check = false;

                    if (spot.isEmpty)
                    {
                        spot.SetCar(m_slot.car);
                        m_slot.Clear();

                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_iron");
                    }
                    else if (spot.car && spot.car.Status != CarStatus.Play)
                    {
                        // check merge
                        if (m_slot.car.Data.id == spot.car.Data.id)
                        {
                            // Equal car ids mean a merge; if GarageUI refuses it, the icon
                            // returns.
                            if (UI_Singleton<GarageUI>.Instance.MergeCar(spot, m_slot))
                            {

                            }
                            else
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_iron");

                            // set
                            Car target = spot.car;

                            // Different cars swap slots through the temporary target.
                            spot.SetCar(m_slot.car);
                            m_slot.SetCar(target);
                        }
                    }
                    else
                    {
                        // A spot holding a car on the track cannot accept the drop.
                        check = true;
                    }

                    // Saves after any drop onto a valid spot, including a refused merge.
                    DH_Singleton<CarManager>.Instance.SaveCarData();
                }
                else
                {
                    check = true;
                }
            }

            if (check)
            {
                // return
                m_isReturnAction = true;
                // Ends the drag script before the return animation starts.
                if (m_dhDragScriptUpdate)
                    m_dhDragScriptUpdate.End();

                if (m_slot)
                {
                    m_slot.Refresh();
                }

                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "car_return");
            }
            else
            {
                // Accepted drops hide the icon immediately instead of animating back.
                UI_Singleton<DragManager>.Instance.HideDragObject();
            }
        }
    }
    #endregion

    #region EVENT
	#endregion
}
