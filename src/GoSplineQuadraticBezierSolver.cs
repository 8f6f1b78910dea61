using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Quadratic bezier spline that uses 3 nodes(2 end points and 1 control)
/// </summary>
public class GoSplineQuadraticBezierSolver : AbstractGoSplineSolver
{
	public GoSplineQuadraticBezierSolver( List<Vector3> nodes )
	{
		_nodes = nodes;
	}
	
	
	/// <summary>
	/// Closed-form arc length of the curve from start to end, found by integrating its speed over t
	/// in 0..1.
	/// </summary>
	protected float quadBezierLength( Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint )
	{
		var abc = new Vector3[2];
		abc[0] = controlPoint - startPoint;
		abc[1] = startPoint - 2 * controlPoint + endPoint;

		float length;
		// A zero second difference means the points are evenly spaced on a line. Then a is 0 and k
		// would divide by zero. The speed is constant, 2 * |control - start|, e.g. (0,0,0),
		// (1,0,0), (2,0,0) gives length 2.
		if( abc[1] != Vector3.zero )
		{
			float a = 4 * Vector3.Dot( abc[1], abc[1] );
			float b = 8 * Vector3.Dot( abc[0], abc[1] );
			float c = 4 * Vector3.Dot( abc[0], abc[0] );

			float aSqrt = Mathf.Sqrt( a );
			float cSqrt = Mathf.Sqrt( c );
			float a32 = 8 * Mathf.Pow( a, 1.5f );

			float q = 4 * a * c - b * b;
			float tot = a + b + c;
			float totSqrt = Mathf.Sqrt( tot );

			float k = 0.25f / a;
			float l = q / a32;

			// Collinear points give q = 0, so the log term drops out; its logs may then be of zero.
			length = k * ( ( 2 * a + b ) * totSqrt - b * cSqrt ) + ( q == 0 ? 0 : l * ( Mathf.Log( 2 * aSqrt * totSqrt + 2 * a + b ) - Mathf.Log( 2 * aSqrt * cSqrt + b ) ) );
		}
		else
		{
			length = 2 * abc[0].magnitude;
		}

		return length;
	}

	
	public override void closePath()
	{}
	
	
	/// <summary>
	/// P = (1-t)^2 * P0 + 2 * ( 1-t ) * t * P1 + t^2 * P2
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="t">T.</param>
	public override Vector3 getPoint( float t )
	{
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		
		// At least 3 nodes are required. The curve passes through nodes 0 and 2 but not through
		// control node 1.
		var p = uu * _nodes[0];
		p += 2 * u * t * _nodes[1];
		p += tt * _nodes[2];

		return p;
	}

	/// <summary>
	/// Scene view helper
	/// </summary>
	public override void drawGizmos()
	{
		var previousColor = Gizmos.color;
		Gizmos.color = Color.red;
		
		Gizmos.DrawLine( _nodes[0], _nodes[1] );
		Gizmos.DrawLine( _nodes[1], _nodes[2] );
		
		Gizmos.color = previousColor;
	}

}
