using UnityEngine;
using System.Collections.Generic;

// The base of every game screen: background, title, back button and device back key, menu music,
// the slanted layout, and the intro animation (horizontal slam-in items and a fade-in that starts
// overexposed).
public class UI_Screen_Thumbdrift_Base : MGUIScreenBase
{
	// While true, sprites and texts created by a screen take part in its intro animation.
	public static bool animatedUIEnabledOnNewObjects = true;

	private const string BG_SPRITE = "uiMenuBG";
	private const string BACK_SPRITE = "gBtnBack";
	private const float SLANT_DEGREES = 10f;
	private const float SLAM_DURATION = 0.3f;
	private const float SLAM_STAGGER = 0.06f;
	private const float FADE_DURATION = 0.4f;

	protected bool _triggerMenuMusic = true;
	protected bool _handleBackButton = false;
	protected bool _useBG = true;
	protected bool straightUI = false;

	protected MGButton _backBtn;
	protected MGBaseObject _bg;
	protected float _bgExposureMax = 1f;
	protected float _hSlamIntroStack = 0f;

	protected Vector3 slantForward = Vector3.right;
	protected Vector3 slantBackward = Vector3.left;

	private int _framesOpen;
	private float _animTime;
	private Dictionary<MGBaseObject, float> _animStart = new Dictionary<MGBaseObject, float>();
	// x = direction, y = delay factor, z = offset currently applied; the wait is the intro stack
	// when the item was added times the delay factor.
	private Dictionary<MGBaseObject, Vector3> _slamItems = new Dictionary<MGBaseObject, Vector3>();
	private Dictionary<MGBaseObject, float> _slamStack = new Dictionary<MGBaseObject, float>();
	private List<MGBaseObject> _fadeItems = new List<MGBaseObject>();
	private HashSet<MGBaseObject> _overexposed = new HashSet<MGBaseObject>();
	private Dictionary<MGBaseObject, Color> _fadeTargets = new Dictionary<MGBaseObject, Color>();
	private Dictionary<MGBaseObject, float> _fadeAlphas = new Dictionary<MGBaseObject, float>();
	private Dictionary<MGBaseObject, float> _maxAlphas = new Dictionary<MGBaseObject, float>();

	public override void init()
	{
		base.init();

		// Straight screens lay out along the horizontal; the others along a 10 degree slant.
		float slant = straightUI ? 0f : MathLib.degreesToRadians(SLANT_DEGREES);
		slantForward = new Vector3(Mathf.Cos(slant), Mathf.Sin(slant), 0f);
		slantBackward = -slantForward;
	}

	protected bool isPortrait
	{
		get { return Screen.height >= Screen.width; }
	}

	public override void openScreen()
	{
		_framesOpen = 0;
		_animTime = 0;
		_hSlamIntroStack = 0;
		// Texts created without a font use the current language's font.
		MGTextField.defaultFont = GE_Assets.instance.currentFont;

		base.openScreen();

		if (_triggerMenuMusic && MGSoundManager.instance != null && MGLocalStorage.getInt("musicOn", 1) > 0)
		{
			MGSoundManager.instance.setMusic("td_menuloop");
			MGSoundManager.instance.ChangeMusicVolume(0.6f);
		}
	}

	protected override void createScreenArrangement()
	{
		_bg = null;
		if (_useBG)
		{
			createBG(BG_SPRITE);
		}

		string title = screenTitle;
		if (title != null)
		{
			MGTextField titleText = createText(title, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.currentFont, 64);
			titleText.y = topBorder - 110;
		}
	}

	// Screens made only of the base arrangement and a back button show their copy-deck title.
	private string screenTitle
	{
		get
		{
			if (this is UI_Screen_Credits) return GE_CopyDeck.ScreenTitle_Credits;
			if (this is UI_Screen_Missions) return GE_CopyDeck.ScreenTitle_Missions;
			if (this is UI_Screen_OtherGames) return GE_CopyDeck.ScreenTitle_OtherGames;
			if (this is UI_Screen_Everyplay) return GE_CopyDeck.ScreenTitle_Everyplay;
			if (this is UI_Screen_DailyRewards) return GE_CopyDeck.ScreenTitle_DailyRewards;
			return null;
		}
	}

	// The background covers the whole screen behind everything else.
	protected void createBG(string spriteName)
	{
		_bg = createSprite(spriteName);
		_bg.s = Mathf.Max(rightBorder * 2f / _bg.baseW, topBorder * 2f / _bg.baseH);
		_bg.lz = 100;
	}

