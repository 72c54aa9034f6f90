/*
 * Overlays a message or a newly unlocked car on top of the current view. Each create method clears
 * existing objects, resets the slam stacking and builds a dark full-screen panel with shadowed
 * text. handleUp dismisses the overlay only after half a second has passed, counted by Update, so
 * the tap that opened it cannot close it.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 	 - Screen to display notification when:
  1) User has reached new level
  2) User has finally unlocked new car 
*/
public class UI_Screen_Notification : UI_Screen_Thumbdrift_Base
{
	/// <summary>
	/// Set on every init, so it always refers to the most recently initialised notification screen.
	/// </summary>
	static UI_Screen_Notification _instance;

	float _clickTimer;

	public UI_Screen_Notification()
	{
	}

    public override void init()
    {
        // The music trigger is cleared before base init runs.
        _triggerMenuMusic = false;
        base.init();
        _instance = this;
    }

	public static UI_Screen_Notification instance
	{
		get {return _instance;}
	}

	#region - Overrides
	
	protected override void createScreenArrangement()
	{
        _useBG = false;
		base.createScreenArrangement();		
		// Resetting the timer here starts the half-second dismiss delay again each time the screen
		// is built.
		_clickTimer = 0.0f;

	}

	public override bool handleUp(int tID,Vector3 tPosition)
	{
        // Taps before 0.5 s go to the base handler. After that, a tap goes to game-over handling
        // when a game engine exists, or to level select when it does not.
        if (_clickTimer > 0.5f)
        {
            if (GE_GameEngine.instance != null)
            {
                GE_GameEngine.instance.setGameoverUI();
                return true;
            }
            else
            {
                MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>();
                return true;
            }
        }
        return base.handleUp(tID, tPosition);
	}
	#endregion

	/*
		 - Method's call to show notification when
  1) User has reached new level, has unlocked new level
  2) User has finally unlocked new car 
  */
	public void createLevelNotification (string title, string body, string customULSprite = "")
	{
		//BASE PREP

		_hSlamIntroStack = 0f;
		
		// Removes any objects already built, so calling this again replaces the content instead of
		// stacking on top of it.
		destructObjects();


		MGBaseObject ulSprite = null;


		// The optional banner is scaled to 110% of the screen width and then flattened vertically
		// to 85%.
		if (customULSprite != string.Empty) {
		
			ulSprite = addHorizontalSlamItem (customULSprite, new Vector3 (0,0,15), -1f, 1f, false);

			ulSprite.s = MGUIScreenBase.rightBorder * 2 / ulSprite.baseW * 1.1f;
			
			ulSprite.sy *= 0.85f;
		}

		MGBaseObject hslam = addHorizontalSlamItem("g256Square",new Vector3(0f,0,25),-1f,1f, false);
		MGMeshUtil.setMeshColor(hslam, new Color(0f, 0f, 0f, 0.75f),false);
		// Covers twice the screen in both directions with 75% black, using the same 256-unit
		// square maths as the width.
		hslam.sx = MGUIScreenBase.rightBorder * 2f / 256f * 2f;
		hslam.sy = MGUIScreenBase.topBorder * 2f / 256f * 2f;



		MGTextField textTitle = createText(title,MGTextField.hAlign.center,MGTextField.vAlign.center,null,null, 64, 0f);
		textTitle.y = 25;
		var shadow1 = textTitle.gameObject.AddComponent<Shadow>();
		shadow1.effectColor = new Color(0f, 0f, 0f, 0.5f);
		shadow1.effectDistance = new Vector2(2.5f, -4f);

		MGTextField textBody = createText(body,MGTextField.hAlign.center,MGTextField.vAlign.center,null,null, 48, 0f);
		// Places the body 8 units below the title, measured between their edges.
		textBody.y = textTitle.y - textTitle.h2 - textBody.h2 - 8f;
		var shadow2 = textBody.gameObject.AddComponent<Shadow>();
		shadow2.effectColor = new Color(0f, 0f, 0f, 0.5f);
		shadow2.effectDistance = new Vector2(2.5f, -4f);
	}

