/*
 * Value type for pan, tilt and zoom speeds, where an axis of zero counts as not specified and the
 * all-zero default is Empty. Multiplication scales each axis by the matching axis of the other
 * speed, and equality compares all three axes.
 */
using System;

namespace VMSManagedDevices.Onvif
{
	internal struct PtzSpeed : IEquatable<PtzSpeed>
    {
	    public static readonly PtzSpeed Empty;

	    public double Pan { get; set; }

	    public double Tilt { get; set; }

	    public double Zoom { get; set; }

	    public bool IsEmpty => this == Empty;

		/// <summary>
		/// For example, (0.5, 1, 0) * (0.8, 0.5, 1) gives (0.4, 0.5, 0).
		/// </summary>
		public static PtzSpeed operator*(PtzSpeed a, PtzSpeed b)
		{
			return new PtzSpeed
			{
				Pan = a.Pan * b.Pan,
				Tilt = a.Tilt * b.Tilt,
				Zoom = a.Zoom * b.Zoom
			};
		}

		public bool IsPanSpecified => Pan != 0d;

		public bool IsTiltSpecified => Tilt != 0d;

		public bool IsZoomSpecified => Zoom != 0d;

		public static bool operator==(PtzSpeed a, PtzSpeed b)
		{
			return a.Pan == b.Pan && a.Tilt == b.Tilt && a.Zoom == b.Zoom;
		}

		public static bool operator!=(PtzSpeed a, PtzSpeed b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is PtzSpeed && Equals((PtzSpeed)obj);
		}

		public bool Equals(PtzSpeed other)
		{
			// Unlike ==, double.Equals treats NaN as equal to NaN, so a speed with a NaN axis
			// equals itself here but not under ==.
			return Pan.Equals(other.Pan) && Tilt.Equals(other.Tilt) && Zoom.Equals(other.Zoom);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines the axes by multiplying by 397 and XOR-ing; unchecked lets the
				// multiplication wrap instead of throwing in a checked build.
				int hashCode = Pan.GetHashCode();
				hashCode = hashCode * 397 ^ Tilt.GetHashCode();
				hashCode = hashCode * 397 ^ Zoom.GetHashCode();
				return hashCode;
			}
		}
    }
}
