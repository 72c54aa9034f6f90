/*
 * Post-share screen that shows a tap-to-continue prompt and moves to the game-over screen on any
 * touch release.
 */
using UnityEngine;

public class UI_Screen_DidShare : UI_Screen_Thumbdrift_Base {
    MGTextField _tsfxLabel;


	/// <summary>
	/// The base arrangement is not called, so only the prompt sprite is laid out.
	/// </summary>
	protected override void createScreenArrangement(){
		MGBaseObject row = createSprite("gTapToContinue");
		row.y = bottomBorder+row.h2 + 50;
	}
	public override bool handleUp(int tID, Vector3 tPosition){
		bool captured = base.handleUp (tID, tPosition);
		// Runs whether or not the base captured the touch, and passes "didShare" as the game-over
		// screen's input.
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>("didShare");
		return captured;
	}
    public override void Update(){
        base.Update();
    }
}
