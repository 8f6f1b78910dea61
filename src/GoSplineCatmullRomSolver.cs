using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unlike other algorithms, Catmull Rom Splines actually go through all four
/// control points. In addition it provides first-order continuity while still
/// preserving local control.
/// </summary>
public class GoSplineCatmullRomSolver : AbstractGoSplineSolver
{
	/// <summary>
	/// The list is stored by reference, not copied, so closePath reorders the caller's own list.
	/// </summary>
	public GoSplineCatmullRomSolver( List<Vector3> nodes )
	{
		_nodes = nodes;
	}
	
	
	/// <summary>
	/// to reliably render a Catmull-Rom spline, we need to know 1 additional point for each
	/// end. Here we add one to each end by replicating the points on the opposite
	/// side. see drawing:
	/// P = Point
	/// C = Control Point
	/// 
	///  1   2   3   4                 n-1  n
	/// C0  P1  C1  C2  P2  C3  ...  Cn  Pn  Cn+1
	///  ^                                    ^
	///  +-repeated of 4                      +-repeated of n-1
	/// </summary>
	public override void closePath()
	{
		// remove the first and last nodes since we need to replicate them
		_nodes.RemoveAt( 0 );
		// The first and last nodes are dropped here and rebuilt as mirrored control points below.
		// At least three nodes must remain after the removals, or the index reads below fail.
		_nodes.RemoveAt( _nodes.Count - 1 );
		
		// if the nodes are not already close enough then we just connect them
		if( _nodes[0] != _nodes[_nodes.Count - 1] )
			_nodes.Add( _nodes[0] );
		
		// find the difference between the 2nd and 3rd endpoints
		var deltaFirst = Vector3.Distance( _nodes[0], _nodes[1] );
		var deltaSecond = Vector3.Distance( _nodes[0], _nodes[_nodes.Count - 2] );
		var deltaRatioFirst = deltaSecond / Vector3.Distance( _nodes[1], _nodes[0] );
		
		// insert the first control point (3rd point) mirrored on the other side
		var newFirstPoint = _nodes[0] + ( _nodes[1] - _nodes[0] ) * deltaRatioFirst;
		
		// find the difference between the 3rd to last and 4 to last points
		var deltaLast = Vector3.Distance( _nodes[_nodes.Count - 2], _nodes[0] );
		var deltaRatioLast = deltaFirst / deltaLast;
		
		// insert the last control point (3rd to last point) mirrored on the other side
		var newLastPoint = _nodes[0] + ( _nodes[_nodes.Count - 2] - _nodes[0] ) * deltaRatioLast;
		
		// add the replicated points to the ends of the list
		_nodes.Insert( 0, newLastPoint );
		_nodes.Add( newFirstPoint );
	}
	
	
	/// <summary>
	/// Returns a point on the set of nodes at time t. t values is 0..1
	/// </summary>
	/// <param name="t">T.</param>
	public override Vector3 getPoint( float t )
	{
		// Each section uses four consecutive nodes and runs from the second to the third. For
		// example, 6 nodes give 3 sections, so at least 4 nodes are required.
		int numSections = _nodes.Count - 3;  
		// The clamp keeps t = 1 inside the last section. With 3 sections, floor(3) becomes 2 and u
		// = 1, instead of reading past the end.
		int currPt = Mathf.Min( Mathf.FloorToInt( t * numSections ), numSections - 1 );  
		float u = t * numSections - currPt;  
		
		var a = _nodes[currPt];  
		var b = _nodes[currPt + 1];  
		var c = _nodes[currPt + 2];  
		var d = _nodes[currPt + 3];
		
		// This blends four nodes into one point on the segment from b to c. It returns exactly b
		// at u = 0 and exactly c at u = 1.
		return .5f * ( ( -a + 3f * b - 3f * c + d ) * ( u * u * u ) + ( 2f * a - 5f * b + 4f * c - d ) * ( u * u ) + ( -a + c ) * u + 2f * b );
	}
	
	
	/// <summary>
	/// Scene view helper...only draws first and last connections if there are at least 2 nodes in
	/// the set. You must check if the spline has enough points to draw as spline before calling
	/// this method.
	/// </summary>
	public override void drawGizmos()
	{
		// The guard only protects the two index reads. It does not check that the spline can be
		// drawn.
		if( _nodes.Count < 2 )
			return;
		
		// The previous colour is restored afterwards so other gizmo drawing keeps its colour.
		var previousColor = Gizmos.color;
		Gizmos.color = new Color( 1, 1, 1, 0.3f );
		
		Gizmos.DrawLine( _nodes[0], _nodes[1] );
		Gizmos.DrawLine( _nodes[_nodes.Count - 1], _nodes[_nodes.Count - 2] );
		
		Gizmos.color = previousColor;
	}
}
