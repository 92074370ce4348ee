/*
 * Holds a mutable frame made of a position, a forward vector and an up vector, starting at the
 * origin facing +Z with +Y up. The setters replace each part independently, with no normalization
 * and no check that forward and up are perpendicular. Duplicate, which Clone wraps for ICloneable,
 * assigns the three fields into a new instance.
 */
using System;

internal sealed class OrientationVectors : ICloneable {

    #region Fields
    private Point3D position;
    private Vector3 forward;
    private Vector3 up;
    #endregion

    #region Properties

    public Point3D Position
    {
        get
        {
            return position;
        }
    }

    public Vector3 Forward
    {
        get
        {
            return forward;
        }
    }

    public Vector3 Up
    {
        get
        {
            return up;
        }
    }

    #endregion

    #region Constructors

    public OrientationVectors()
    {
        position = new Point3D(0, 0, 0);
        forward = new Vector3(0, 0, 1);
        up = new Vector3(0, 1, 0);
    }

    #endregion

    #region Methods

    public void SetPosition(Point3D value)
    {
        position = value;
    }

    public void SetForward(Vector3 value)
    {
        forward = value;
    }

    public void SetUp(Vector3 value)
    {
        up = value;
    }

    public object Clone()
    {
        return Duplicate();
    }

    public OrientationVectors Duplicate()
    {
        OrientationVectors copy = new OrientationVectors();
        copy.position = position;
        copy.forward = forward;
        copy.up = up;
        return copy;
    }

    #endregion
}
