/*
 * Sets scene fog for this camera's render only, restoring the previous setting after rendering.
 */
using UnityEngine;

public class MGCameraControl : MonoBehaviour
{
	private bool _previousFogState;
	public bool fogEnabled = true;

	private void OnPreRender()
	{
		_previousFogState = RenderSettings.fog;
		RenderSettings.fog = fogEnabled;
	}

	private void OnPostRender()
	{
		RenderSettings.fog = _previousFogState;
	}
}
