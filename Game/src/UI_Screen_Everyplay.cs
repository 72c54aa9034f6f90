/*
 * Settings screen with a back button and one toggle that switches the stored "useEveryplay" value
 * between 1 and 0. The toggle's label and frame follow that value, and GE_Main's
 * useEveryplayOverride is copied from it each time the toggle handler runs.
 */
using UnityEngine;

public class UI_Screen_Everyplay : UI_Screen_Thumbdrift_Base {
    /// <summary>
    /// Kept so the toggle handler can switch the label between On and Off.
    /// </summary>
    MGTextField _tsfxLabel;


	protected override void createScreenArrangement(){
		base.createScreenArrangement();
		createBackBtn();
		
			MGBaseObject toggle = createSprite("gToggleBtn");
			setObjectInteraction(toggle, handleToggleEveryplay);
			toggle.x = 120;
			toggle.y = 0;

			MGTextField toggleText = createText(GE_CopyDeck.SoundFX, MGTextField.hAlign.center, MGTextField.vAlign.center);
			toggleText.transform.position = toggle.transform.position - slantForward * (toggleText.w2 + toggle.w2+30) + new Vector3(-20, 20, 0);

			_tsfxLabel = createText(GE_CopyDeck.On, MGTextField.hAlign.center, MGTextField.vAlign.center);
			_tsfxLabel.transform.position = toggle.transform.position + new Vector3(-18, 30, -50);

			// A missing key counts as 1, so recording starts on.
			if (MGLocalStorage.getInt("useEveryplay", 1) > 0){
			}else {
				_tsfxLabel.setString(GE_CopyDeck.Off);
				toggle.setCurrentFrame(1);
			}

	}
	/// <summary>
	/// Only a release flips the stored value; frame 0 goes with on and frame 1 with off.
	/// </summary>
	private void handleToggleEveryplay(MGUIInteraction uii){
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up){
			if (MGLocalStorage.getInt("useEveryplay", 1) > 0){
				MGLocalStorage.setInt("useEveryplay", 0);
				_tsfxLabel.setString(GE_CopyDeck.Off);
				uii.parentObj.setCurrentFrame(1);
			}else {
				MGLocalStorage.setInt("useEveryplay", 1);
				_tsfxLabel.setString(GE_CopyDeck.On);
				uii.parentObj.setCurrentFrame(0);
			}
		}
		// Runs for every phase, keeping the override in step with the stored value.
		GE_Main.instance.useEveryplayOverride = (MGLocalStorage.getInt("useEveryplay", 1) == 1);
	}
    public override void Update(){
        base.Update();
    }
}
