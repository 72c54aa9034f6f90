using UnityEngine;

// Unlocks the car passed in _customInputVal for following the studio on Twitter: sign in, check
// the follow, then open the car select with that car.
public class UI_Screen_Twitter : UI_Screen_Thumbdrift_Base {

	private MGTextField textField;
	private MGButton buttonObject;

	public static Color twitterColor = new Color(0.1137255f, 0.6313726f, 0.9490196f);
	private string carToUnlock;

	public override void init(){
		// Set before base.init so the base setup sees it.
		straightUI = true;
		base.init();
	}

	protected override void createScreenArrangement(){
		base.createScreenArrangement();
		createBackBtn();

		MGBaseObject logo = createSprite("gLogoTwitter");
		logo.GetComponent<MeshRenderer>().material.color = twitterColor;
		logo.s = 2;
		logo.y = logo.h2;

		textField = createText("Follow us on Twitter to get a free car", MGTextField.hAlign.center, MGTextField.vAlign.center, twitterColor, GE_Assets.instance.englishFont, 36, rightBorder * 1.25f);
		textField.y = logo.y - logo.h - (logo.h2 / 4);

		buttonObject = createLabeledButtonSprite("Connect", "gBtnMedWhite", PressButton);
		buttonObject.y = textField.y - buttonObject.h - (buttonObject.h2 / 4);
		buttonObject.GetComponent<MeshRenderer>().material.color = twitterColor;

		carToUnlock = null;
		if (_customInputVal != string.Empty) {
			carToUnlock = _customInputVal;
		}

		// Called directly, so the sequence starts on open without a tap.
		PressButton();
	}

	private void PressButton(MGUIInteraction uii = null){
		buttonObject.visible = false;
		textField.uText.text = "Signing in to Twitter...";
		GE_Analytics.StartTwitterCar();
		MGSocial.LoginTwitter(handleLogin);
	}

	private void handleLogin(bool success){
		if (!success) {
			showFailure("Could not sign in to Twitter. Try again, or go back.");
			return;
		}
		GE_Analytics.AuthorizedWithTwitter();
		textField.uText.text = "Checking that you follow us...";
		MGSocial.CheckIfFollow(handleFollowCheck);
	}

	private void handleFollowCheck(bool follows){
		if (!follows) {
			Application.OpenURL("http://twitter.com/examplestudio");
			showFailure("Follow us on Twitter to get a free car");
			return;
		}
		GE_Analytics.TwitterCarSuccessful();
		// Lets the level select hand the car over should the car select not get to it.
		MGLocalStorage.setInt("twitterSafeGuard", 1);
		textField.uText.text = "Car Unlocked!";
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>(carToUnlock);
	}

	// The Connect button comes back to retry; the back button leaves.
	private void showFailure(string message){
		textField.uText.text = message;
		buttonObject.visible = true;
	}
}
