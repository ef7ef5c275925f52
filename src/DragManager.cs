/*
 * Drives the dragged-car visual and drop targeting. Starting a drag shows the drag object and the
 * sell area, ending it hides both, and GetNearDistanceDragSpot finds the slot a drop lands on.
 */
using UnityEngine;

public class DragManager : UI_Singleton<DragManager>
{
    [SerializeField]
    private CarSlot[] m_dragSpots;
    [SerializeField]
    private DragObject m_dragObject;

    /// <summary>
    /// Largest distance, in world units, at which a drop still snaps to a slot.
    /// </summary>
    private static float MAX_DISTANCE = 0.2f;

    private CarSlot m_selectCarSlot;

    public void ShowDragObject(CarSlot slot)
    {
        m_selectCarSlot = slot;
        if (m_dragObject)
        {
            m_dragObject.Show(slot);
        }
        GameUI.Instance.SetSellVisible(true);
    }
    /// <summary>
    /// Unlike ShowDragObject, leaves the sell area's visibility unchanged.
    /// </summary>
    public void ShowReturnAnimation(CarSlot slot, Vector3 pt)
    {
        m_selectCarSlot = slot;
        if (m_dragObject)
        {
            m_dragObject.ShowReturnAnimation(slot, pt);
        }
    }

    public void HideDragObject()
    {
        if (m_dragObject)
        {
            m_dragObject.Hide();
        }
        m_selectCarSlot = null;
        GameUI.Instance.SetSellVisible(false);
    }

    /// <summary>
    /// Only active slots of the same garage and team within MAX_DISTANCE count; the closest one
    /// wins, or null if none qualifies. Example: distances 0.15, 0.05 and 0.3 select the 0.05 slot.
    /// </summary>
    public CarSlot GetNearDistanceDragSpot(Vector3 pt, GarageType type, int teamID)
    {
        float nearDistance = 0.0f;
        CarSlot findSpot = null;
        for (int i = 0; i < m_dragSpots.Length; ++i)
        {
            if (m_dragSpots[i].cacheGameObject.activeSelf && m_dragSpots[i].Type == type && m_dragSpots[i].TeamID == teamID)
            {
                float curDistance = Vector3.Distance(pt, m_dragSpots[i].cacheTransform.position);
                if (!findSpot || nearDistance > curDistance)
                {
                    if (MAX_DISTANCE > curDistance)
                    {
                        nearDistance = curDistance;
                        findSpot = m_dragSpots[i];
                    }
                }
            }
        }
        return findSpot;
    }
}