	protected void createBackBtn(bool animate = true)
	{
		bool animated = animatedUIEnabledOnNewObjects;
		animatedUIEnabledOnNewObjects = animated && animate;
		_backBtn = createButtonSprite(BACK_SPRITE, handleBack);
		animatedUIEnabledOnNewObjects = animated;

		_backBtn.x = leftBorder + _backBtn.w2 + 30;
		_backBtn.y = topBorder - _backBtn.h2 - 30;
		_handleBackButton = true;
	}

	// Back goes to the previous screen in the menu system's trail.
	protected virtual void handleBack(MGUIInteraction uii = null)
	{
		_parentSystem.openPreviousScreenInTrail();
	}

	#region object creation

	public override MGBaseObject createSprite(string inName)
	{
		MGBaseObject obj = base.createSprite(inName);
		addToIntro(obj, true);
		return obj;
	}

	public override T createSprite<T>(string inName)
	{
		T obj = base.createSprite<T>(inName);
		addToIntro(obj, true);
		return obj;
	}

	// A tinted sprite. The tint is also where its fade-in ends, unless useAsFadeColor is false.
	public MGBaseObject createSprite(string inName, Color? inColor, bool useAsFadeColor = true, bool includeChildren = true, bool overexpose = true)
	{
		MGBaseObject obj = createSprite(inName);
		if (!overexpose)
		{
			removeFromOverexposureList(obj);
		}
		if (inColor.HasValue)
		{
			MGMeshUtil.setMeshColor(obj, inColor.Value, includeChildren);
			if (useAsFadeColor && _fadeItems.Contains(obj))
			{
				_fadeTargets[obj] = inColor.Value;
			}
		}
		return obj;
	}

	public override MGTextField createText(string inString, MGTextField.hAlign inHAlignment = MGTextField.hAlign.center, MGTextField.vAlign inVAlignment = MGTextField.vAlign.center, Color? inColor = null, Font inFont = null, int inSize = 0, float fieldWidthLimit = 0)
	{
		MGTextField txt = base.createText(inString, inHAlignment, inVAlignment, inColor, inFont, inSize, fieldWidthLimit);
		if (txt != null && !straightUI)
		{
			txt.rz = MathLib.degreesToRadians(SLANT_DEGREES);
		}
		addToIntro(txt, false);
		return txt;
	}

	#endregion

	#region intro animation

	private void addToIntro(MGBaseObject obj, bool overexpose)
	{
		if (obj == null || !animatedUIEnabledOnNewObjects)
		{
			return;
		}
		_animStart[obj] = _animTime;
		_fadeItems.Add(obj);
		if (overexpose && obj.GetComponent<Renderer>() != null)
		{
			_overexposed.Add(obj);
		}
	}

	// A sprite that slides in from the side (dir -1: from the left) to pos. Items added to the
	// intro stack follow one another; delay scales that wait (0: no wait).
	public MGBaseObject addHorizontalSlamItem(string spriteName, Vector3 pos, float dir = -1, float delay = 1, bool addToIntroStack = true)
	{
		MGBaseObject obj = createSprite(spriteName);
		obj.transform.position = pos;
		if (!animatedUIEnabledOnNewObjects)
		{
			return obj;
		}

		float offset = dir * rightBorder * 2f;
		obj.transform.position += new Vector3(offset, 0, 0);
		_slamItems[obj] = new Vector3(dir, delay, offset);
		_slamStack[obj] = _hSlamIntroStack;
		if (addToIntroStack)
		{
			_hSlamIntroStack += SLAM_STAGGER;
		}
		return obj;
	}

	public void changeSlamPosition(MGBaseObject obj, Vector3 pos)
	{
		float offset = _slamItems.ContainsKey(obj) ? _slamItems[obj].z : 0;
		obj.transform.position = pos + new Vector3(offset, 0, 0);
	}

	public void changeSlamDelay(MGBaseObject obj, float delay)
	{
		if (_slamItems.ContainsKey(obj))
		{
			Vector3 slam = _slamItems[obj];
			slam.y = delay;
			_slamItems[obj] = slam;
		}
	}

	// Restarts the intro timeline (and the slam stagger) for what the screen builds next.
	public void resetAnimationData()
	{
		_animTime = 0;
		_hSlamIntroStack = 0;
		List<MGBaseObject> keys = new List<MGBaseObject>(_animStart.Keys);
		foreach (MGBaseObject obj in keys)
		{
			_animStart[obj] = 0;
		}
	}

	public void changeTargetFadeColorOnObj(MGBaseObject obj, Color c)
	{
		if (_fadeItems.Contains(obj))
		{
			_fadeTargets[obj] = c;
		}
		else
		{
			applyColor(obj, c);
		}
	}

