/*
 * An immutable pair of integers with value equality, since the setters are private and used only
 * by the constructor. Two instances are equal when both start and end match. The hash code XORs
 * the two values.
 */
namespace QuaneniaSoftware.Internal;

internal class SpanSnapshotTrackingPoints
{
	private int startTrackingPoint;

	private int endTrackingPoint;

	public int GetStartTrackingPoint()
	{
		return startTrackingPoint;
	}

	private void SetStartTrackingPoint(int value)
	{
		startTrackingPoint = value;
	}

	public int GetEndTrackingPoint()
	{
		return endTrackingPoint;
	}

	private void SetEndTrackingPoint(int value)
	{
		endTrackingPoint = value;
	}

	public override string ToString()
	{
		// Produces text such as "StartTrackingPoint=3 EndTrackingPoint=5.".
		return "StartTrackingPoint=" + GetStartTrackingPoint().ToString() + " EndTrackingPoint=" + GetEndTrackingPoint().ToString() + ".";
	}

	public SpanSnapshotTrackingPoints(int startTrackingPoint, int endTrackingPoint)
	{
		SetStartTrackingPoint(startTrackingPoint);
		SetEndTrackingPoint(endTrackingPoint);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (!(obj is SpanSnapshotTrackingPoints))
		{
			return false;
		}
		SpanSnapshotTrackingPoints spanSnapshotTrackingPoints = (SpanSnapshotTrackingPoints)obj;
		if (GetStartTrackingPoint() == spanSnapshotTrackingPoints.GetStartTrackingPoint())
		{
			return GetEndTrackingPoint() == spanSnapshotTrackingPoints.GetEndTrackingPoint();
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Order is lost in the XOR: (3,5) and (5,3) both hash to 6 yet are not equal. Any pair
		// with equal ends, such as (4,4), hashes to 0.
		return GetStartTrackingPoint() ^ GetEndTrackingPoint();
	}
}
