// Stands in for the host application's SDK: the Rendario value types the plug-in uses.
using System;

namespace Rendario.Types
{
    public struct PointD
    {
    }
}

namespace Rendario.Applications.Perseus.Base.Types
{
    /// <summary>
    /// Stage position; a record, so == and != compare values.
    /// </summary>
    public record Position(double X, double Y, double Z, double Rotation, double Tilt);

    public struct Length
    {
        public static Length Empty => default;
    }

    public class FovRectangle : Maps.Plugins.Interfaces.IFovRectangle
    {
    }

    public class EventArgs<T> : EventArgs
    {
    }

    public record struct Angle(double Degrees);
}
