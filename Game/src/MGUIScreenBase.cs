using UnityEngine;
using System.Collections.Generic;

//Note: this script is to be attached to a screen's game object that is instantiated from an MGUIScreenPool 
//Use it as a base class for UIScreens
public class MGUIScreenBase : MGCoreSystem
{


	//==================================================
	//these values are used to indicate what method gets triggered from the base mouse input
	
	//interactions
	protected Dictionary<string, MGUIInteraction> _interactions;
	private int _interactionID;
	//mouse states
	protected bool _screenOpen;
	
	private float _screenTimer;
	public string screenKey = string.Empty;
    public bool triggerSoundOnOpen = true;
    private float _sectionTimer;
	private int transitionTypeID;
	
	
	//is this a valid part of a rtrace navigation
	public bool validInScreenNavTrail = true; 
	
	#region alignment vars
	
	//used for auto placement of text
	protected static float _viewPortScale = 1;

    public static Vector3 ALIGNMENT_CENTRE = Vector3.zero;
    public static Vector3 ALIGNMENT_LEFT = new Vector3(-1, 0, 0);
    public static Vector3 ALIGNMENT_RIGHT = new Vector3(1, 0, 0);
    public static Vector3 ALIGNMENT_TOP = new Vector3(0, 1, 0);
	public static Vector3 ALIGNMENT_BOTTOM = new Vector3(0, -1, 0);
	public static Vector3 ALIGNMENT_TOPLEFT = new Vector3(-1, 1, 0);
	
	#endregion
	
	#region sub displacers
	
	
	//expose the main display obj
	public Transform _uiObjects{ get; private set; }
    protected string _customInputVal = string.Empty;
    private Transform _layoutTransform;
    protected Dictionary<string, GameObject> _layoutObjects;
	
	
	#endregion
	
	#region screen time sections
	
	private List<TimeSection> _timeSections = new List<TimeSection>();
	
	#endregion

    protected float _zStack = -1;
    protected float _zSeparation = 0.5f;

    protected float _adjustedScreenScale = 1f;

    public void ResetZStack(float resetVal = -1)
    {
        _zStack = resetVal;
    }
    #region screen core
    public override void init()
	{
		base.init();
		
		calculateViewPortScale();
        reBuildBaseObj();

        //interactions
        _interactions = new Dictionary<string, MGUIInteraction>();

        _layoutObjects = new Dictionary<string, GameObject>();
        transitionTypeID = (int)eTransitionTypes.instant;
    }
    #region timing sections
    public bool isOpen
    {
        get
        {
            return _screenOpen;
        }
    }

    public void addTimeSection(string inSectionLabel, float inDuration)
    {
        TimeSection l_section = new TimeSection();
        l_section.label = inSectionLabel;
        l_section.duration = inDuration;
        _timeSections.Add(l_section);
    }

    public void skipCurrentTimeSection()
    {
        if (_timeSections.Count > 0)
        {
            _timeSections.RemoveAt(0);
            _sectionTimer = 0;
            handleTimeSectionLabelChange(currentTimeSectionLabel);
        }
    }


    public void clearTimeSections()
    {
        _timeSections.Clear();
    }


    protected virtual void handleTimeSectionLabelChange(string inNewLabel)
    {
    }

    public string currentTimeSectionLabel
    {
        get
        {
            if (_timeSections.Count > 0)
            {
                return _timeSections[0].label;
            }
            // "end" is the sentinel label returned when no sections remain.
            return "end";
        }
    }
    
	public float currentTimeSectionProgressP
	{
		get
		{
			if(_timeSections.Count > 0)
			{
				// The raw ratio is returned without clamping. A zero duration divides by zero,
				// giving infinity, or NaN when the timer is also zero.
				return _sectionTimer/_timeSections[0].duration;
			}
			return 1.0f;
		}
	}
    #endregion

    public virtual Camera screenCamera
    {
        get
        {
            return _parentSystem.uiCam;
        }
    }
    #endregion

    public void setCamera(Camera inCamera)
    {
        _uiCamera = inCamera;
        _uiCameraTramsform = inCamera.transform;
    }

    private void reBuildBaseObj()
    {
        if (_uiObjects == null)
        {
            _uiObjects = new GameObject("uiObjects").transform;
            _uiObjects.parent = transform;
        }
    }

    public void setCustomInputVal(string inVal)
    {
        _customInputVal = inVal;
    }

    protected string readCustomInputVal()
    {
        return _customInputVal;
    }

    protected string customInputVal
    {
        get
        {
            return _customInputVal;
        }
    }

    protected void initLayoutDictionaryFromTransform(Transform inLayoutTransform)
    {
        // This works on an instantiated copy so that reparenting and destroying layout children
        // never touches the source transform. Duplicate child names throw on Add.
        _layoutTransform = Object.Instantiate(inLayoutTransform);
        if(_layoutObjects == null)
        {
            _layoutObjects = new Dictionary<string, GameObject>();
        }
        foreach (Transform child in _layoutTransform)
        {
            _layoutObjects.Add(child.gameObject.name, child.gameObject);
        }
    }
    protected virtual void createScreenArrangement()
    {

        //as if we exported the layout in blender, we would read it by name in here
        //and adjust the values accordingly for each layout item. any far too specific image positioning layout should be handled here
    }

    public virtual void prepAnim(bool logInfo = false)
    {

    }

