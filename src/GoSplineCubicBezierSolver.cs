using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Cubic bezier spline that uses 4 nodes(2 end points and 2 control)
/// </summary>
public class GoSplineCubicBezierSolver : AbstractGoSplineSolver
{
	public GoSplineCubicBezierSolver( List<Vector3> nodes )
	{
		_nodes = nodes;
	}
	

	/// <summary>
	/// Closing does nothing here; the four nodes are used as given.
	/// </summary>
	public override void closePath()
	{}
	
	
	/// <summary>
	/// P = (1-t)^3 * P0 + 3 * (1-t)^2 * t * P1 + 3 * ( 1-t ) * t^2 * P2 + t^3 * P3
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="t">T.</param>
	public override Vector3 getPoint( float t )
	{
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;
		

		// Only nodes 0 to 3 are read, and any extra nodes are ignored. t = 0 gives node 0 and t =
		// 1 gives node 3.
		var p = uuu * _nodes[0];
		p += 3 * uu * t * _nodes[1];
		p += 3 * u * tt * _nodes[2];
		p += ttt * _nodes[3];

		return p;
	}
	
	/// <summary>
	/// Scene view helper
	/// </summary>
	public override void drawGizmos()
	{
		var previousColor = Gizmos.color;
		Gizmos.color = Color.red;
		
		// Draws each end point's handle to its control point.
		Gizmos.DrawLine( _nodes[0], _nodes[1] );
		Gizmos.DrawLine( _nodes[2], _nodes[3] );
		
		Gizmos.color = previousColor;
	}

}
