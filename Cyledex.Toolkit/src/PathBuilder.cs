/*
 * Builds a path from two parallel lists, points and one type byte per point. A type of 0 starts a
 * figure, 1 ends a line, 3 marks each of a Bézier's three points, and bit 128 marks the point that
 * closes a subpath. MoveOrLineTo chooses between starting a figure and continuing one. Arcs,
 * quarter ellipses and cardinal curves are all converted into cubic Bézier triples through
 * CurveTo. Each adding method extends both lists together, and GetPoints and GetPointTypes return
 * array copies.
 */
using System;
using System.Collections.Generic;
using Cyledex.Pdf.Drawing;

internal sealed class PathBuilder
{
	private const byte PointTypeStart = 0;
	private const byte PointTypeLine = 1;
	private const byte PointTypeBezier = 3;
	private const byte PointTypeCloseSubpath = 128;

	private FillRule fillRule;
	/// <summary>
	/// Unlike types, points is visible within the assembly, so outside code there can change its
	/// contents.
	/// </summary>
	internal readonly List<XPoint> points = new List<XPoint>();
	private readonly List<byte> types = new List<byte>();

	public PathBuilder()
	{
	}

	/// <summary>
	/// Makes new lists, so later additions to one builder do not change the other.
	/// </summary>
	public PathBuilder(PathBuilder path)
	{
		points = new List<XPoint>(path.points);
		types = new List<byte>(path.types);
	}

	public void MoveOrLineTo(double x, double y)
	{
		// Starts a figure when the path is empty or its last point closed one; for example, after
		// CloseFigure the next call begins a new figure.
		if (this.types.Count == 0 || (this.types[this.types.Count - 1] & PointTypeCloseSubpath) == PointTypeCloseSubpath)
			this.MoveTo(x, y);
		else
			this.LineTo(x, y, false);
	}

	public void MoveTo(double x, double y)
	{
		this.points.Add(new XPoint(x, y));
		this.types.Add(PointTypeStart);
	}

	public void LineTo(double x, double y, bool closeSubpath)
	{
		// A point equal to the last one is dropped entirely, together with any close flag passed
		// with it.
		if (this.points.Count > 0)
		{
			// don't add duplicate points
			if (points[points.Count - 1].IsEqualTo(new XPoint(x, y)))
				return;
		}

		this.points.Add(new XPoint(x, y));
		// A closing line point is stored as 1 | 128 = 129.
		this.types.Add((byte)(PointTypeLine | (closeSubpath ? PointTypeCloseSubpath : 0)));
	}