    public virtual void refreshLayout()
    {
        // Starting at 0 here, while openScreen resets to -1, means a refreshed layout sits half a
        // step further back than a freshly opened one. The first item is at z 0 rather than -1.
        _zStack = 0;
        destructObjects();
        createScreenArrangement();

    }

	//always call this function to convert screen coordinates into z-index values for layout work
	public Vector3 ScreenPositionToUIPosition(Vector3 screenPos)
	{	
		// This converts pixels to UI units with the origin at screen centre. For example, at scale
		// 1 on a 1538-unit-wide view, pixel x 769 maps to 769 - 769 = 0.
		screenPos.x = (screenPos.x / _viewPortScale) - (width * 0.5f);
		screenPos.y = (screenPos.y / _viewPortScale) - (height * 0.5f);
		
		return screenPos;
	}
	
	//UIposition to ScreenPosition
	public Vector3 UIPositionToScreenPosition(Vector3 uiPos)
	{
		uiPos.x = (uiPos.x + (width*0.5f)) * _viewPortScale;
		uiPos.y = (uiPos.y + (height*0.5f)) * _viewPortScale;
		
		return uiPos;
	}
	
	public void calculateViewPortScale()
	{
		// The UI is authored for a height of 1536 units. For example, a 768-pixel-high portrait
		// screen gives a scale of 0.5.
		_viewPortScale = Screen.height/1536.0f;
		if(Screen.width > Screen.height)
		{
			float heightOverWidth = (float)Screen.height/(float)Screen.width;
			// In landscape the scale is divided by height/width, which equals multiplying by
			// width/1536. For example, 2048x1536 gives 1536/1536 * 2048/1536 ≈ 1.333, so 1536
			// units span the short side.
			_viewPortScale /= heightOverWidth;
		}
	}
	
	public MGUIInteraction setObjectInteraction(MGBaseObject obj, System.Action<MGUIInteraction> inMethod, MGUIInteraction.interactionPhase inTriggerPhase = MGUIInteraction.interactionPhase.all, float bcExpand = 1, string stringVal = "", int intVal = -1)
	{
		// Interactions whose parent object has been destroyed are dropped before a new key is
		// added, so stale entries do not pile up across layout rebuilds.
		purgeRedundantInteractions();
		var boxCollider = obj.GetComponent<BoxCollider>();
		if(boxCollider == null)
		{
			boxCollider = obj.addCustomBoxCollider();
		}
		if(boxCollider == null)
		{
			boxCollider = obj.GetComponentInChildren<BoxCollider>();
		}
		//if still null, do the dirty
		if(boxCollider == null)
		{
			boxCollider = obj.gameObject.AddComponent<BoxCollider>();
		}
		
		// The interaction counter is appended so two objects with the same name still produce
		// distinct dictionary keys. Without it, Add would throw on a duplicate key.
		boxCollider.name = "uiCollider_" + obj.name + _interactionID.ToString();
		// bcExpand multiplies the collider size in place. Calling this twice on the same object
		// compounds the growth, e.g. 3 then 3 gives 9x the size.
		boxCollider.size *= bcExpand;
		_interactionID++;
		//attach the rigid body
		Rigidbody tRigidBody = obj.GetComponent<Rigidbody>();
		if(tRigidBody == null)
		{
			tRigidBody = obj.gameObject.AddComponent<Rigidbody>();
		}
		// The rigidbody is kinematic and gravity-free so the UI collider can take raycasts without
		// being moved by physics.
		tRigidBody.isKinematic = true;
		tRigidBody.useGravity = false;
		tRigidBody.detectCollisions = true;
		MGUIInteraction tInteraction = new MGUIInteraction();
		tInteraction.methodCall = inMethod;
		tInteraction.stringVal = stringVal;
		tInteraction.intVal = intVal;
		tInteraction.parentObj = obj;
		tInteraction.triggerPhase = inTriggerPhase;
		tInteraction.collider = boxCollider;
		
		_interactions.Add(boxCollider.name, tInteraction);
		
		return tInteraction;
	}
	
	//existing prefab obj
	public void purgeRedundantInteractions()
	{
		List<string> tempKeyList = new List<string>();
		foreach(KeyValuePair<string, MGUIInteraction> interaction  in _interactions)
		{
			MGUIInteraction o = interaction.Value;
			// Unity's overloaded == reports destroyed objects as null, so this also catches
			// objects that have been destroyed but are still referenced.
			if(o.parentObj == null)
			{
				tempKeyList.Add(interaction.Key);
			}
		}
		// Keys are collected first and removed in a second pass, because removing from a
		// Dictionary while enumerating it throws.
		foreach(string s in tempKeyList)
		{
			_interactions.Remove(s);
		}
	}

