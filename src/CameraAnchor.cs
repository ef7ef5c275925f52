/*
 * Places the object at the point on the camera's view chosen by side, once in Start.
 */
using UnityEngine;

public class CameraAnchor : RHMonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    }

    public Camera m_camera;

    public Side side = Side.Center;

    #region UNITY
    void Start()
    {
        if(m_camera)
        {
            Vector3 pt = Vector3.zero;

            if(side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight)
            {
                pt.y = -1;
            }
            else if (side == Side.Top || side == Side.TopLeft || side == Side.TopRight)
            {
                pt.y = 1;
            }

            if (side == Side.Left || side == Side.BottomLeft || side == Side.TopLeft)
            {
                pt.x = -1;
            }

            if (side == Side.Right || side == Side.BottomRight || side == Side.TopRight)
            {
                pt.x = 1;
            }

            // pt holds -1, 0 or 1 per axis, and pt*0.5+0.5 maps that to viewport 0, 0.5 or 1:
            // TopRight (1,1) becomes (1,1), Center becomes (0.5,0.5). Viewport z is 0, the
            // distance from the camera.
            cacheTransform.position = m_camera.ViewportToWorldPoint(pt * 0.5f + new Vector3(0.5f, 0.5f, 0f));
        }       
    }
    #endregion
}