	public void changeMaxAlphaOnObj(MGBaseObject obj, float maxAlpha)
	{
		_maxAlphas[obj] = maxAlpha;
	}

	public void removeFromOverexposureList(MGBaseObject obj)
	{
		_overexposed.Remove(obj);
	}

	private void applyColor(MGBaseObject obj, Color c)
	{
		MGTextField txt = obj as MGTextField;
		if (txt != null)
		{
			if (txt.uText != null) txt.uText.color = c;
		}
		else
		{
			MGMeshUtil.setMeshColor(obj, c, false);
		}
	}

	private void setOverexposure(MGBaseObject obj, float amount)
	{
		Renderer r = obj.GetComponent<Renderer>();
		if (r != null)
		{
			r.material.SetFloat("_Overexpose", amount);
		}
	}

	private void updateIntro()
	{
		// Unscaled time, so screens shown while the game is paused still finish their intro.
		_animTime += MGTime.deltaTimeUnscaled;

		for (int i = _fadeItems.Count - 1; i >= 0; i--)
		{
			MGBaseObject obj = _fadeItems[i];
			if (obj == null)
			{
				forget(obj);
				continue;
			}
			float p = Mathf.Clamp01((_animTime - _animStart[obj]) / FADE_DURATION);
			stepFade(obj, p);
			if (p >= 1)
			{
				forget(obj);
			}
		}

		List<MGBaseObject> slams = new List<MGBaseObject>(_slamItems.Keys);
		foreach (MGBaseObject obj in slams)
		{
			if (obj == null)
			{
				_slamItems.Remove(obj);
				_slamStack.Remove(obj);
				continue;
			}
			Vector3 slam = _slamItems[obj];
			float start = (_animStart.ContainsKey(obj) ? _animStart[obj] : 0) + _slamStack[obj] * slam.y;
			float p = Mathf.Clamp01((_animTime - start) / SLAM_DURATION);
			// Eases out: fast at first, settling on the target.
			float offset = slam.x * rightBorder * 2f * Mathf.Pow(1 - p, 3);
			obj.transform.position += new Vector3(offset - slam.z, 0, 0);
			slam.z = offset;
			_slamItems[obj] = slam;
			if (p >= 1)
			{
				_slamItems.Remove(obj);
				_slamStack.Remove(obj);
				if (!_fadeItems.Contains(obj))
				{
					_animStart.Remove(obj);
				}
			}
		}
	}

	// Texts fade their alpha up to where they were created (or to the target colour); sprites start
	// overexposed and settle to normal, and take the target colour if one was given.
	private void stepFade(MGBaseObject obj, float p)
	{
		if (_overexposed.Contains(obj))
		{
			setOverexposure(obj, (obj == _bg ? _bgExposureMax : 1f) * (1 - p));
		}

		bool hasTarget = _fadeTargets.ContainsKey(obj);
		float maxAlpha = _maxAlphas.ContainsKey(obj) ? _maxAlphas[obj] : 1f;
		MGTextField txt = obj as MGTextField;

		if (txt != null && txt.uText != null)
		{
			if (!_fadeAlphas.ContainsKey(obj))
			{
				_fadeAlphas[obj] = txt.uText.color.a;
			}
			Color c = hasTarget ? _fadeTargets[obj] : txt.uText.color;
			c.a = Mathf.Min(hasTarget ? _fadeTargets[obj].a : _fadeAlphas[obj], maxAlpha) * p;
			txt.uText.color = c;
		}
		else if (txt == null && hasTarget)
		{
			Color c = _fadeTargets[obj];
			c.a = Mathf.Min(c.a, maxAlpha) * p;
			MGMeshUtil.setMeshColor(obj, c, false);
		}
	}

	private void forget(MGBaseObject obj)
	{
		_fadeItems.Remove(obj);
		_overexposed.Remove(obj);
		_fadeTargets.Remove(obj);
		_fadeAlphas.Remove(obj);
		_maxAlphas.Remove(obj);
		if (!_slamItems.ContainsKey(obj))
		{
			_animStart.Remove(obj);
		}
	}

	#endregion

	public override void destructObjects()
	{
		base.destructObjects();

		_animStart.Clear();
		_slamItems.Clear();
		_slamStack.Clear();
		_fadeItems.Clear();
		_overexposed.Clear();
		_fadeTargets.Clear();
		_fadeAlphas.Clear();
		_maxAlphas.Clear();
	}

	public override void Update()
	{
		base.Update();

		updateIntro();

		// Skipped on the frame the screen opened, so the key press that opened it is not reused.
		_framesOpen++;
		if (_handleBackButton && _framesOpen > 1 && Input.GetKeyDown(KeyCode.Escape))
		{
			handleBack();
		}
	}
}
