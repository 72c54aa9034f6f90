/*
 * On Start, sets this object's Text to the shared font and to the copy entry for id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_localise_UGUI_Text : MonoBehaviour {

	public string id;

	public void Start()
	{
		Text text = gameObject.GetComponent<Text> ();
		text.font = FontManager.instance.GetFont ();
		text.text = Data.copy [id].copy;
	}
	
}
