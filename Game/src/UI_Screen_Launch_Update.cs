using UnityEngine;

// The version-check side of the launch screen: what the server's answer leads to, and the notice
// a newly installed version shows once (its notes and a one-time coin reward).
public partial class UI_Screen_Launch
{
	public enum LOAD_RESPONSE
	{
		_loading,
		proceedNormal,
		showUpdateNotes,
		showUpdateRequirement,
		waitingForInput
	}

	// The server has a newer version than this install; the game carries on to the menu.
	private void proceedToMenu(string latestV)
	{
		Debug.Log("newer version available: " + latestV + " (installed " + GE_Main.instance.vnum + ")");
		proceedToMenu();
	}

	private void setUpdateRewardDisplay()
	{
		createBaseNoticeDisplay(GE_CopyDeck.GameUpdated, Color.white);
		buildUpdateNotes(GE_Main.instance.vnum);

		// The reward is paid once, however often the notice is built.
		if (!_didGiveRewardCoins)
		{
			_didGiveRewardCoins = true;
			GE_GameSettings.addCoins(GE_GameSettings.updateRewardCoins);
			buildRewardDisplay(bottomBorder + 300, GE_Assets.instance.color_UI_gold, GE_CopyDeck.YouReceived);
		}

		MGButton okBtn = createLabeledButtonSprite(GE_CopyDeck.OK, "gBtnMedWhite", proceedToMenu);
		okBtn.label.setColor(Color.black);
		okBtn.y = bottomBorder + okBtn.h2 + 80;
	}
}