	/// <summary>
	/// Adds all three points without checking for a current point, so a figure should already be
	/// started.
	/// </summary>
	public void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3, bool closeSubpath)
	{
		points.Add(new XPoint(x1, y1));
		types.Add(PointTypeBezier);
		points.Add(new XPoint(x2, y2));
		types.Add(PointTypeBezier);
		points.Add(new XPoint(x3, y3));
		types.Add((byte)(PointTypeBezier | (closeSubpath ? PointTypeCloseSubpath : 0)));
	}

	public void AddQuarterEllipse(double x, double y, double width, double height, int quadrant, bool clockwise)
	{
		if (width < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197391667));
		if (height < 0)
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197391630));

		const double kappa = 0.5522847498307935; // (Sqrt(2) - 1) * 4 / 3

		// The control points sit kappa times the radius from the ends; width 10 gives about 5.52.
		double w = kappa * width;
		double h = kappa * height;

		double x2, y2, x3, y3, x4, y4;
		// Each case adds only the two control points and the end point, so the curve starts from
		// whatever point is last; for example, x=0, y=0, width=height=10, quadrant 1, clockwise
		// gives controls (5.52, -10) and (10, -5.52) and ends at (10, 0).
		switch (quadrant)
		{
			case 1:
				if (clockwise)
				{
					x2 = x + w; y2 = y - height;
					x3 = x + width; y3 = y - h;
					x4 = x + width; y4 = y;
				}
				else
				{
					x2 = x + width; y2 = y - h;
					x3 = x + w; y3 = y - height;
					x4 = x; y4 = y - height;
				}
				break;

			case 2:
				if (clockwise)
				{
					x2 = x - width; y2 = y - h;
					x3 = x - w; y3 = y - height;
					x4 = x; y4 = y - height;
				}
				else
				{
					x2 = x - w; y2 = y - height;
					x3 = x - width; y3 = y - h;
					x4 = x - width; y4 = y;
				}
				break;

			case 3:
				if (clockwise)
				{
					x2 = x - w; y2 = y + height;
					x3 = x - width; y3 = y + h;
					x4 = x - width; y4 = y;
				}
				else
				{
					x2 = x - width; y2 = y + h;
					x3 = x - w; y3 = y + height;
					x4 = x; y4 = y + height;
				}
				break;

			case 4:
				if (clockwise)
				{
					x2 = x + width; y2 = y + h;
					x3 = x + w; y3 = y + height;
					x4 = x; y4 = y + height;
				}
				else
				{
					x2 = x + w; y2 = y + height;
					x3 = x + width; y3 = y + h;
					x4 = x + width; y4 = y;
				}
				break;

			default:
				throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197391621));
		}
		CurveTo(x2, y2, x3, y3, x4, y4, false);
	}

	public void CloseFigure()
	{
		// Marks the last point of any type as closing the subpath; does nothing on an empty path.
		int ccount = types.Count;
		if (ccount > 0)
		{
			types[ccount - 1] |= PointTypeCloseSubpath;
		}
	}

	private FillRule GetFillRule()
	{
		return fillRule;
	}

	private void SetFillRule(FillRule value)
	{
		fillRule = value;
	}

	public void AddArc(double x, double y, double width, double height, double startAngle, double sweepAngle)
	{
		XMatrix matrix = XMatrix.GetIdentity();
		// The helper returns a start point followed by Bézier triples, which is why the loop
		// begins at 1 and steps by 3.
		var res = GeometryHelper.BezierCurveFromArc(x, y, width, height, startAngle, sweepAngle, PathStart.MoveToFirst, ref matrix);
		int cnt = res.Count;

		XPoint pt0 = res[0];
		// Joins the arc to the open figure with a line, or starts a new figure if none is open.
		this.MoveOrLineTo(pt0.GetX(), pt0.GetY());

		for (int idx = 1; idx < cnt; idx += 3)
		{
			XPoint pt = res[idx];
			double x1 = pt.GetX();
			double y1 = pt.GetY();
			pt = res[idx + 1];
			double x2 = pt.GetX();
			double y2 = pt.GetY();
			pt = res[idx + 2];
			double x3 = pt.GetX();
			double y3 = pt.GetY();
			this.CurveTo(x1, y1, x2, y2, x3, y3, false);
		}
	}

	public void AddArc(XPoint point1, XPoint point2, XSize size, double rotationAngle, bool isLargeArc, SweepDirection sweepDirection)
	{
		var res = GeometryHelper.BezierCurveFromArc(point1, point2, size, rotationAngle, isLargeArc, sweepDirection == SweepDirection.Clockwise, PathStart.MoveToFirst);
		int cnt = res.Count;
		XPoint pt0 = res[0];
		MoveOrLineTo(pt0.GetX(), pt0.GetY());

		for (int idx = 1; idx < cnt; idx += 3)
		{
			XPoint pt = res[idx];
			double x1 = pt.GetX();
			double y1 = pt.GetY();
			pt = res[idx + 1];
			double x2 = pt.GetX();
			double y2 = pt.GetY();
			pt = res[idx + 2];
			double x3 = pt.GetX();
			double y3 = pt.GetY();
			this.CurveTo(x1, y1, x2, y2, x3, y3, false);
		}
	}

	public void AddCurve(XPoint[] points, double tension)
	{
		int cnt = points.Length;
		if (cnt < 2)
			throw new ArgumentException(ResourceStrings2.GetString(1197391632), ResourceStrings2.GetString(1197391692));

		// For example, tension 0.5 becomes about 0.167, the share of the neighbour span used for
		// each control point.
		tension /= 3;
		MoveOrLineTo(points[0].GetX(), points[0].GetY());

		// With two points, each end is repeated as its own neighbour. With more, the end points
		// are repeated at both ends, giving cnt - 1 segments, e.g. 4 points give segments 0-1, 1-2
		// and 2-3.
		if (cnt == 2)
		{
			AddCurveSegment(points[0], points[0], points[1], points[1], tension);
		}
		else
		{
			AddCurveSegment(points[0], points[0], points[1], points[2], tension);
			for (int i = 1; i < cnt - 2; i++)
				AddCurveSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension);
			AddCurveSegment(points[cnt - 3], points[cnt - 2], points[cnt - 1], points[cnt - 1], tension);
		}
	}

	/// <summary>
	/// Adds one bezier segment using the given tension.
	/// </summary>
	void AddCurveSegment(XPoint pt1, XPoint pt2, XPoint pt3, XPoint pt4, double tension)
	{
		// For example, pt1 = pt2 = (0,0), pt3 = (3,0), pt4 = (6,0) and tension 1/6 give controls
		// (0.5,0) and (2,0), ending at (3,0).
		CurveTo(
			pt2.GetX() + tension * (pt3.GetX() - pt1.GetX()), // 'b'
			pt2.GetY() + tension * (pt3.GetY() - pt1.GetY()),
			pt3.GetX() - tension * (pt4.GetX() - pt2.GetX()), // 'c'
			pt3.GetY() - tension * (pt4.GetY() - pt2.GetY()),
			pt3.GetX(), // 'd'
			pt3.GetY(),
			false);
	}

	/// <summary>
	/// Converts this instance into an array of XPoint structures.
	/// </summary>
	public XPoint[] GetPoints()
	{
		return points.ToArray();
	}

	/// <summary>
	/// Converts this instance into an array of point types.
	/// </summary>
	public byte[] GetPointTypes()
	{
		return types.ToArray();
	}
}
