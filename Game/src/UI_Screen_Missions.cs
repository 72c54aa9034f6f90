/*
 * Shows the base arrangement plus a back button, and Update only calls the base.
 */
using UnityEngine;

using UnityEngine.UI;

public class UI_Screen_Missions : UI_Screen_Thumbdrift_Base 
{
	#region - Overrides

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		createBackBtn(false);
	}

	#endregion
	
	public override void Update()
	{		
		base.Update();
	}
}
