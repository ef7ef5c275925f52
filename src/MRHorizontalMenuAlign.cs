/*
 * Lays menu items out left to right, giving the selected item a wider slot at full scale while the
 * others are scaled to 0.8.
 */
using UnityEngine;

public class MRHorizontalMenuAlign : MonoBehaviour
{
	public Transform[] m_trans;


    #region MEMBER VARIABLES
    public float DefaultWidth;
    public float SelectWidth;
    public float Interval;
    #endregion

    #region FUNCTION - Public
    public void Reposition(int selectIndex)
    {
        float pos = 0;

        for (int i = 0; i < m_trans.Length; i++)
        {
            Vector3 tPos = m_trans[i].localPosition;
            tPos.x = pos;
            m_trans[i].localPosition = tPos;
            
            // Each item sits at the running offset, then the offset grows by its width plus
            // Interval: with DefaultWidth 100, SelectWidth 150, Interval 10 and index 0 selected,
            // the x positions are 0, 160 and 270.
            pos += (selectIndex == i ? SelectWidth : DefaultWidth) + Interval;
            m_trans[i].localScale = Vector3.one * (selectIndex == i ? 1.0f : 0.8f);
        }
    }
    #endregion

    #region FUNCTION - Private
    #endregion

    #region UNITY
    void Start()
    {
        // The first item starts selected.
        Reposition(0);
	}
    #endregion
}
