/*
 * Base camera component; subclasses may override the empty init hook.
 */
using UnityEngine;

public class MGCamera : MonoBehaviour
{
	public virtual void init()
	{
	}
}
