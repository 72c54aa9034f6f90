/*
 * Car-unlock screen that shows a logo, a message and a connect button tinted in facebookColor. The
 * layout calls PressButton straight away, so the timed unlock sequence starts without waiting for
 * a tap. The coroutine updates the message in steps and opens an external page along the way. It
 * then opens car select with the car name passed in as the screen's input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Screen_FacebookUnlock : UI_Screen_Thumbdrift_Base {

    private MGTextField textField;
	private MGButton buttonObject;

	public static Color facebookColor = new Color(0.2313726f, 0.3490196f, 0.5960785f);
	private string carToUnlock;

	public override void init(){
		// Set before base.init so the base setup already sees the straight layout.
		straightUI = true;
		base.init();
	}
    protected override void createScreenArrangement(){
        base.createScreenArrangement();
        createBackBtn();

		//Facebook Go
		MGBaseObject logo = createSprite("gLogoFB");
		logo.GetComponent<MeshRenderer>().material.color = facebookColor;
		logo.s = 2;
		logo.y = logo.h2;

        textField = createText("Connect to Facebook to get a free car", MGTextField.hAlign.center, MGTextField.vAlign.center, facebookColor, GE_Assets.instance.englishFont, 36, rightBorder * 1.25f);
        // The text is placed a logo height and a quarter of a half-height below the logo's centre,
        // and the button below the text follows the same spacing.
        textField.y = logo.y - logo.h - (logo.h2 / 4);

		buttonObject = createLabeledButtonSprite("Connect", "gBtnMedWhite", PressButton);
		buttonObject.y = textField.y - buttonObject.h - (buttonObject.h2 / 4);
		buttonObject.GetComponent<MeshRenderer>().material.color = facebookColor;
    
		// carToUnlock stays null when no custom input was given, and that null is what car select
		// then receives.
		if (_customInputVal != string.Empty) {
			carToUnlock = _customInputVal;
		}

		PressButton ();
	}

	/// <summary>
	/// The optional argument lets this serve both as the button callback and as a direct call from
	/// createScreenArrangement.
	/// </summary>
	private void PressButton(MGUIInteraction obj = null){
		textField.uText.text = "Checking with Facebook...";
		StartCoroutine (MakeFollowCALVAVEX ());
		buttonObject.visible = false;
	}

	/// <summary>
	/// Steps of 1 + 1 + 1 + 0.5 seconds, so car select opens about 3.5 seconds after the sequence
	/// starts.
	/// </summary>
	private IEnumerator MakeFollowCALVAVEX(){
		textField.uText.text = "Connecting with Facebook to authorise...";

		yield return new WaitForSeconds(1);

		//Open follow link
		Application.OpenURL("http://facebook.com/examplestudio");

		yield return new WaitForSeconds(1);


		textField.uText.text = "Authorising...";
		yield return new WaitForSeconds(1);


		textField.uText.text = "Car Unlocked!";
		yield return new WaitForSeconds(.5f);
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>(carToUnlock);
		yield return null;
	}
}
