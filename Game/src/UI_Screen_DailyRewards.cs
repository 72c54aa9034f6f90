/*
 * Daily check-in screen that shows six reward rows stacked down the screen. Rows are gold with
 * black text for the days already reached. The days-since-last-played count is read before the
 * check-in is recorded, and that earlier value decides which rows are lit. The _yStack cursor is
 * shared with addDayRow, and each call moves it down by one row. First-time visitors get an onward
 * button to the main menu, while returning visitors get a back button.
 */
using UnityEngine;

public class UI_Screen_DailyRewards : UI_Screen_Thumbdrift_Base {
	/// <summary>
	/// Vertical cursor for the top of the next row; it is set after the header text and lowered by
	/// each addDayRow call.
	/// </summary>
	private float _yStack = 0; 
	protected override void createScreenArrangement(){
        base.createScreenArrangement();

        MGTextField textField = createText("Come back each day for rewards!", MGTextField.hAlign.center, MGTextField.vAlign.center, null, null, 42, rightBorder);
        textField.y = topBorder - (250 + 0);

		// The first row starts 175 units below the bottom edge of the header text.
		_yStack = textField.y - textField.h2 - 175;

		// Read before updateDailyRewardsCheckin records today's visit, so the count reflects the
		// state before this visit.
		int numDaysLastPlayed = GE_GameSettings.GetDaysSinceLastPlayed();
		//Commit day checkin
		GE_GameSettings.updateDailyRewardsCheckin();

		GE_Main.instance.checkinUpdateSequenceEnabled = true;

		// Rows light cumulatively; a count of 3 lights days 1 to 3 and leaves days 4 to 6 dark.
		addDayRow(GE_CopyDeck.DailyRewardsDay1Title, GE_CopyDeck.DailyRewardsDay1Copy, GE_GameSettings.dailyRewardDay1, numDaysLastPlayed >= 1);
		addDayRow(GE_CopyDeck.DailyRewardsDay2Title, GE_CopyDeck.DailyRewardsDay2Copy, GE_GameSettings.dailyRewardDay2, numDaysLastPlayed >= 2);
		addDayRow(GE_CopyDeck.DailyRewardsDay3Title, GE_CopyDeck.DailyRewardsDay3Copy, GE_GameSettings.dailyRewardDay3, numDaysLastPlayed >= 3);
		addDayRow(GE_CopyDeck.DailyRewardsDay4Title, GE_CopyDeck.DailyRewardsDay4Copy, GE_GameSettings.dailyRewardDay4, numDaysLastPlayed >= 4);
		addDayRow(GE_CopyDeck.DailyRewardsDay5Title, GE_CopyDeck.DailyRewardsDay5Copy, GE_GameSettings.dailyRewardDay5, numDaysLastPlayed >= 5);
		addDayRow(GE_CopyDeck.DailyRewardsDay6Title, GE_CopyDeck.DailyRewardsDay6Copy, GE_GameSettings.dailyRewardDay6, numDaysLastPlayed >= 6);

        // Before the main menu has been visited, the only way on is the onward text, which leads
        // to the main menu.
        if (!GE_Main.instance.hasVisitedMainMenu){
			MGTextField onwardField = createText("COOL! ONWARD!", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.currentFont);

			// The product with 0 keeps the rotation at 0 whatever slantBackward holds.
			onwardField.rz = 0*MathLib.degreesToRadians(slantBackward.x*5);
            onwardField.y = bottomBorder + onwardField.h2 + 100;
			setObjectInteraction(onwardField, handleOnward);
		} else {
			createBackBtn(false);
		}
    }
    private void handleOnward(MGUIInteraction uii){
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>();
    }

	/// <summary>
	/// Lays out one row at _yStack from a panel, a title, a description, a coin count and a coin
	/// icon, then lowers _yStack. Rows appear in call order from top to bottom. A lit row swaps to
	/// a gold panel with black text, and an unlit row uses a dark grey panel with white text and a
	/// gold title.
	/// </summary>
	private void addDayRow(string dayTitleCopy, string descCopy, int numCoins, bool lit){
		Color panelColor = GE_Assets.instance.color_UI_darkGrey;
		Color numColor = Color.white;
		Color descTextColor = Color.white;
		Color titleColor = GE_Assets.instance.color_UI_gold;
		if (lit){
			numColor = Color.black;
			descTextColor = Color.black;
			titleColor = Color.black;
			panelColor = GE_Assets.instance.color_UI_gold;
		}
		//Panel
		MGBaseObject bgRect = addHorizontalSlamItem("gDailyRow", new Vector3(0, _yStack, 0));
		MGMeshUtil.setMeshColor(bgRect, panelColor);

		//Title
		MGTextField titleField = createText(dayTitleCopy, MGTextField.hAlign.left, MGTextField.vAlign.center, titleColor, null, 30);
		titleField.x = leftBorder + 80;
		// The title's centre sits 20 units plus half its height below the row top.
		titleField.y = _yStack - titleField.h2 - 20;
		// Text is moved 50 units toward the camera so it draws in front of the panel.
		titleField.z -= 50;

		//Desc
		MGTextField descField = createText(descCopy, MGTextField.hAlign.left, MGTextField.vAlign.center, descTextColor, null, 30);
		descField.x = leftBorder + 80;
		// The description sits directly under the title with no gap, since the two half-heights
		// are added together.
		descField.y = titleField.y - titleField.h2 - descField.h2;
		descField.z -= 50;


		//Num
		MGTextField numText = createText(numCoins.ToString(), MGTextField.hAlign.center, MGTextField.vAlign.center, numColor, GE_Assets.instance.englishFont, 60);
		numText.x = rightBorder - numText.w2 - 80;
		// Offset by the forward slant taken at the right border, so the number follows the slanted
		// panel edge.
		numText.y = _yStack + (slantForward * rightBorder).y - 15;
		numText.z -= 50;

		//Coin
		MGBaseObject coin = createSprite("gCoinIcon");
		coin.setCurrentFrame(1);
		coin.s = .45f;
		coin.x = numText.x - numText.w2 - coin.w2 - 20;
		coin.y = titleField.y + 80;


		// Rows are separated by a 6-unit gap.
		_yStack -= bgRect.h+6;


	}
    public override void Update(){
        base.Update();
    }
}