    #region layout area methods
    protected float getLayoutObjectWidth(string objName)
    {
        if (_layoutObjects.ContainsKey(objName))
        {
            return _layoutObjects[objName].transform.localScale.x;
        }
        else
        {
            Debug.Log("#### ERROR: getLayoutObjectWidth() > failed to find a layout object nameed: " + objName);
            return 100;
        }
    }
    protected MGBaseObject transferLayoutObjectToScreenObject(string objName)
    {
        if (_layoutObjects.ContainsKey(objName))
        {
            MGBaseObject o = createObj<MGBaseObject>(objName);
            o.transform.position = _layoutObjects[objName].transform.position;
            _layoutObjects[objName].transform.parent = o.transform;
            return o;
        }
        else
        {
            Debug.Log("#### ERROR: transferLayoutObjectToScreenObject() > failed to find a layout object nameed: " + objName);
            return null;
        }
    }
    #region set a gameobject transform from a layout object scaneed in blender
    //use for centering objects, textfields
    protected void setObjTransformFromLayoutObj(GameObject inObj, string inLayoutObjName, Vector3 inOuterAlignment, float inInnerAlignmentP = 0f)
    {
        if (!_layoutObjects.ContainsKey(inLayoutObjName))
        {
            Debug.LogError("setObjTransformFromLayoutObj > _layoutObjects doesn't contain key: " + inLayoutObjName);
            return;
        }
        var inLayoutObj = _layoutObjects[inLayoutObjName];
        // The null check only logs. Execution continues, and the next line throws on a destroyed
        // object.
        if (inLayoutObj == null)
        {
            Debug.LogError("setObjTransformFromLayoutObj > inLayoutObj has been destroyed or was never assigned");
        }
        Vector3 objScale = inLayoutObj.transform.localScale;
        // The layout object's scale holds its authored size. It is saved and then reset to one so
        // the child does not inherit it.
        inLayoutObj.transform.localScale = Vector3.one;
        inObj.transform.parent = inLayoutObj.transform;
        inObj.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, 1f); //design decision, ignore scale


