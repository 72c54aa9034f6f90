using UnityEngine;

public static class MGTime
{
	public static float deltaTime;
	public static float deltaTimeUnscaled;
	public static float deltaP;
	public static float delta10;
	public static float delta20;
	public static float delta25;
	public static float delta50;
	public static float fps = 60f;

	public static void handleTime()
	{
		deltaTime = Time.deltaTime;
		deltaTimeUnscaled = Time.unscaledDeltaTime;
		// deltaP is 1 for a frame of 1/60 s, so per-frame amounts tuned at 60 fps keep their speed.
		deltaP = deltaTime * 60f;
		delta10 = deltaTime * 10f;
		delta20 = deltaTime * 20f;
		delta25 = deltaTime * 25f;
		delta50 = deltaTime * 50f;
		if (deltaTimeUnscaled > 0f)
		{
			fps = 1f / deltaTimeUnscaled;
		}
	}
}
