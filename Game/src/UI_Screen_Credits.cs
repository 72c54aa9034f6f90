/*
 * Credits screen that adds only a back button to the shared base arrangement.
 */
using UnityEngine;

public class UI_Screen_Credits : UI_Screen_Thumbdrift_Base {
    protected override void createScreenArrangement(){
        base.createScreenArrangement();
			createBackBtn();

    }
    public override void Update(){
        base.Update();
    }
}
