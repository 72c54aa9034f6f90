/*
 * Holds skid mark points and mirrors them into a LineRenderer. Once a second it checks the active
 * car's distance and removes itself when the car is over 500 units from the last point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GE_SkidLine : MGBaseObject {
    public LineRenderer lr;

    private List<Vector3> _points = new List<Vector3>();

    public int numPoints { get { return _points.Count; } }
    /// <summary>
    /// With no points this returns Vector3.zero, so the distance check then measures from the
    /// origin.
    /// </summary>
    public Vector3 finalPoint { get { if (_points.Count > 0) return _points[_points.Count - 1]; else return Vector3.zero; } }

    public float skidWidth = 0.25f;

    public int startingFrameID;

    float _dCheckTimer = 0;

    public override void init() {
        base.init();
    }

    public void addPoint(Vector3 inPoint) {
        _points.Add(inPoint);

        lr.SetWidth(skidWidth, skidWidth);
        lr.SetVertexCount(_points.Count);
        lr.SetPosition(_points.Count-1, inPoint);
    }

    public void rebuild(int numFrames = 0) {
        // Shows only the first numFrames points. The default of 0 clears the line, and vertices
        // past the stored points get no position here.
        lr.SetVertexCount(numFrames);

        for (int i = 0; i < _points.Count; i++) {
            if(i >= numFrames) break;

            lr.SetPosition(i, _points[i]);
        }
    }

    public override void Update() {
        base.Update();

        if (GE_GameEngine.instance.activeCar != null) {
            _dCheckTimer += MGTime.deltaTime;

            if (_dCheckTimer > 1) {
                _dCheckTimer = 0;

                if ((finalPoint - GE_GameEngine.instance.activeCar.transform.position).magnitude > 500) {
                    this.destruct();
                } 
            }
         }
    }
}
