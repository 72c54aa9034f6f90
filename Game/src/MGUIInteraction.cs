using System;
using UnityEngine;

public class MGUIInteraction
{
	// "all" comes first so that a new interaction is idle: the screen only acts on down, move and
	// downOutside.
	public enum interactionPhase
	{
		all,
		down,
		up,
		upOutside,
		move,
		moveOutside,
		downOutside
	}

	public interactionPhase currentPhase = interactionPhase.all;
	public interactionPhase triggerPhase = interactionPhase.all;
	public MGBaseObject parentObj;
	public Action<MGUIInteraction> methodCall;
	public string stringVal = string.Empty;
	public int intVal = -1;
	public int touchID = -1;
	public Vector3 touchPosition;
	public Vector3 deltaTouchPosition;
	public BoxCollider collider;
	public bool canFallThrough = false;
}
