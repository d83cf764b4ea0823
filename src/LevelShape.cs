/*
 * Holds the level's radius and raises OnShapeChanged whenever it is set, through SetRadius or the
 * Radius setter alike.
 */
using System;
using UnityEngine;

public struct ShapeIntersection
{
    public float distance;
    public Vector2 normal;

    public ShapeIntersection(float distance, Vector2 normal)
    {
        this.distance = distance;
        this.normal = normal;
    }
}

public class LevelShape
{
    private float mRadius;

    public event Action OnShapeChanged;

    public void SetRadius(float radius)
    {
        mRadius = radius;
        if (OnShapeChanged != null)
        {
            OnShapeChanged();
        }
    }

    public float Radius
    {
        get { return mRadius; }
        // The event fires even when the new value equals the old one.
        set { mRadius = value; if (OnShapeChanged != null) OnShapeChanged(); }
    }
}
