/*
 * Lets these objects be tested as a bool, true when non-null; Size2D adds a rectangle test.
 */
using UnityEngine;
using System;


public class Nullable
{
    public static implicit operator bool( Nullable o )
    {
        return o != null;
    }
}

public class Size2D : Nullable
{
    public float width;
    public float height;

    public Size2D( float width, float height )
    {
        this.width = width;
        this.height = height;
    }

    public bool Comprise( Vector3 pt )
    {
        // Inclusive on all sides, z ignored: with width 100 and height 50, (100, 50) is inside and
        // (-1, 0) is not.
        if ( 0 <= pt.x && 0 <= pt.y && width >= pt.x && height >= pt.y )
        {
            return true;
        }

        return false;
    }
}
