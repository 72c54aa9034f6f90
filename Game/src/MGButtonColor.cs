/*
 * Implements a mesh button that tints itself while pressed. InitButton paints the normal colour
 * and registers handleInteraction with the owning screen for every phase. Each reported phase then
 * sets the vertex colour through MGMeshUtil, and a release over the button also runs the callback.
 * InitButton must run before any interaction arrives, because the two colours are set only there.
 */
using System;
using UnityEngine;

public class MGButtonColor : MGBaseObject
{
	private Action<MGUIInteraction> _callback;
	private Color _normalColor;
	private Color _pressedColor;

	public void InitButton(Action<MGUIInteraction> callback, Color normalColor, Color pressedColor, string stringVal = "", int intVal = -1)
	{
		_callback = callback;
		_normalColor = normalColor;
		_pressedColor = pressedColor;
		MGMeshUtil.setMeshColor(this, _normalColor);
		_uiScreen.setObjectInteraction(this, handleInteraction, MGUIInteraction.interactionPhase.all, 1, stringVal, intVal);
	}

	// Tinted while held over the button; the callback runs on a release over it.
	private void handleInteraction(MGUIInteraction uii)
	{
		switch (uii.currentPhase)
		{
			case MGUIInteraction.interactionPhase.down:
				MGMeshUtil.setMeshColor(this, _pressedColor);
				break;
			// When the touch leaves the button, the normal colour comes back and no callback runs.
			case MGUIInteraction.interactionPhase.downOutside:
			case MGUIInteraction.interactionPhase.upOutside:
				MGMeshUtil.setMeshColor(this, _normalColor);
				break;
			case MGUIInteraction.interactionPhase.up:
				MGMeshUtil.setMeshColor(this, _normalColor);
				if (_callback != null)
				{
					_callback(uii);
				}
				break;
		}
	}
}
