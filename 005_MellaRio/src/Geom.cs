/*
 * Static helpers converting angles between degrees and radians; the private constructor blocks
 * instances.
 */
using System;


internal class Geom
{
    private Geom() { }

    public static double DegreeToRadian(double degree)
    {
        return (Math.PI / 180) * degree;
    }

    public static double RadianToDegree(double radian)
    {
        return (180 / Math.PI) * radian;
    }
}