	/*
	 - Method's call to show notification when
	1) User has finally unlocked new car 
	*/
	
	public void createCarNotification(GE_PlayerCar car)
	{
		//BASE PREP
		
		_hSlamIntroStack = 0f;
		
		destructObjects();

		MGBaseObject ulSprite = null;

		// A dark grey strip across the screen, 110% of the screen width and one unit high.
		ulSprite = addHorizontalSlamItem("g256Square", new Vector3(0,0,15), -1f, 1f, false);;
		
		MGMeshUtil.setMeshColor(ulSprite,GE_Assets.instance.color_UI_darkGrey,false);
		ulSprite.sx = MGUIScreenBase.rightBorder * 2 / ulSprite.baseW * 1.1f;
		ulSprite.sy = 1;
		
		MGBaseObject hslam = addHorizontalSlamItem("g256Square",new Vector3(0f,0,25),-1f,1f, false);
		MGMeshUtil.setMeshColor(hslam, new Color(0f, 0f, 0f, 0.75f),false);
		hslam.sx = MGUIScreenBase.rightBorder * 2f / 256f * 2f;
		hslam.sy = MGUIScreenBase.topBorder * 2f / 256f * 2f;

		MGTextField txtTitle = createText(GE_CopyDeck.NewCarUnlocked,MGTextField.hAlign.left,MGTextField.vAlign.center,null,null, 64, 0f);
		txtTitle.ly = -35;
		// Left-aligned text starts 40% of the strip's width left of centre, and the body text
		// reuses this offset.
		txtTitle.lx = -ulSprite.w * 0.4f;
		var shadow1 = txtTitle.gameObject.AddComponent<Shadow>();
		shadow1.effectColor = new Color(0f, 0f, 0f, 0.5f);
		shadow1.effectDistance = new Vector2(2.5f, -4f);

		MGTextField txtBody = createText(car.carDisplayName,MGTextField.hAlign.left,MGTextField.vAlign.center,null,null, 48, 0f);
		txtBody.y = txtTitle.y - txtTitle.h2 - txtBody.h2 - 8f;
		txtBody.lx = txtTitle.lx;
		var shadow2 = txtBody.gameObject.AddComponent<Shadow>();
		shadow2.effectColor = new Color(0f, 0f, 0f, 0.5f);
		shadow2.effectDistance = new Vector2(2.5f, -4f);

		// A fully transparent block that acts only as a parent for the car copy.
		MGBaseObject mblock = addHorizontalSlamItem("g256Square",new Vector3(0f,0,25),-1f,1f, false);
		MGMeshUtil.setMeshColor(mblock, new Color(0f, 0f, 0f, 0f),false);

		//Instantiate a new car object, of an existing car object and place it in mblock mesh, which acts as parent so it's easier to manage the position of car in canvas
		GE_PlayerCar modifiedCar = createObj<GE_PlayerCar>(car.transform);
		// The copied car has its component disabled and its collider object turned off, so it
		// stays a static display.
		modifiedCar.enabled = false;
		modifiedCar.colliderObj.SetActive (false);
		modifiedCar.transform.parent = mblock.transform;
		modifiedCar.transform.localPosition = new Vector3 (210,-60f, -275f) ;		
		modifiedCar.transform.localRotation = Quaternion.Euler (5f, 200f, 15f);
		// Scaled by 100 and moved to the MGUI layer together with its children.
		modifiedCar.s = 100;

		MGTools.recursiveLayerChange (modifiedCar.transform, "MGUI");
	}

	public override void Update()
	{
		base.Update();

		// Counts up with no limit; handleUp only compares it against 0.5 s.
		_clickTimer+=MGTime.deltaTime;
	}
}
