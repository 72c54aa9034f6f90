/*
 * Keeps a static reference to itself on Awake, and GetFont always returns the Japanese font.
 */
using UnityEngine;

public class FontManager : MonoBehaviour
{


	public static FontManager instance;
	public Font Japanese;
	public Font ChineseSimplified;
	public Font Korean;
	public Font Russian;

	void Awake()
	{
		instance = this;
	}

	public Font GetFont()
	{
		return Japanese;
	}

	void Update ()
	{
	}
}
