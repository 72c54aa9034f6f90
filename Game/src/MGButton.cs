using System;
using UnityEngine;

public class MGButton : MGBaseObject
{
	public MGTextField label;
	private Action<MGUIInteraction> _callback;
	private Type _destination;

	public void InitButton(Action<MGUIInteraction> callback, string stringVal = "", int intVal = -1, float bcExpand = 1)
	{
		_callback = callback;
		_destination = null;
		_uiScreen.setObjectInteraction(this, handleInteraction, MGUIInteraction.interactionPhase.all, bcExpand, stringVal, intVal);
	}

	public void InitButton(Type destination, string stringVal = "", int intVal = -1, float bcExpand = 1)
	{
		_callback = null;
		_destination = destination;
		_uiScreen.setObjectInteraction(this, handleInteraction, MGUIInteraction.interactionPhase.all, bcExpand, stringVal, intVal);
	}

	// The interaction is registered for every phase so the screen tracks the touch, but the button
	// acts only on a release over it.
	private void handleInteraction(MGUIInteraction uii)
	{
		if (uii.currentPhase != MGUIInteraction.interactionPhase.up)
		{
			return;
		}
		if (_destination != null)
		{
			MGMenuSystem.instance.openUIScreen(_destination, uii.stringVal);
		}
		else if (_callback != null)
		{
			_callback(uii);
		}
	}
}
