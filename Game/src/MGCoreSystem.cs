/*
 * Builds and owns a tree of game objects, UI screens, object pools and nested sub-systems under
 * one MonoBehaviour, and routes user input through them. The factory methods create a GameObject
 * with an MGBaseObject component, give it this system as parent, set its layer, call init and
 * queue it so the next Update calls secondaryInit once. UI screens are made on demand, one per
 * screen type, and kept inactive until openUIScreen swaps the current screen and records it in a
 * back-navigation trail. handleUserInput turns touches or mouse state into down, moved, up, pinch
 * and wheel calls; down, moved and up go first to the current screen and then to every sub-system.
 * openUIScreen dereferences the UI camera, so one must be found by init before a screen opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MGCoreSystem : MonoBehaviour
{
	/// <summary>
	/// Set through setParentSystem by the system that created this one with addSubSystem or
	/// addSubSystemFromPrefab.
	/// </summary>
	protected MGCoreSystem _parentSystem;
	protected MGUIScreenBase _currentScreen;
	private List<Touch> _touches;
	/// <summary>
	/// On desktop it holds the mouse position from the previous handleUserInput call; on mobile it
	/// holds the last single-finger touch position.
	/// </summary>
	protected Vector3 _lastInputPosition;
	/// <summary>
	/// On desktop it is mouse movement between the last two handleUserInput calls. On mobile it is
	/// zeroed each call and set only for a single moving finger, as delta times deltaTime.
	/// </summary>
	protected Vector3 _inputPositionDiff;
	/// <summary>
	/// Compared squared against _dragAmount, so the default of 1 from init needs summed squared
	/// movement of at least 1 before moves are passed on.
	/// </summary>
	protected float _dragThreshhold;
	/// <summary>
	/// Sum of squared move lengths since the last handleDown; handleDown resets it to zero.
	/// </summary>
	protected float _dragAmount;
	/// <summary>
	/// Two slots per array, refreshed each Update; only slot 0 is written, from the mouse, in
	/// centred coordinates with y pointing down.
	/// </summary>
	protected float[] touchX = new float[2];
	protected float[] touchY = new float[2];
	protected bool[] touchActive = new bool[2];
	/// <summary>
	/// Objects created since the last Update; Update calls secondaryInit on each and then empties
	/// the list.
	/// </summary>
	private List<MGBaseObject> _newObjects = new List<MGBaseObject>();
	/// <summary>
	/// Every pool made by createObjectPool, cleared by destructObjects.
	/// </summary>
	private List<MGObjectPool> _poolList = new List<MGObjectPool>();
	/// <summary>
	/// One screen instance per screen class, kept for reuse after it closes.
	/// </summary>
	private Dictionary<Type, MGUIScreenBase> _uiScreens = new Dictionary<Type, MGUIScreenBase>();
	private Dictionary<Type, MGCoreSystem> _subSystems = new Dictionary<Type, MGCoreSystem>();
	/// <summary>
	/// Screen classes in opening order, newest last; a class can appear more than once.
	/// </summary>
	private List<Type> _screenTrail = new List<Type>();
	protected Camera _uiCamera;
	protected Transform _uiCameraTramsform;

	/// <summary>
	/// Looks for a camera on this object's children, and if there is none, falls back to the single
	/// camera found up the parent hierarchy. The first camera on the "MGUI" layer wins. A null
	/// fallback result is skipped, leaving _uiCamera null. The warning fires only when exactly one
	/// camera was found, it is off the MGUI layer, and this object is on it.
	/// </summary>
	public virtual void init()
	{
		_dragThreshhold = 1.0f;
		if (_uiCamera == null)
		{
			Camera[] cams = gameObject.GetComponentsInChildren<Camera>();
			if (cams.Length < 1)
			{
				cams = new Camera[]{gameObject.findComponentInParentHeirarchy<Camera>()};
			}
			foreach (var c in cams)
			{
				if (c != null)
				{
					if (c.gameObject.layer == LayerMask.NameToLayer("MGUI"))
					{
						_uiCamera = c;
						_uiCameraTramsform = c.transform;
						break;
					}
					else if (
						cams.Length == 1
						&& gameObject.layer == LayerMask.NameToLayer("MGUI")
					)
					{
						Debug.LogWarning("found camera but not on MGUI layer");
					}
				}
			}
		}
	}
	public Camera uiCam
	{
		get { return _uiCamera; }
	}
	public Transform uiCamTransform
	{
		get { return _uiCameraTramsform; }
	}
	/// <summary>
	/// Empty hook for subclasses.
	/// </summary>
	public virtual void reset()
	{}

	public MGUIScreenBase getCurrentScreen()
	{
		return _currentScreen;
	}

	/// <summary>
	/// Asks every registered UI screen, open or not, to recompute its viewport scale.
	/// </summary>
	public void recalculateUIScreenScaleValues()
	{
		foreach (var kvp in _uiScreens)
		{
			kvp.Value.calculateViewPortScale();
		}
	}
	#region OBJECT CREATION/DESTRUCTION

	/// <summary>
	/// The pool's container is parented under this system, and the pool is registered so
	/// destructObjects clears it.
	/// </summary>
	public virtual MGObjectPool createObjectPool(string inName)
	{
		MGObjectPool pool = new MGObjectPool();
		pool.container = new GameObject(inName);
		pool.container.transform.parent = transform;
		_poolList.Add(pool);
		return pool;
	}

	/// <summary>
	/// Inserts a new parent with an MGCamera component between this system and the given camera,
	/// both zeroed locally, so moving the MGCamera moves the camera with it.
	/// </summary>
	public MGCamera attachMGCamera(Camera attachedCamera)
	{
		GameObject camParent = new GameObject("mgCam_" + attachedCamera.name);
		MGCamera mgCam = camParent.AddComponent<MGCamera>();
		mgCam.init();
		mgCam.transform.parent = transform;
		mgCam.transform.localPosition = Vector3.zero;
		attachedCamera.transform.parent = mgCam.transform;
		attachedCamera.transform.localPosition = Vector3.zero;

		return mgCam;
	}

	/// <summary>
	/// Wraps a render texture in a one-frame sprite whose size equals the texture's width and
	/// height, with every offset argument zero.
	/// </summary>
	public virtual MGBaseObject createRTTSprite(RenderTexture rtInstnace, string shader)
	{
		GameObject obj = new GameObject(rtInstnace.name);
		MGBaseObject mgObj = obj.AddComponent<MGBaseObject>();
		obj.layer = gameObject.layer;
		obj.transform.parent = transform;
		mgObj.setParentSystem(this);

		MGSpriteData spriteData = new MGSpriteData();
		spriteData.prepArraysWithNumFrames(1);
		spriteData.initData("rtt", rtInstnace.width, rtInstnace.height, 0, 0, 0, 0, 0, 0);
		spriteData.createBaseRenderDataFromSourceSize(rtInstnace.width, rtInstnace.height);
		mgObj.initFromRTInstance(spriteData, rtInstnace, shader);
		mgObj.init();
		_newObjects.Add(mgObj);
		return mgObj;
	}

	/// <summary>
	/// Shorthand for centred text with the default colour and font, and an optional size and width
	/// limit.
	/// </summary>
	public virtual MGTextField createText(string inString, int inSize, float fieldWidthLimit = 0)
	{
		return createText(inString, MGTextField.hAlign.center, MGTextField.vAlign.center, null, null, inSize, fieldWidthLimit);
	}

	public virtual MGTextField createText(string inString, Color? inColor)
	{
		return createText(inString, MGTextField.hAlign.center, MGTextField.vAlign.center, inColor);
	}

	/// <summary>
	/// The object is named after the first 10 characters of the text. Without an explicit or
	/// default font it logs an error and returns an empty MGTextField object, not null.
	/// </summary>
	public virtual MGTextField createText(string inString, MGTextField.hAlign inHAlignment = MGTextField.hAlign.center, MGTextField.vAlign inVAlignment = MGTextField.vAlign.center, Color? inColor = null, Font inFont = null, int inSize = 0, float fieldWidthLimit = 0)
	{
		// if no font has been specified, attempt to use the default UGUI font
		if (inFont == null)
		{
			if (MGTextField.defaultFont != null)
			{
				inFont = MGTextField.defaultFont;
			}
			else
			{
				Debug.LogError("@@@ ERROR: no UGUI font supplied and no default is set, creating empty MGTextField object");
				return createObj<MGTextField>("FAILED TEXT FIELD");
			}
		}

		MGTextField mgText = createObj<MGTextField>("uguitext_" + (inString.Length > 10 ? inString.Substring(0, 10) : inString));
		Text uguiText = mgText.gameObject.AddComponent<Text>();
		RectTransform trans = uguiText.GetComponent<RectTransform>();

		uguiText.horizontalOverflow = HorizontalWrapMode.Overflow;
		uguiText.verticalOverflow = VerticalWrapMode.Overflow;
		uguiText.alignment = TextAnchor.MiddleCenter;

		// Only the horizontal part of the anchor follows inHAlignment; the vertical part always
		// stays middle.
		if (inHAlignment == MGTextField.hAlign.left) { uguiText.alignment = TextAnchor.MiddleLeft; }
		if (inHAlignment == MGTextField.hAlign.right) { uguiText.alignment = TextAnchor.MiddleRight; }

		uguiText.supportRichText = false;

		#region Font and Alignment Choices

		// Best fit with the max size equal to the font size lets dynamic-font text shrink to fit
		// but never grow past the requested size.
		if (inFont != null && inFont.dynamic)
		{
			uguiText.resizeTextForBestFit = true;
		}

		uguiText.font = inFont;
		uguiText.fontSize = inSize > 0 ? inSize : MGTextField.defaultFontSize;
		uguiText.text = inString;
		uguiText.color = (Color)(inColor.HasValue ? inColor : MGTextField.defaultColor);
		uguiText.resizeTextMaxSize = inSize > 0 ? inSize : MGTextField.defaultFontSize;

		mgText.tfType = TFType.uguitext;
		mgText.uText = uguiText;

		// Left or top alignment leaves the existing pivot untouched. Right sets the x pivot to 1,
		// and bottom sets the y pivot to 1; only hPivot.x and vPivot.y reach the RectTransform.
		switch (inHAlignment)
		{
			case MGTextField.hAlign.center : mgText.hPivot = new Vector2(0.5f, 0.5f); break;
			case MGTextField.hAlign.right : mgText.hPivot = Vector2.one; break;
		}

		switch (inVAlignment)
		{
			case MGTextField.vAlign.center : mgText.vPivot = new Vector2(0.5f, 0.5f); break;
			case MGTextField.vAlign.bottom : mgText.vPivot = Vector2.one; break;
		}
		#endregion

		// With a positive limit smaller than the preferred width, the text wraps and the rect is
		// clamped. For example, a preferred width of 300 with a limit of 200 gives a width of 200,
		// and the height is then read after wrapping is on.
		float finalWidth = uguiText.preferredWidth;

		if (uguiText.preferredWidth > fieldWidthLimit && fieldWidthLimit > 0)
		{
			uguiText.horizontalOverflow = HorizontalWrapMode.Wrap;
			finalWidth = fieldWidthLimit;
			mgText.h = uguiText.flexibleHeight;
		}

		trans.sizeDelta = new Vector2(finalWidth, uguiText.preferredHeight);
		trans.pivot = new Vector2(mgText.hPivot.x, mgText.vPivot.y);
		mgText.w = uguiText.preferredWidth;

		// Height is the larger of any value set above and the preferred height.
		if (uguiText.preferredHeight > mgText.h)
		{
			mgText.h = uguiText.preferredHeight;
		}
		mgText.s *= UpdateScaleBasedOnFont(inFont);

		return mgText;
	}
	/// <summary>
	/// Returns a scale factor for fonts of certain languages: ru 0.7, ar 0.9, pt_PT 0.8, and 1 for
	/// any other. Checks run in that order, so the first match wins.
	/// </summary>
	private float UpdateScaleBasedOnFont(Font chosenFont)
	{
		if (GE_Assets.instance.DoesFontMatch(chosenFont, DTranslation.eLanguage.ru))
		{
			return 0.7f;
		}
		if (GE_Assets.instance.DoesFontMatch(chosenFont, DTranslation.eLanguage.ar))
		{
			return 0.9f;
		}
		if (GE_Assets.instance.DoesFontMatch(chosenFont, DTranslation.eLanguage.pt_PT))
		{
			return 0.8f;
		}
		return 1f;
	}

	/// <summary>
	/// An empty font name falls back to the default bitmap font. If that is also empty, only a
	/// warning is logged and creation goes on.
	/// </summary>
	public virtual MGTextField createBitmapText(string inString, MGTextField.hAlign inHAlignment = MGTextField.hAlign.center, MGTextField.vAlign inVAlignment = MGTextField.vAlign.center, Color? inColor = null, string inFont = "", float fieldWidthLimit = 0)
	{
		if (inFont.Length < 1)
		{
			inFont = MGTextField.defaultBitmapFont;
		}

		if (inFont.Length < 1)
		{
			Debug.LogWarning("createText failed, no font specified and no default font set");
		}

		// The temporary name is the first space-separated word, cut to 12 characters: "Hello
		// wonderful world" becomes "Hello". After setBitmapString the object is renamed to the
		// full string.
		string objName = inString;

		if (objName.Split(' ').Length > 1)
		{
			objName = objName.Split(' ')[0];
		}

		if (objName.Length > 12)
		{
			objName = objName.Substring(0, 12);
		}

		MGTextField textField = createObj<MGTextField>(objName);

		if (textField)
		{
			textField.fieldWidthLimit = fieldWidthLimit;
			textField.alignment = inHAlignment;
			textField.vertAlignment = inVAlignment;
			textField.setBitmapString(inString, inHAlignment, inVAlignment, inFont, inColor);
			textField.gameObject.name = inString;
		}

		return textField;
	}

	/// <summary>
	/// char.ConvertFromUtf32 throws for values that are not valid code points, so keyCode must be a
	/// Unicode scalar value.
	/// </summary>
	public virtual MGFontCharacterSprite createFontCharacterFromKeycode(int keyCode, string inFont)
	{
		var obj = new GameObject("fontCharacter_" + char.ConvertFromUtf32(keyCode));
		MGFontCharacterSprite sprite = obj.AddComponent<MGFontCharacterSprite>();
		sprite.setParentSystem(this);
		sprite.createSpriteData(MGBitmapFontLoader.getSpriteForKeycode(keyCode, inFont));

		// If the keycode has no character data, the created GameObject is destroyed and null is
		// returned.
		if (sprite.charData == null)
		{
			UnityEngine.Object.Destroy(obj);
			return null;
		}

		// Layering, parenting, init and queueing happen only once the character data is known to
		// exist.
		obj.layer = gameObject.layer;
		obj.transform.parent = transform;

		sprite.init();
		_newObjects.Add(sprite);
		return sprite;
	}

	/// <summary>
	/// Sprite data is looked up in the atlas by the same name that is given to the GameObject.
	/// </summary>
	public virtual MGBaseObject createSprite(string inName)
	{
		GameObject obj = new GameObject(inName);
		MGBaseObject sprite = obj.AddComponent<MGBaseObject>();
		sprite.setParentSystem(this);
		sprite.createSpriteData(MGAtlasLoader.getSpriteNamed(inName));

		obj.layer = gameObject.layer;
		obj.transform.parent = transform;

		sprite.init();
		_newObjects.Add(sprite);
		return sprite;
	}

	/// <summary>
	/// Same as createSprite but adds a component of type T.
	/// </summary>
	public virtual T createSprite<T>(string inName) where T : MGBaseObject
	{
		GameObject obj = new GameObject(inName);
		T sprite = obj.AddComponent<T>();

		if (sprite == null)
		{
			Debug.LogError("MGCoreSystem > createSprite > creation failed - could not cast requested type as MGBaseObject (" + inName + ")");
			return null;
		}

		sprite.setParentSystem(this);
		sprite.createSpriteData(MGAtlasLoader.getSpriteNamed(inName));

		obj.layer = gameObject.layer;
		obj.transform.parent = transform;

		sprite.init();
		_newObjects.Add(sprite);
		return sprite;
	}

	/// <summary>
	/// Creates a bare component with no sprite data and, unlike the other factories, does not
	/// parent it under this system here.
	/// </summary>
	public virtual T createObj<T>(string inName) where T : MGBaseObject
	{
		GameObject obj = new GameObject(inName);
		T baseObj = obj.AddComponent<T>();

		if (baseObj == null)
		{
			Debug.LogError("MGCoreSystem > createObj > creation failed - could not cast requested type as MGBaseObject (" + inName + ")");
			return null;
		}

		baseObj.setParentSystem(this);
		obj.layer = gameObject.layer;

		baseObj.init();
		_newObjects.Add(baseObj);
		return baseObj;
	}

	/// <summary>
	/// Instantiates the prefab at the origin and needs an MGBaseObject on its root. Copying the
	/// prefab name drops Unity's "(Clone)" suffix. Width and height come from the mesh renderer's
	/// world-space bounds when one exists. The layer is taken from the prefab, whereas the generic
	/// overload uses this system's layer.
	/// </summary>
	public virtual MGBaseObject createObj(Transform prefab)
	{
		Transform newObject = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
		GameObject obj = newObject.gameObject;

		MGBaseObject mgObj = obj.GetComponent<MGBaseObject>();

		if (mgObj == null)
		{
			Debug.LogError("MGCoreSystem > createObj > creation failed - could not cast requested type as MGBaseObject");
			return null;
		}

		mgObj.name = prefab.name;
		mgObj.setParentSystem(this);

		MeshRenderer meshRenderer = mgObj.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			mgObj.w = meshRenderer.bounds.size.x;
			mgObj.h = meshRenderer.bounds.size.y;
		}

		obj.layer = prefab.gameObject.layer;
		obj.transform.parent = transform;

		mgObj.init();
		_newObjects.Add(mgObj);
		return mgObj;
	}
	
	/// <summary>
	/// An empty object with a unit size of 1 by 1.
	/// </summary>
	public virtual MGBaseObject createObj(string objName)
	{
		GameObject obj = new GameObject(objName);
		MGBaseObject mgObj = obj.AddComponent<MGBaseObject>();
		mgObj.name = obj.name;
		
		mgObj.setParentSystem(this);
		mgObj.w = 1f;
		mgObj.h = 1f;
		
		obj.layer = gameObject.layer;
		obj.transform.parent = transform;
		
		mgObj.init();
		_newObjects.Add(mgObj);
		return mgObj;
	}

	public virtual MGBaseObject loadPrefab(string prefabName)
	{
		return loadPrefab<MGBaseObject>(prefabName);
	}
	
	/// <summary>
	/// Loads the prefab from Resources by path as type T, instantiates it and parents it here. It
	/// does not call setParentSystem or init and does not queue the object for secondaryInit.
	/// </summary>
	public virtual T loadPrefab<T>(string prefabName) where T : MGBaseObject
	{
		Debug.Log("loadPrefab > prefabName: " + prefabName);
		T mgObj = UnityEngine.Object.Instantiate(Resources.Load(prefabName, typeof(T))) as T;
		mgObj.transform.parent = transform;
		return mgObj;
	}

	public virtual T createObj<T>(Transform prefab) where T : MGBaseObject
	{
		Transform newObject = UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
		var obj = newObject.gameObject;

		T mgObj = obj.GetComponent<T>();

		if (mgObj == null)
		{
			Debug.LogError("MGCoreSystem > createObj > creation failed - could not get specified component on new instance");
			return null;
		}

		mgObj.name = prefab.name;
		mgObj.setParentSystem(this);

		MeshRenderer meshRenderer = mgObj.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			mgObj.w = meshRenderer.bounds.size.x;
			mgObj.h = meshRenderer.bounds.size.y;
		}

		obj.layer = gameObject.layer;
		obj.transform.parent = transform;

		mgObj.init();
		_newObjects.Add(mgObj);
		return mgObj;
	}

	/// <summary>
	/// triangleCount is passed through unchanged, including its default of -1.
	/// </summary>
	public virtual T createDynamicMesh<T>(string inName, Material inMaterial, int triangleCount = -1) where T : MGBaseObject
	{
		GameObject obj = new GameObject("dynamicMesh_" + inName);
		T mgObj = obj.AddComponent<T>();

		if (mgObj == null)
		{
			Debug.LogError("MGCoreSystem > createDynamicMesh > creation failed - could not cast requested type as MGBaseObject (" + typeof(T) + ")");
			return null;
		}

		mgObj.setParentSystem(this);
		mgObj.createDynamicMesh(inMaterial, triangleCount);

		obj.layer = gameObject.layer;
		obj.transform.parent = transform;

		mgObj.init();
		_newObjects.Add(mgObj);
		return mgObj;
	}

	#endregion
	protected virtual MGUIScreenBase addUIScreen<T>() where T : MGUIScreenBase
	{
		return addUIScreen(typeof(T));
	}

	/// <summary>
	/// The screen gets the UI camera, this system as parent and the MGUI layer before init. It is
	/// then parented, moved to this system's world position and registered. It is left inactive so
	/// nothing shows until openUIScreen. Dictionary.Add throws if the type is already registered.
	/// </summary>
	protected virtual MGUIScreenBase addUIScreen(Type inScreenClass)
	{
		if (_subSystems.ContainsKey(inScreenClass))
		{
			Debug.LogError("MGCoreSystem > addSubSystem > already has subsystem for key: " + inScreenClass);
			return null;
		}

		GameObject obj = new GameObject("UI SCREEN " + inScreenClass);
		MGUIScreenBase uiScreen = obj.AddComponent(inScreenClass) as MGUIScreenBase;
		uiScreen.setCamera(_uiCamera);
		uiScreen.setParentSystem(this);
		uiScreen.gameObject.layer = LayerMask.NameToLayer("MGUI");
		uiScreen.init();
		uiScreen.transform.parent = transform;
		uiScreen.transform.position = transform.position;
		_uiScreens.Add(inScreenClass, uiScreen);

		uiScreen.gameObject.SetActive(false);

		return uiScreen;
	}

	/// <summary>
	/// Only one sub-system per concrete type. SetParent with worldPositionStays false keeps the
	/// prefab's local placement under this system.
	/// </summary>
	protected T addSubSystemFromPrefab<T>(Transform inPrefab) where T : MGCoreSystem
	{
		if (_subSystems.ContainsKey(typeof(T)))
		{
			Debug.LogError("MGCoreSystem > addSubSystem > already has subsystem for key: " + typeof(T));
			return null;
		}

		Transform newObject = UnityEngine.Object.Instantiate(inPrefab, Vector3.zero, Quaternion.identity);
		T subSystem = newObject.gameObject.GetComponent<T>();

		if (subSystem == null)
		{
			Debug.LogError("MGCoreSystem > addSubSystem > failed - could not cast requested type as MGCoreSystem (" + typeof(T) + ")");
			return null;
		}

		subSystem.setParentSystem(this);
		subSystem.init();
		subSystem.transform.SetParent(transform, false);
		_subSystems.Add(typeof(T), subSystem);
		return subSystem;
	}

	/// <summary>
	/// The GameObject is named after the type, and init runs before the sub-system is parented.
	/// </summary>
	protected T addSubSystem<T>() where T : MGCoreSystem
	{
		if (_subSystems.ContainsKey(typeof(T)))
		{
			Debug.LogError("MGCoreSystem > addSubSystem > already has subsystem for key: " + typeof(T));
			return null;
		}

		var obj = new GameObject(typeof(T).ToString());
		T subSystem = obj.AddComponent<T>();
		subSystem.setParentSystem(this);
		subSystem.init();
		subSystem.transform.parent = transform;
		_subSystems.Add(typeof(T), subSystem);
		return subSystem;
	}

	/// <summary>
	/// Looks up the entry by runtime type, calls destruct on the sub-system, then drops the entry.
	/// </summary>
	protected void removeSubSystem(MGCoreSystem inSubSystem)
	{
		if (inSubSystem == null)
		{
			Debug.LogError("### attempting to remove null subSystem");
			return;
		}

		if (_subSystems.ContainsKey(inSubSystem.GetType()))
		{
			inSubSystem.destruct();
			_subSystems.Remove(inSubSystem.GetType());
		}
		else
		{
			Debug.LogError("### removeSubSystem() > _subSystems does not contain: " + inSubSystem.GetType());
		}
	}

	public void setParentSystem(MGCoreSystem inParentSystem)
	{
		_parentSystem = inParentSystem;
	}

	/// <summary>
	/// Creates the screen on first use, then delegates to the Type overload.
	/// </summary>
	public virtual void openUIScreen<T>(string customInputVal = "") where T : MGUIScreenBase
	{
		if (!_uiScreens.ContainsKey(typeof(T)))
		{
			this.addUIScreen<T>();
		}

		openUIScreen(typeof(T), customInputVal);
	}

	/// <summary>
	/// Re-opening the current screen while it is open does nothing; if it is closed, it is opened
	/// again and not closed afterwards. Only screens marked as valid for the trail are recorded.
	/// The new screen receives every MGBaseObject under the outgoing screen. The new screen is
	/// activated, reset, given the custom value and opened before the outgoing one is closed and
	/// deactivated. The shared UI camera is switched off and the new screen's camera switched on
	/// last.
	/// </summary>
	public void openUIScreen(Type inScreenClass, string customInputVal = "")
	{
		if (_uiScreens.ContainsKey(inScreenClass) == false)
		{
			addUIScreen(inScreenClass);
		}

		MGUIScreenBase outgoingScreen = _currentScreen;
		MGUIScreenBase newScreen = _uiScreens[inScreenClass];

		if (outgoingScreen == newScreen && outgoingScreen.isOpen)
			return;

		if (newScreen.validInScreenNavTrail)
		{
			_screenTrail.Add(inScreenClass);
		}

		if (MGSoundManager.instance != null && newScreen.triggerSoundOnOpen)
		{
			MGSoundManager.instance.playGenericOpenScreenSound(0.5f);
		}

		if (_currentScreen != null)
		{
			newScreen.setTransferrableObjects(_currentScreen.gameObject.GetComponentsInChildren<MGBaseObject>());
		}

		_uiCamera.gameObject.SetActive(false);
		_currentScreen = newScreen;
		_currentScreen.gameObject.SetActive(true);
		_currentScreen.reset();
		_currentScreen.setCustomInputVal(customInputVal);
		_currentScreen.openScreen();
		
		// if outgoingScreen is null then this is the first screen to open
		if (outgoingScreen != null && outgoingScreen != _currentScreen)
		{
			outgoingScreen.closeScreen();
			outgoingScreen.gameObject.SetActive(false);
		}

		_currentScreen.screenCamera.gameObject.SetActive(true);
	}

	/// <summary>
	/// Passes to the current screen only; does nothing when none is open.
	/// </summary>
	protected void CleanupOffscreenObjects()
	{
		if (_currentScreen != null)
		{
			_currentScreen.CleanupOffscreenObjects();
		}
	}

	/// <summary>
	/// The first removal drops the current screen's own entry. It returns false, leaving the trail
	/// empty, when fewer than two entries were present; from [A, B] it reopens A and returns true.
	/// </summary>
	public virtual bool openPreviousScreenInTrail()
	{
		if (_screenTrail.Count > 0)
		{
			_screenTrail.RemoveAt(_screenTrail.Count - 1);
		}

		if (_screenTrail.Count > 0)
		{
			// Opening the previous screen adds it to the trail again, so its entry is taken off
			// first; with [A], A opens and the trail is [A] again.
			Type previousScreen = _screenTrail[_screenTrail.Count - 1];
			_screenTrail.RemoveAt(_screenTrail.Count - 1);
			openUIScreen(previousScreen);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Moves the origin to the screen centre and flips y so it points down; on a 1920x1080 screen,
	/// (960, 0) becomes (0, 540).
	/// </summary>
	protected Vector2 worldSpace2DFromTouchPosition(Vector2 inPosition)
	{
		// convert touch co-ordinates from full screen size to viewport size
		float x = inPosition.x - Screen.width / 2f;
		float y = Screen.height / 2f - inPosition.y;
		return new Vector2(x, y);
	}

	/// <summary>
	/// Unity's Destroy is deferred to the end of the frame, so the object still exists for the rest
	/// of this call chain.
	/// </summary>
	public virtual void destruct()
	{
		destructObjects();
		UnityEngine.Object.Destroy(this);
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Pools are cleared before each MGBaseObject below this system is destructed.
	/// GetComponentsInChildren without includeInactive skips objects under inactive children, such
	/// as closed UI screens.
	/// </summary>
	public virtual void destructObjects()
	{
		foreach (var pool in _poolList)
		{
			if (pool != null)
			{
				pool.clearPool();
			}
		}

		MGBaseObject[] children = GetComponentsInChildren<MGBaseObject>();
		for (int i = 0; i < children.Length; i++)
		{
			children[i].destruct();
		}
	}

	#region USER INPUT

	/// <summary>
	/// On mobile platforms touches are handled and the method returns early, so the mouse branch
	/// below never runs there.
	/// </summary>
	public bool handleUserInput()
	{
		bool inputHandled = false;

		if (Application.isMobilePlatform)
		{
			_inputPositionDiff.x = 0;
			_inputPositionDiff.y = 0;

			if (Input.touchCount > 0)
			{
				foreach (var touch in Input.touches)
				{
					// Every began touch calls handleDown with its fingerId, so each finger is
					// reported separately.
					if (touch.phase == TouchPhase.Began)
					{
						_lastInputPosition.x = touch.position.x;
						_lastInputPosition.y = touch.position.y;
						inputHandled = handleDown(touch.fingerId, touch.position) || inputHandled;
					}

					// Runs once per moving touch, so it can run twice per frame. It compares the
					// squared distance between the two fingers with the distance after adding each
					// finger's delta: a larger result is a pinch open, otherwise a pinch close.
					// The centroid is the midpoint of the two fingers.
					if (Input.touchCount == 2 && touch.phase == TouchPhase.Moved)
					{
						Touch tOne = Input.GetTouch(0);
						Touch tTwo = Input.GetTouch(1);
						Vector2 centroid = tOne.position + ((tTwo.position - tOne.position) * 0.5f);
						float startDist = (tOne.position - tTwo.position).sqrMagnitude;
						float currDist = (tOne.position + tOne.deltaPosition - (tTwo.position + tTwo.deltaPosition)).sqrMagnitude;
						// Summed finger speeds, also scaled to a 1024-wide screen: deltas of
						// 10 and 6 on a 2048-wide screen give 8.
						float pinchMag = (tOne.deltaPosition.magnitude + tTwo.deltaPosition.magnitude) * (1024.0f / Screen.width);

						Debug.Log("multitouch >> mag: " + pinchMag);

						float angularDiff = Vector2.Dot(tOne.deltaPosition, tTwo.deltaPosition);

						float ratio = 1.0f;

						if (angularDiff > 0)
						{
							ratio = 1.0f - angularDiff / 1.0f;
						}

						ratio = 1.0f;

						if (currDist > startDist)
						{
							inputHandled = handlePinchOpen(pinchMag, ratio, centroid) || inputHandled;
						}
						else
						{
							inputHandled = handlePinchClose(pinchMag, ratio, centroid) || inputHandled;
						}
					}

					// The delta is scaled to a 1024-wide screen before handleMoved: a move of 20
					// pixels on a 2048-wide screen becomes 10. This also runs for each finger
					// during a two-finger pinch.
					if (touch.phase == TouchPhase.Moved)
					{
						if (Input.touchCount == 1)
						{
							_inputPositionDiff.x = touch.deltaPosition.x * touch.deltaTime;
							_inputPositionDiff.y = touch.deltaPosition.y * touch.deltaTime;
							_lastInputPosition.x = touch.position.x;
							_lastInputPosition.y = touch.position.y;
						}

						float finalTouchRatio = 1.0f;
						finalTouchRatio = 1.0f;
						inputHandled = handleMoved((Vector3)touch.deltaPosition * (1024.0f / Screen.width) * finalTouchRatio, touch.fingerId, touch.position) || inputHandled;
					}

					if (touch.phase == TouchPhase.Ended ||
					    touch.phase == TouchPhase.Canceled)
					{
						inputHandled = handleUp(touch.fingerId, touch.position) || inputHandled;
					}
				}
			}

			return inputHandled;
		}

		// Press, hold and release are exclusive, checked in that order. The hold case passes the
		// movement stored by the previous call, because _inputPositionDiff is refreshed only after
		// dispatch.
		if (Input.GetMouseButtonDown(0))
		{
			inputHandled = handleDown(0, Input.mousePosition) || inputHandled;
		}
		else
		if (Input.GetMouseButton(0))
		{
			inputHandled = handleMoved(_inputPositionDiff, 0, Input.mousePosition) || inputHandled;
		}
		else
		if (Input.GetMouseButtonUp(0))
		{
			inputHandled = handleUp(0, Input.mousePosition) || inputHandled;
		}

		if (Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			inputHandled = handleMouseWheel(Input.GetAxis("Mouse ScrollWheel"), Input.mousePosition) || inputHandled;
		}

		_inputPositionDiff = Input.mousePosition - _lastInputPosition;

		_lastInputPosition = Input.mousePosition;

		return inputHandled;
	}

	/// <summary>
	/// Resets the drag accumulator on each press. The handler call comes before the || so every
	/// sub-system still sees the press after one has claimed it. The result is true if the screen
	/// or any sub-system handled it.
	/// </summary>
	public virtual bool handleDown(int tID, Vector3 tPosition)
	{
		bool inputHandled = false;
		_dragAmount = 0;

		// handle input first for active screen if there is one
		if (_currentScreen != null)
		{
			inputHandled = _currentScreen.handleDown(tID, tPosition);
		}

		// A handler may add or remove a sub-system (a run starts or ends), so a copy is walked.
		foreach (var pair in new List<KeyValuePair<Type, MGCoreSystem>>(_subSystems))
		{
			MGCoreSystem system = pair.Value;
			inputHandled = system.handleDown(tID, tPosition) || inputHandled;
		}
		
		return inputHandled;
	}

	/// <summary>
	/// Movement is dropped until the accumulated squared length reaches the threshold squared. With
	/// a threshold of 1, moves of length 0.6 add 0.36 each, so the third move (total 1.08) is the
	/// first passed on. This method always returns false.
	/// </summary>
	public virtual bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition)
	{
		_dragAmount += tVec.sqrMagnitude;

		if (_dragAmount < _dragThreshhold * _dragThreshhold)
		{
			return false;
		}

		// handle input first for active screen if there is one
		if (_currentScreen != null)
		{
			_currentScreen.handleMoved(tVec, tID, tPosition);
		}

		foreach (var pair in _subSystems)
		{
			MGCoreSystem system = pair.Value;
			system.handleMoved(tVec, tID, tPosition);
		}

		return false;
	}

	/// <summary>
	/// Same order and result rule as handleDown, again over a copy of the sub-system table.
	/// </summary>
	public virtual bool handleUp(int tID, Vector3 tPosition)
	{
		bool inputHandled = false;

		// handle input first for active screen if there is one
		if (_currentScreen != null)
		{
			inputHandled = _currentScreen.handleUp(tID, tPosition);
		}

		foreach (var pair in new List<KeyValuePair<Type, MGCoreSystem>>(_subSystems))
		{
			MGCoreSystem system = pair.Value;
			inputHandled = system.handleUp(tID, tPosition) || inputHandled;
		}

		return inputHandled;
	}

	/// <summary>
	/// Base versions claim nothing; subclasses override to react to pinches.
	/// </summary>
	public virtual bool handlePinchClose(float mag, float ratio, Vector3 centroid)
	{
		return false;
	}

	public virtual bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
	{
		return false;
	}

	/// <summary>
	/// Wheel input goes only to the current screen, not to sub-systems.
	/// </summary>
	public virtual bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		bool inputHandled = false;

		if (_currentScreen != null)
		{
			float scrollMultiplier = 1.0f;
			inputHandled = _currentScreen.handleMouseWheel(wDelta * scrollMultiplier, mousePosition);
		}

		return inputHandled;
	}
	#endregion
	/// <summary>
	/// Count is read on every pass, so objects created during a secondaryInit call are also
	/// initialised in the same loop before the list is cleared.
	/// </summary>
	public virtual void Update()
	{
		for (int i = 0; i < _newObjects.Count; i++)
		{
			_newObjects[i].secondaryInit();
		}
		_newObjects.Clear();

		touchActive[0] = false;
		touchActive[1] = false;

		// Slot 0 mirrors the held left mouse button in the same centred, y-down coordinates as
		// worldSpace2DFromTouchPosition.
		if (Input.GetMouseButton(0))
		{
			touchX[0] = Input.mousePosition.x - Screen.width / 2f;
			touchY[0] = Screen.height / 2f - Input.mousePosition.y;
			touchActive[0] = true;
		}
	}
}

/// <summary>
/// Plain holder for a count of active objects and per-object position, rotation, alpha and scale
/// lists.
/// </summary>
public class PoolSnapshot
{
	public int numActive;
	public List<Vector3> positionData = new List<Vector3>();
	public List<Quaternion> rotationData = new List<Quaternion>();
	public List<float> alphaData = new List<float>();
	public List<float> scaleData = new List<float>();
}
