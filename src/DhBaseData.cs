/*
 * Holds an Index and a float Value that only this class and its subclasses can set; nothing shown
 * here assigns them.
 */
using UnityEngine;

public class DhBaseData : Nullable
{
    #region MEMBER VARIABLES
    public DhBaseData() {}

    #endregion

    #region SAVE
    public int Index
    {
        get;
        protected set;
    }

    public float Value
    {
        get;
        protected set;
    }
    #endregion

    #region FUNCTION

    #endregion

    #region EVENT
    #endregion
}