        if (inOuterAlignment.x != 0f)
        {
            // The alignment axes are -1, 0 or 1, offsetting by half the saved size. For example, a
            // scale x of 200 with ALIGNMENT_LEFT moves the object -100 in x.
            inObj.transform.localPosition = new Vector3(
                inObj.transform.localPosition.x + ((objScale.x / 2f) * inOuterAlignment.x),
                inObj.transform.localPosition.y,
                inObj.transform.localPosition.z
                );
        }
        if (inOuterAlignment.y != 0f)
        {
            inObj.transform.localPosition = new Vector3(
                inObj.transform.localPosition.x,
                inObj.transform.localPosition.y + ((objScale.y / 2f) * inOuterAlignment.y),
                inObj.transform.localPosition.z
                );
        }
        // The object is reparented back to the screen before the layout object is destroyed, so it
        // survives. Its world placement is kept.
        inObj.transform.parent = transform;
        Object.Destroy(inLayoutObj);
    }
    #endregion
    #endregion
    #region default methods
    public void doNothing(MGUIInteraction uiInteraction)
	{
		//this is a better name for a method that does nothing in the given context
	}
	
	#endregion

    #region sprite widgets

    public MGSliderBar createSliderBar(string inBaseGraphic, string inHandleGraphic, float min, float max, float defaultVal = 0.5f, float valDisplayMod = 1, bool useRounded = false, System.Action<MGSliderBar, float> inChangeCallback = null, System.Action<MGSliderBar, float> inSaveCallback = null, string inSaveKey = null, string inTextLabel = "", float hitExpandBase = 3.0f, float hitExpandHandle = 3.0f)
	{
        MGSliderBar sliderBar = createObj<MGSliderBar>("sliderBar");
        MGBaseObject baseSprite = createSprite(inBaseGraphic);
        baseSprite.transform.parent = sliderBar.transform;
        sliderBar.sliderBase = baseSprite;
        MGBaseObject handleSprite = createSprite(inHandleGraphic);
        handleSprite.transform.parent = sliderBar.transform;
        sliderBar.sliderHandle = handleSprite;
        sliderBar.valDisplaymultiple = valDisplayMod;
        sliderBar.useRoundedDisplay = useRounded;
        // The handle is moved one unit closer to the camera than the base, so it renders on top.
        handleSprite.z--;
        sliderBar.min = min;
        sliderBar.max = max;
        //label?
        if (inTextLabel != string.Empty)
        {
            sliderBar.labelString = inTextLabel;
            MGTextField label = createText(inTextLabel + ": " + sliderBar.getValDisplay(sliderBar.val));
            label.transform.SetParent(sliderBar.transform);
            label.ly = (baseSprite.h2 > handleSprite.h2 ? baseSprite.h2 : handleSprite.h2) + label.h2 + 10f;
            sliderBar.sliderLabel = label;

        }
		// The hit area is on the base sprite, expanded by hitExpandBase.
		setObjectInteraction(baseSprite, sliderDrag, MGUIInteraction.interactionPhase.all, hitExpandBase);
		
		//set events
		sliderBar.changeCallback = inChangeCallback;
		sliderBar.saveCallback = inSaveCallback;
		sliderBar.saveKey = inSaveKey;
		//load?
		if(inSaveKey != string.Empty)
		{
			sliderBar.val = MGLocalStorage.getFloat(inSaveKey, defaultVal);
		}
		
        return sliderBar;
	}
	
	public void sliderDrag(MGUIInteraction uii)
	{
		if(uii.parentObj != null)
		{
			if(uii.currentPhase == MGUIInteraction.interactionPhase.down)
			{
				// The slider is found as the sprite's parent, which relies on createSliderBar
				// having parented the base sprite under the MGSliderBar.
				var sliderBar = uii.parentObj.gameObject.transform.parent.gameObject.GetComponent<MGSliderBar>();
				if(sliderBar != null)
				{
					sliderBar.isHandleDown = true;
				}
			}
			// upOutside also releases the slider, so a drag that ends off the bar still saves its
			// value.
			if(uii.currentPhase == MGUIInteraction.interactionPhase.up || uii.currentPhase == MGUIInteraction.interactionPhase.upOutside)
			{
				var sliderBar = uii.parentObj.gameObject.transform.parent.gameObject.GetComponent<MGSliderBar>();
				if(sliderBar != null)
				{
					sliderBar.isHandleDown = false;
					sliderBar.save();
				}
			}
			if(uii.currentPhase == MGUIInteraction.interactionPhase.move || uii.currentPhase == MGUIInteraction.interactionPhase.moveOutside)
			{
				var sliderBar = uii.parentObj.gameObject.transform.parent.gameObject.GetComponent<MGSliderBar>();
				if(sliderBar != null)
				{
					if(sliderBar.isHandleDown)
					{
						sliderBar.change(uii.touchPosition);
					}
				}
			}
			
		}
	}

    #endregion

    #region text
    public override MGTextField createText(string inString, MGTextField.hAlign inHAlignment = MGTextField.hAlign.center, MGTextField.vAlign inVAlignment = MGTextField.vAlign.center, Color? inColor = null, Font inFont = null, int inSize = 0, float fieldWidthLimit = 0)
    {
        MGTextField baseObj = base.createText(inString, inHAlignment, inVAlignment, inColor, inFont, inSize, fieldWidthLimit);
        if (baseObj != null)
        {
            // false keeps local values rather than world position. The RectTransform position is
            // then set again explicitly.
            baseObj.transform.SetParent(_uiObjects, false);
            // Each created element takes the current z and moves the stack 0.5 units toward the
            // camera, so later-created elements are in front and win raycast sorting.
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            var rect2D = baseObj.GetComponent<RectTransform>();
            if (rect2D != null)
            {
                rect2D.localPosition = new Vector3(0f, 0f, _zStack);
            }
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);

        }
        return baseObj;
    }
    public override MGTextField createBitmapText(string inString, MGTextField.hAlign inHAlignment = MGTextField.hAlign.center, MGTextField.vAlign inVAlignment = MGTextField.vAlign.center, Color? inColor = null, string inFont = "", float fieldWidthLimit = 0)
    {
        MGTextField baseObj = base.createBitmapText(inString, inHAlignment, inVAlignment, inColor, inFont, fieldWidthLimit);
        if (baseObj != null)
        {
            baseObj.transform.parent = _uiObjects;
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);
        }
        return baseObj;
    }

    protected virtual void ScaleTextFitObject(MGTextField textField, float width, float height)
    {
        RectTransform rec = textField.GetComponent<RectTransform>();
        rec.sizeDelta = new Vector2(width, height);
        textField.uText.verticalOverflow = VerticalWrapMode.Truncate;
        textField.uText.horizontalOverflow = HorizontalWrapMode.Wrap;

        textField.uText.resizeTextMinSize = 12;
    }

    protected virtual void ScaleTextFitObject(MGTextField textField, MGBaseObject container, float widthPercentage, float heightPercentage)
    {
        ScaleTextFitObject(textField, container.w * widthPercentage, container.h * heightPercentage);
    }
    #endregion

    #region object parenting helpers
    public override MGBaseObject createSprite(string inName)
    {
        MGBaseObject baseObj = base.createSprite(inName);
        if (baseObj != null)
        {
            baseObj.transform.parent = _uiObjects;
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);

        }
        return baseObj;
    }


    //make an image
    public override T createSprite<T>(string inName)
    {
        T baseObj = base.createSprite<T>(inName);
        if (baseObj != null)
        {
            baseObj.transform.parent = _uiObjects;
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);

        }
        return baseObj;
    }
    #endregion

    #region button helpers
    void addBtnLabel(MGButton btn, string inLabel)
    {
        MGTextField txf = createText(inLabel);
        txf.transform.SetParent(btn.transform, false);
        txf.LPZ();
        // The label is pushed to local z -50 so it draws in front of the button and is not hit
        // ahead of it.
        txf.lz = -50;
        containTextInFrame(txf, btn);
        btn.label = txf;
    }

    //uih: this concept might live elsewhere in the future, like the Assets folder... or not!
    public void containTextInFrame(MGTextField inText, MGBaseObject inFrame)
    {
        containTextInFrame(inText, inFrame.w, inFrame.h);
    }

    //uih: this concept might live elsewhere in the future, like the Assets folder... or not!
    public void containTextInFrame(MGTextField inText, float width, float height)
    {
        // Each axis shrinks the scale so the text fills at most 90% of the frame, and it never
        // grows. For example, text 200 wide in a 100 frame gets a 0.45 scale. The height ratio is
        // measured after the width shrink, so the two factors compound.
        float fitScale = (width / inText.w) * 0.9f;

        if (fitScale > 1)
        {
            fitScale = 1;
        }
        inText.s *= fitScale;

        fitScale = (height / inText.h) * 0.9f;

        if (fitScale > 1)
        {
            fitScale = 1;
        }
        inText.s *= fitScale;
    }

    //create a coloured button, not an actual mask button (stencil buffered)
    public virtual MGButton createLabeledButtonSprite(string inLabel, string inName, System.Action<MGUIInteraction> callback, string stringVal = "", int intVal = -1, float bcExpand = 1)
    {
        MGButton btn = createButtonSprite(inName, callback, stringVal, intVal, bcExpand);
        addBtnLabel(btn, inLabel);
        return btn;
    }

    public virtual MGButton createLabeledButtonSprite(string inLabel, string inName, System.Type destination, string stringVal = "", int intVal = -1, float bcExpand = 1)
    {
        MGButton btn = createButtonSprite(inName, destination, stringVal, intVal, bcExpand);
        addBtnLabel(btn, inLabel);
        return btn;
    }

    public virtual MGButton createButtonSprite(string inName, System.Action<MGUIInteraction> callback, string stringVal = "", int intVal = -1, float bcExpand = 1)
	{
		MGButton btn = createSprite<MGButton>(inName);
		btn.InitButton(callback, stringVal, intVal, bcExpand);
		return btn;
	}
    public virtual MGButton createButtonSprite(string inName, System.Type destination, string stringVal = "", int intVal = -1, float bcExpand = 1)
    {
        MGButton btn = createSprite<MGButton>(inName);
        btn.InitButton(destination, stringVal, intVal, bcExpand);
        return btn;
    }

    public virtual MGButtonColor createButtonColorSprite(string inName, Color normalColor, Color pressedColor, System.Action<MGUIInteraction> callback, string stringVal = "", int intVal = -1)
	{
		MGButtonColor btn = createSprite<MGButtonColor>(inName);
		btn.InitButton(callback, normalColor, pressedColor, stringVal, intVal);
		
		return btn;
	}
	#endregion

    public override MGBaseObject createObj(Transform prefab)
    {
        MGBaseObject baseObj = base.createObj(prefab);
        //ui specific addons
        if (baseObj != null)
        {
            baseObj.transform.parent = _uiObjects;
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);

        }
        return baseObj;
    }
    public override T createObj<T>(Transform prefab)
    {
        T baseObj = base.createObj<T>(prefab);
        if (baseObj == null)
        {
            return null;
        }
        //ui specific addons
        baseObj.transform.parent = _uiObjects;
        baseObj.setUIScreen(this);
        // This overload leaves the object's local position and the z stack as the prefab had them,
        // unlike the other create methods.
        return baseObj;

    }

    public override T createObj<T>(string inName)
    {
        T baseObj = base.createObj<T>(inName);
        if (baseObj != null)
        {
            baseObj.transform.parent = _uiObjects;
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);

        }
        return baseObj;
    }
    public override MGBaseObject createObj(string inName)
    {
        MGBaseObject baseObj = base.createObj(inName);
        //ui specific addons
        if (baseObj != null)
        {
            baseObj.transform.parent = _uiObjects;
            baseObj.transform.localPosition = new Vector3(0f, 0f, _zStack);
            _zStack -= _zSeparation;
            baseObj.setUIScreen(this);

        }
        return baseObj;
    }

    // subtypes like transition magic should override these
    public virtual void closeScreen()
    {

        //this screen is a simple overlay that immidiately disappears with no transition
        switch (transitionTypeID)
        {
            case (int)eTransitionTypes.instant:
                destructObjects();
                _screenOpen = false;
                break;
        }
    }

    public override void destructObjects()
    {
        base.destructObjects();

        // base.destructObjects may remove the uiObjects container, so it is recreated immediately
        // before new elements are parented to it.
        reBuildBaseObj();
        //interactions
        _interactions.Clear();

    }

	#region open & close
    protected List<MGBaseObject> _transferredObjects;

    //reuse asset from previous screen via screen pool
    protected T reuseAssetByName<T>(string inName) where T : MGBaseObject
    {
        if (_transferredObjects != null)
        {
            for (int i = 0; i < _transferredObjects.Count; i++)
            {
                // The type match is exact, so a subclass of T is not reused.
                if ((_transferredObjects[i].name == inName) && (_transferredObjects[i].GetType() == typeof(T)))
                {
                    T trueObj = _transferredObjects[i] as T;
                    // Ownership moves to this screen and the object is removed from the pool list,
                    // so it is returned only once.
                    trueObj.transform.parent = transform;
                    _transferredObjects.Remove(trueObj);
                    return trueObj;
                }
            }
        }
        return null;
    }

    //reuse all assets
    protected void reuseAll()
    {
        if (_transferredObjects != null)
        {
            for (int i = 0; i < _transferredObjects.Count; i++)
            {
                _transferredObjects[i].transform.parent = transform;
            }
            _transferredObjects.Clear();
        }
    }

    public void setTransferrableObjects(MGBaseObject[] inObjects)
    {
        if (_transferredObjects == null)
        {
            _transferredObjects = new List<MGBaseObject>();
        }
        _transferredObjects.AddRange(inObjects);
    }

    public virtual void openScreen()
    {
        _screenOpen = true;
        transform.localScale = Vector3.one;
        _adjustedScreenScale = 1f;
        destructObjects();
        ResetZStack();
        _screenTimer = 0;
        _sectionTimer = 0;
        createScreenArrangement();
        
        // Transferred objects and the instantiated layout copy are cleared only after
        // createScreenArrangement and prepAnim, because those are the steps that may claim them.
        prepAnim();
        if(_transferredObjects != null)
        {
            _transferredObjects.Clear();
            _transferredObjects = null;
        }
        if (_layoutTransform != null)
        {
            // Destroying the layout copy frees any layout objects that were not moved onto screen
            // objects.
            Destroy(_layoutTransform.gameObject);
            _layoutObjects.Clear();
            _layoutObjects = null;
            _layoutTransform = null;
        }
    }

    #endregion

    #region change to public propertys
    public float viewPortScale
    {
        get
        {
            return _viewPortScale;
        }
    }
    public static float width
    {
        get
        {
            // The +2 widens the computed extent by one pixel on each side. The width is in UI
            // units, so at scale 0.5, a screen 1022 pixels wide gives 2048 units.
            return ((Screen.width + 2)) / _viewPortScale;
        }
    }
    public static float height
    {
        get
        {
            return ((Screen.height + 2)) / _viewPortScale;
        }
    }
    public static float bottomBorder
    {
        get
        {
            // Screen.height + 2 is an int, so /2 divides as an integer before the float scale is
            // applied. For example, a height of 1535 gives (1537/2) = 768, not 768.5.
            return -((Screen.height + 2) / 2) / _viewPortScale;
        }
    }
    public static float topBorder
    {
        get
        {
            return ((Screen.height + 2) / 2) / _viewPortScale;
        }
    }
    public static float leftBorder
    {
        get
        {
            return -((Screen.width + 2) / 2) / _viewPortScale;
        }
    }
    public static float rightBorder
    {
        get
        {
            return ((Screen.width + 2) / 2) / _viewPortScale;
        }
    }

    #endregion

    #region input
    //front to back Z comparision
    int sortHitsByZ(RaycastHit a, RaycastHit b)
	{
		if(a.point.z < b.point.z)
		{
			return -1;
		}
		else
		{
			if(a.point.z > b.point.z)
			{
				return 1;
			}
			return 0;
		}
	}

	public override bool handleDown(int tID, Vector3 tPosition)
	{
		bool stopPropagation = false;
		//default commands are triggered on obj that dispatched the first mouse down action
		//e.g. menu button
		Ray mouseRay = screenCamera.ScreenPointToRay(tPosition);
		tPosition = ScreenPositionToUIPosition(tPosition);
		//sort through the possible hits. among known interactables, sort by z and fire first/front object to the player
		RaycastHit[] hits;
		// Only colliders on the "MGUI" layer are hit-tested; the "MGUIMask" layer bit (index
		// wrapped to 0..31 by & 0x1f) is cleared, so mask colliders are never hit.
		int mask = 1 << LayerMask.NameToLayer("MGUI");
		//exclude the mask using a subtraction
		mask = mask & ~(1 << (LayerMask.NameToLayer("MGUIMask") & 0x1f));
		hits = Physics.RaycastAll(mouseRay, float.MaxValue, mask);
		// Hits are ordered by ascending world z, so index 0 is the hit with the smallest z. UI
		// objects are stacked toward negative z by _zStack, which makes index 0 the front-most
		// element.
		System.Array.Sort(hits, sortHitsByZ);
		if(hits.Length > 0)
		{
			for(int i=0; i<hits.Length; i++)
			{
				// A hit collider is matched to its interaction by collider name, which is why
				// setObjectInteraction gives every collider a unique name.
				if(_interactions.ContainsKey(hits[i].collider.name))
				{
					MGUIInteraction tInteraction = _interactions[hits[i].collider.name];
					
					//invisible?
					if(tInteraction.parentObj.visible)
					{
						//record the current phase
						tInteraction.currentPhase = MGUIInteraction.interactionPhase.down;
						tInteraction.touchID = tID;
						//trigger determines if the interaction method happens now or on a later interaction phase
						if(tInteraction.triggerPhase == MGUIInteraction.interactionPhase.down || tInteraction.triggerPhase == MGUIInteraction.interactionPhase.all)
						{
							if(tInteraction.methodCall != null)
							{
								tInteraction.touchPosition = tPosition;
								tInteraction.methodCall(tInteraction);
							}
						}
						//falsey, this is the only object that accepts the input touch
						if(!tInteraction.canFallThrough)
						{
							stopPropagation = true;
						}
						// Only the front-most visible registered interaction receives the down
						// event, even when canFallThrough is set. canFallThrough only decides
						// whether the touch is reported as consumed.
						break; //done with hits
					}
				}
				//this object in the input list has no interaction, set stopPropagation to true if the default action was chosen for this screen type
				stopPropagation = true;
				
			}
		}

		return stopPropagation;	
	}


	/// <summary>
	/// Initiates the handle mouse moved.
	/// </summary>
	/// <param name="tVec">T vec.</param>
	/// <param name="touchID">Touch I.</param>
	public override bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition)
	{
		//the touch reference immidiately get associated with the first reported interaction and stop propagation

		//preprocessing of the input request
		tPosition = ScreenPositionToUIPosition(tPosition);
		
		//for all interactions, check if this touchID matches, it's safer to check collisions that way
		//if an object is visible and contains a down or down dragging state, process interaction
		List<MGUIInteraction> l = new List<MGUIInteraction>(_interactions.Values);
		//remember, l values are references
		for(int i=0; i<l.Count; i++)
		{
			// Only interactions that recorded this touch ID on down are driven by moves. This
			// keeps several fingers apart.
			if(l[i].touchID == tID)
			{
				if(l[i].parentObj == null)
                {
                    continue;
                }

				if(l[i].parentObj.visible)
				{
					//just started dragging, moving before being released
					if(l[i].currentPhase == MGUIInteraction.interactionPhase.down)
					{
						//touch is now over the object
						if(MGTools.IsPointWithinBoxCollider(tPosition, l[i].parentObj.transform.position, l[i].collider, true))
						{
							//record data
							l[i].deltaTouchPosition = tVec;
							// The phase is set to move only for the duration of the callback and
							// then restored to down, so a later up on this object is still handled
							// as a release from down.
							l[i].touchPosition = tPosition;
							
							l[i].currentPhase = MGUIInteraction.interactionPhase.move;
							
							//trigger the call!
							if(l[i].triggerPhase == MGUIInteraction.interactionPhase.move || l[i].triggerPhase == MGUIInteraction.interactionPhase.all)
							{
								l[i].methodCall(l[i]);
							}
							
							// Restoring down here is what lets handleUp, which only accepts down
							// or move, process the release.
							l[i].currentPhase = MGUIInteraction.interactionPhase.down;
						}
						else //this touch won't keep track of this outside interaction
						{
							l[i].currentPhase = MGUIInteraction.interactionPhase.downOutside;
							//trigger the call!
							if(l[i].triggerPhase == MGUIInteraction.interactionPhase.downOutside || l[i].triggerPhase == MGUIInteraction.interactionPhase.all)
							{
								l[i].methodCall(l[i]);
							}
						}
					}
					//currently outside, has it moved back within range?
					else if(l[i].currentPhase == MGUIInteraction.interactionPhase.downOutside)
					{
						//back inside?
						if(MGTools.IsPointWithinBoxCollider(tPosition, l[i].parentObj.transform.position, l[i].collider, true))
						{
							//mark down once again
							l[i].currentPhase = MGUIInteraction.interactionPhase.down;
							//actually process down phase now
							if(l[i].triggerPhase == MGUIInteraction.interactionPhase.down || l[i].triggerPhase == MGUIInteraction.interactionPhase.all)
							{
								l[i].methodCall(l[i]);
							}
						}
						else //keep thinking this is an outside interaction
						{
							l[i].deltaTouchPosition = tVec;
							l[i].touchPosition = tPosition;
							//finger moved while away
							l[i].currentPhase = MGUIInteraction.interactionPhase.moveOutside;
							if(l[i].triggerPhase == MGUIInteraction.interactionPhase.moveOutside || l[i].triggerPhase == MGUIInteraction.interactionPhase.all)
							{
								l[i].methodCall(l[i]);
							}
							// moveOutside is likewise only reported during the callback. The
							// stored state stays downOutside so that re-entry and upOutside logic
							// keep working.
							l[i].currentPhase =  MGUIInteraction.interactionPhase.downOutside;
						}
					}
					
				}
			}
		}
		// Moves never stop propagation, so other systems also see every drag.
		return false;
	}
	
	public override bool handleUp(int tID, Vector3 tPosition)
	{
		//handle input
		bool stopPropagation = false;
		//look for a click down event first, track someone dragging their finger around!
		Ray mouseRay = screenCamera.ScreenPointToRay(tPosition);
		tPosition = ScreenPositionToUIPosition(tPosition);
		//sort through the possible hits. among known interactables, sort by z and fire first/front object to the player
		RaycastHit[] hits;
		int mask = 1 << LayerMask.NameToLayer("MGUI");
		//exclude the mask using a subtraction
		mask = mask & ~(1 << (LayerMask.NameToLayer("MGUIMask") & 0x1f));
		hits = Physics.RaycastAll(mouseRay, float.MaxValue, mask);
		System.Array.Sort(hits, sortHitsByZ);
		if(hits.Length > 0)
		{
			//we know for sure this object is going to be told the touchUp event has won
			//hence we don't need to process any objects behind it, nor do we need to
			//let those objects know the touch ended outside their frame/collider
			
			//step through all interactions based on Z
			
			for(int i=0; i<hits.Length; i++)
			{
                if (_interactions.ContainsKey(hits[i].collider.name))
				{
                    MGUIInteraction tInteraction = _interactions[hits[i].collider.name];
						//should we process this interaction?
						if(tInteraction.currentPhase == MGUIInteraction.interactionPhase.down || tInteraction.currentPhase == MGUIInteraction.interactionPhase.move)
						{
							if(tInteraction.parentObj.visible)
							{
								//update
								tInteraction.currentPhase = MGUIInteraction.interactionPhase.up;
								//trigger?
								if(tInteraction.triggerPhase == MGUIInteraction.interactionPhase.up || tInteraction.triggerPhase == MGUIInteraction.interactionPhase.all)
								{
									tInteraction.touchPosition = tPosition; //tPosition is prescaled, see earrier
									stopPropagation = true;
									if(tInteraction.methodCall != null)
									{
										tInteraction.methodCall(tInteraction);
										// The touch ID is cleared only after a callback runs. An
										// interaction with no callback, or with a trigger phase
										// other than up, keeps the ID and will still respond to
										// later moves of that finger ID.
										tInteraction.touchID = -1;
									}
								}
								if(!tInteraction.canFallThrough)
								{
									break;
								}
							}
						}
				}
			}
		}
		
		
		// Second pass: any interaction this finger still holds as down or downOutside gets
		// upOutside. This includes an object under the finger that was blocked by one in front of
		// it.
		List<MGUIInteraction> l = new List<MGUIInteraction>(_interactions.Values);
		for(int i=0; i<l.Count; i++)
		{
				// An interaction already set to up in the first pass is skipped here, so a touch
				// never yields both up and upOutside.
				if(l[i].currentPhase == MGUIInteraction.interactionPhase.down || l[i].currentPhase == MGUIInteraction.interactionPhase.downOutside)
				{
				//vital: the interaction *just* ended :)
					if(l[i].touchID == tID)
					{
                        if (l[i].parentObj.visible)
						{
							//update
							l[i].currentPhase = MGUIInteraction.interactionPhase.upOutside;
							//placed here for safety
							if(l[i].triggerPhase == MGUIInteraction.interactionPhase.upOutside || l[i].triggerPhase == MGUIInteraction.interactionPhase.all)
							{
                                 // methodCall is not null-checked here, unlike the down and up
                                 // paths, so a registration with a null callback that reaches this
                                 // point throws.
                                 l[i].methodCall(l[i]);
								 l[i].touchID = -1;
							}
						}
 					}
				}
		}
		
		return stopPropagation;
	}
    #endregion

	//hack-ish, but blender modeled elements don't scale perfectly. Adjust the magic renderer? time is ticking away and I need to be able to move on without fiddlign forever
	//update blender swf generator 3.x to make things consistent I guess :P
	//used for animations in linked character banner animations. Could use for any other overlapping objects that align with respect to ui space
	//however, elements that expect frame containment mechanics internally must be populated after render...
	//if moving, cache frames
	public void snapScreenObjectToWorldPosition(MGBaseObject screenObj, Camera worldCamera, Vector3 worldPosition, Vector3 inOffset, bool keepInframe = true, bool hideIfInCenter = false, bool hideIfOutOfCenter = false)
	{
		if(screenObj == null)
		{
			return;
		}
		if(_uiCamera == null)
		{
			return;
		}
		//translate our world object into a screen position
		Vector3 screenPos = worldCamera.WorldToScreenPoint(worldPosition);
		//convert to screenspace uiscreen position 0,0 at centre screen
		Vector3 tPos = new Vector3(screenPos.x/_viewPortScale - rightBorder, screenPos.y/_viewPortScale - topBorder, screenPos.z) + inOffset;
		//contain in frame
		//note: there was a bug that wasn't applying the width or height, true bug; as noticed in StoryCardFacing.cs, mgtools class. This routins seems better
		
		//database entires are slightly different widths, wide enough to take the shortest width and height without a problem.
		//stuff .w .h are read from actual objects in the scene (e.g. screenObj)
		bool inCenter = true;
		if(keepInframe)
		{
			
			//left
			if(tPos.x < leftBorder + screenObj.w + (100 * MGDeviceData.uiScale))
			{
				tPos.x = leftBorder + screenObj.w + (100 * MGDeviceData.uiScale);
				inCenter = false;
			}
			//right
			if(tPos.x > rightBorder - screenObj.w)
			{
				tPos.x = rightBorder - screenObj.w;
				inCenter = false;
			}
			//bottom
			if(tPos.y < bottomBorder + screenObj.h)
			{
				tPos.y = bottomBorder + screenObj.h;
				inCenter = false;
			}
			//top
			if(tPos.y > topBorder - screenObj.h)
			{
				tPos.y = topBorder - screenObj.h;
				inCenter = false;
			}
		}
		//hides the screenObj if it's in the center of the screen
		if(hideIfInCenter)
		{
			//expand or shrink
			if(inCenter)
			{	
				// Each call shrinks the object by 10%. At 1.0 it takes 29 calls to fall below 0.05
				// and be deactivated, so this is meant to run every frame.
				screenObj.transform.localScale = new Vector3(screenObj.transform.localScale.x * 0.9f, screenObj.transform.localScale.y * 0.9f, screenObj.transform.localScale.z * 0.9f);
				if(screenObj.transform.localScale.x < 0.05f)
				{
					screenObj.gameObject.SetActive(false);
				}
			}
			else
			{
				// Each call closes 10% of the remaining gap to scale 1. Starting from 0.05, it
				// goes 0.145, 0.23, and so on. Scale is reset uniformly from the x component only.
				screenObj.transform.localScale = Vector3.one * (screenObj.transform.localScale.x + ((1 - screenObj.transform.localScale.x) * 0.1f));
				screenObj.gameObject.SetActive(true);
			}
		}
		//magnify
		if(hideIfOutOfCenter)
		{
			//expand or shrink
			if(!inCenter)
			{	
				screenObj.transform.localScale = new Vector3(screenObj.transform.localScale.x * 0.9f, screenObj.transform.localScale.y * 0.9f, screenObj.transform.localScale.z * 0.9f);
				if(screenObj.transform.localScale.x < 0.05f)
				{
					screenObj.gameObject.SetActive(false);
				}
			}
			else
			{
				screenObj.transform.localScale = Vector3.one * (screenObj.transform.localScale.x + ((1 - screenObj.transform.localScale.x) * 0.1f));
				screenObj.gameObject.SetActive(true);
			}
		}
        //reposition. just ignore scaling here
        screenObj.transform.position = new Vector3(tPos.x, tPos.y, -95f + (tPos.x * 0.01f));
    }

    public override void Update()
    {
        _screenTimer += MGTime.deltaTime;
        _sectionTimer += MGTime.deltaTime;

        // Only the head section advances. When its duration elapses the timer resets to 0, and any
        // overshoot past the duration is discarded.
        if (_timeSections.Count > 0)
        {
            if (_sectionTimer >= _timeSections[0].duration)
            {
                _sectionTimer = 0;
                //take out first time section
                if (_timeSections.Count > 0)
                {
                    _timeSections.RemoveAt(0);
                }
                //call with the next section label if there are any
                handleTimeSectionLabelChange(currentTimeSectionLabel);
            }
        }

        base.Update();
    }
    
	private enum eTransitionTypes
	{
		instant = 0,
		fade = 1,
		custom = 2,
	}
}
