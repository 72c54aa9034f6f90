/*
 * Pairs a clip with the name used to look it up.
 */
using UnityEngine;

public class MGSoundObj
{
	public string soundName;
	public AudioClip aClip;
}
