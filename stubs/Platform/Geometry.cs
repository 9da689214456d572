// Stand-in for the host platform's model-side geometry and brushes.
using System;

namespace NationalInstruments.Core
{
    /// <summary>A rectangle of a model, in panel units.</summary>
    public struct SMRect : IEquatable<SMRect>
    {
        public SMRect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public float Right => X + Width;

        public float Bottom => Y + Height;

        /// <summary>Grows this rectangle to hold <paramref name="other"/>.</summary>
        public void Union(SMRect other)
        {
            var left = Math.Min(X, other.X);
            var top = Math.Min(Y, other.Y);
            var right = Math.Max(Right, other.Right);
            var bottom = Math.Max(Bottom, other.Bottom);
            X = left;
            Y = top;
            Width = right - left;
            Height = bottom - top;
        }

        public bool Equals(SMRect other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is SMRect other && Equals(other);

        public override int GetHashCode() => (X, Y, Width, Height).GetHashCode();

        public static bool operator ==(SMRect a, SMRect b) => a.Equals(b);

        public static bool operator !=(SMRect a, SMRect b) => !a.Equals(b);

        public override string ToString() => $"{X},{Y},{Width},{Height}";

        /// <summary>The empty rectangle, which contains no point.</summary>
        public static SMRect EmptySMRect => new SMRect(float.PositiveInfinity, float.PositiveInfinity, float.NegativeInfinity, float.NegativeInfinity);

        public bool Contains(SMPoint point) => point.X >= X && point.X <= X + Width && point.Y >= Y && point.Y <= Y + Height;

        /// <summary>The rectangle grown by the amounts on each side.</summary>
        public SMRect Inflated(float width, float height) => this == EmptySMRect ? this : new SMRect(X - width, Y - height, Width + 2 * width, Height + 2 * height);
    }

    public struct SMPoint
    {
        public SMPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }

        public float Y { get; }
    }

    public static class SMRectExtensions
    {
        public static SMPoint TopLeft(this SMRect rect) => new SMPoint(rect.X, rect.Y);

        public static SMRect OffsetBy(this SMRect rect, SMPoint offset) => new SMRect(rect.X + offset.X, rect.Y + offset.Y, rect.Width, rect.Height);
    }

    /// <summary>A colour of a model, as ARGB.</summary>
    public struct SMColor
    {
        public SMColor(uint argb)
        {
            Argb = argb;
        }

        public uint Argb { get; }

        public static SMColor FromUInt32(uint argb) => new SMColor(argb);

        public override string ToString() => $"#{Argb:X8}";

        public static implicit operator System.Windows.Media.Color(SMColor color) =>
            System.Windows.Media.Color.FromArgb((byte)(color.Argb >> 24), (byte)(color.Argb >> 16), (byte)(color.Argb >> 8), (byte)color.Argb);

        public static implicit operator SMColor(System.Windows.Media.Color color) =>
            new SMColor(((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B);
    }

    public static class SMColors
    {
        public static readonly SMColor Transparent = new SMColor(0x00FFFFFF);

        public static readonly SMColor GrayLight = new SMColor(0xFFC8C8C8);
    }

    /// <summary>A brush of a model.</summary>
    public abstract class SMBrush
    {
        /// <summary>Takes a WPF brush over; only a solid colour is kept.</summary>
        public static SMBrush FromBrush(System.Windows.Media.Brush brush) =>
            brush is System.Windows.Media.SolidColorBrush solid
                ? new SMSolidColorBrush(new SMColor(((uint)solid.Color.A << 24) | ((uint)solid.Color.R << 16) | ((uint)solid.Color.G << 8) | solid.Color.B))
                : null;
    }

    public static class SMBrushExtensions
    {
        /// <summary>The WPF brush of the same colour (kept out of the brush types, so that they load where WPF does not).</summary>
        public static System.Windows.Media.Brush ToBrush(this SMBrush brush) =>
            brush is SMSolidColorBrush solid ? new System.Windows.Media.SolidColorBrush(solid.Color) : null;
    }

    public class SMSolidColorBrush : SMBrush
    {
        public SMSolidColorBrush(SMColor color)
        {
            Color = color;
        }

        public SMColor Color { get; }

        public override bool Equals(object obj) => obj is SMSolidColorBrush other && other.Color.Argb == Color.Argb;

        public override int GetHashCode() => Color.Argb.GetHashCode();

        public override string ToString() => Color.ToString();
    }
}
