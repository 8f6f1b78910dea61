// Stand-in for GoKit's spline solver base: the node list and the three members the solvers in
// src/ implement.
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoSplineSolver
{
    protected List<Vector3> _nodes;

    public abstract void closePath();

    public abstract Vector3 getPoint(float t);

    public abstract void drawGizmos();
}
