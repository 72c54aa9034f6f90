/*
 * Wraps a Unity GameObject as a game sprite or object with 2D-style helpers. It builds a quad mesh
 * from sprite data, advances its animation frames in Update, and exposes position, rotation, scale
 * and pixel-size accessors. Child objects are created through a parent MGCoreSystem and
 * re-parented under this transform, passing on the same UI screen. setParentSystem must be called
 * before any create call. createSpriteData (or initFromRTInstance) must run before frame, alpha or
 * swap calls can change the mesh. Teardown through destruct either returns the object to its pool
 * or destroys it with all MGBaseObject children.
 */
using UnityEngine;
using UnityEngine.UI;

public class MGBaseObject : MonoBehaviour
{   
    [HideInInspector]
    public int objIndex = -1;
    protected float _w = 1f;
    protected float _h = 1f;
    protected float _totalFrames = 1f;
    protected float _alpha = 1f;
    [HideInInspector]
	public float nval;
    [HideInInspector]
    public Vector3 velocity = Vector3.zero;
    [HideInInspector]
    public string soundUp = string.Empty;
    [HideInInspector]
    public string soundDown = string.Empty;

    /// <summary>
    /// Index list for the four-vertex quad built in createSpriteData: two triangles, (0,1,2) and
    /// (1,3,2), that share vertices 1 and 2.
    /// </summary>
    private static int[] staticIndices = new int[]
	{
    	0,
    	1,
    	2,
    	1,
    	3,
    	2
    };

    /// <summary>
    /// Holds the same quad indices but is public and static, so any writer changes the triangles
    /// for every later initFromRTInstance call and for every font character built after the write.
    /// </summary>
    public static int[] spriteIndices = new int[]
	{
    	0,
    	1,
    	2,
    	1,
    	3,
    	2
    };

    protected float _angularVel;

    public virtual float angularVel
    {
        get {
            return _angularVel; 
        }
        set {
            _angularVel = value;
        }
    }

    /// <summary>
    /// Factory for all the create* helpers. While it is null, each of them logs an error and
    /// returns null.
    /// </summary>
    protected MGCoreSystem _parentSystem;
    protected MGUIScreenBase _uiScreen;
    protected MGObjectPool _objectPool;

    [HideInInspector]
    public bool isMemberOfObjectPool = false;
      
    public virtual void init() {
        
    }

    /// <summary>
    /// Alpha is tinted onto the mesh as white with this alpha, but only once spriteData is set.
    /// Before that, or after a font-character swap clears it, only the stored value changes.
    /// </summary>
    public virtual float a {
        get {
            return _alpha;
        }
        set {
            _alpha = value;
            if(spriteData != null) {
                MGMeshUtil.setMeshColor(this, new Color(1f, 1f, 1f, _alpha), false, true);
            }
        }
    }

    public virtual float vx {
        get {
            return velocity.x;
        }
        set {
            velocity.x = value;
        }
    }


    public virtual float vy {
        get {
            return velocity.y;
        }
        set {
            velocity.y = value;
        }
    }

    public virtual float vz {
        get {
            return velocity.z;
        }
        set {
            velocity.z = value;
        }
    }

    public virtual void secondaryInit() { }

    /// <summary>
    /// World-space rectangle centred on the position. For example, x 10, y 5, w 4, h 2 gives a rect
    /// starting at (8, 4) with size 4 by 2.
    /// </summary>
    public Rect spriteRect {
        get {
            return new Rect(x - w2, y - h2, w, h);
        }
    }

    /// <summary>
    /// Scales the half-size by the width and height multipliers before offsetting from the centre,
    /// then scales the resulting corner by the x and y multipliers. For example, x 10, w 4,
    /// x-multiplier 2 and width-multiplier 1 give a left edge of (10 - 2) * 2 = 16 and a width of
    /// 4.
    /// </summary>
    public Rect spriteRectAgumented(float inXMultiplier, float inYMultiplier, float inWidthMultiplier, float inHeightMultiplier) {
        return new Rect((x - (w2 * inWidthMultiplier)) * inXMultiplier, (y - (h2 * inHeightMultiplier)) * inYMultiplier, w * inWidthMultiplier, h * inHeightMultiplier);
    }

	/// <summary>
	/// Forces frame 0. Because setCurrentFrame only rebuilds the mesh when the frame changes, this
	/// does nothing visible if the object is already on frame 0.
	/// </summary>
	public virtual void refresh() {
		setCurrentFrame(0);
	}
    protected MeshFilter _spriteMeshFilter;
    protected MGSpriteData _spriteData;
    /// <summary>
    /// Fractional animation position advanced by Update. Its whole part is the frame that is shown.
    /// </summary>
    protected float _subFrame = 0f;
    protected int _currentFrame = 0;
    [HideInInspector]
    public bool autoDestruct = false;
    [HideInInspector]
    public float autoDestructLifespan = 0f;
    /// <summary>
    /// Frames advanced per MGTime.deltaP step. Zero stops animation, and a negative value plays it
    /// backwards.
    /// </summary>
    private float _frameRate = 0f;
    [HideInInspector]
    public bool loopAnimation = false;
    [HideInInspector]
    public float baseX;
    [HideInInspector]
    public float baseY;
    [HideInInspector]
    public float baseZ;

    public MGSpriteData spriteData {
        get {
            return _spriteData;
        }
    }

    // use vertex colors
    public MGColorMesh getDynamicMeshObj() 
    {
        // Logs when the component is absent but still returns the null result to the caller.
        MGColorMesh m = gameObject.GetComponent<MGColorMesh>();
        if(m == null) 
        {
            Debug.LogError("no MGDynamicMesh exists");
        }
        return m;
    }

    public void setParentSystem(MGCoreSystem inParentSystem) {
        _parentSystem = inParentSystem;
    }

    public void setObjectPool(MGObjectPool inObjectPool) {
        // Once an object pool is set, destruct hands the object back to that pool instead of
        // destroying it.
        isMemberOfObjectPool = true;
        _objectPool = inObjectPool;
    }

    public void setUIScreen(MGUIScreenBase inUIScreen) {
        _uiScreen = inUIScreen;
    }
    
    public void methodInvoke<paramType>(string inMethodName, paramType inMethodParam) {
        // Unity SendMessage calls the named method on every MonoBehaviour attached to this
        // GameObject.
        SendMessage(inMethodName, inMethodParam);
    }

    [HideInInspector]
    public bool clearMeshOnDestruct = false;

    // base destructor calls
    public virtual void destruct() {
        // Pooled objects stop here, so their children, mesh and GameObject stay alive for reuse.
        if(isMemberOfObjectPool) {
            _objectPool.deactivateObject(this);
            return;
        }

        if(this == null) {
            return; // stops warning being triggered from bones attempting to be destroyed numerous times.
        }
        
        //
        // cleanup
        //
        foreach(Transform childTransform in transform) {
            MGBaseObject[] children = childTransform.GetComponents<MGBaseObject>();
            foreach(MGBaseObject child in children) {
                child.destruct();
            }
        }

        // Set by the mesh-building methods, which own their mesh. swapMeshByRef clears it because
        // that mesh belongs to another filter.
        if(clearMeshOnDestruct) {
            MeshFilter mf = gameObject.GetComponent<MeshFilter>();
            if(mf!=null) {
                DestroyImmediate(mf.sharedMesh, true);
            }
        }

        // Destroying the GameObject would remove the component too. The extra Destroy(this) also
        // works when a subclass overrides destruct and calls this.
        Destroy(gameObject);
        Destroy(this);
    }

    //
    // Object Creators
    //
    public virtual MGTextField createText(string inString, MGTextField.hAlign inHAlignment = MGTextField.hAlign.center, MGTextField.vAlign inVAlignment = MGTextField.vAlign.center, Color? inColor = null, Font inFont = null, 
        int inSize = 0, float fieldWidthLimit = 0) {
        // Every create helper follows this pattern: delegate to the parent system, attach the
        // result under this transform, and pass on the UI screen. The result's own _parentSystem
        // comes from whatever the parent system sets.
        if(_parentSystem != null) {
            MGTextField textField = _parentSystem.createText(inString, inHAlignment, inVAlignment, inColor, inFont, inSize, fieldWidthLimit);
            textField.transform.SetParent(transform);
            textField.setUIScreen(_uiScreen);
            
            return textField;
        } else {
            Debug.LogError("createFontCharacterFromKeycode() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    public virtual MGFontCharacterSprite createFontCharacterFromKeycode(int keyCode, string inFont) {
        if(_parentSystem != null) {
            MGFontCharacterSprite fontChar = _parentSystem.createFontCharacterFromKeycode(keyCode, inFont);
            fontChar.transform.parent = this.transform;
            fontChar.setUIScreen(_uiScreen);
            return fontChar;
        } else {
            Debug.LogError("createFontCharacterFromKeycode() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }
    public virtual MGBaseObject createSprite(string inName) {
        if(_parentSystem != null) {
            MGBaseObject obj = _parentSystem.createSprite(inName);
            obj.transform.parent = this.transform;
            obj.setUIScreen(_uiScreen);
            return obj;
        } else {
            Debug.LogError("createSprite() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    public virtual T createSprite<T>(string inName) where T : MGBaseObject {
        if(_parentSystem != null) {
            T obj = _parentSystem.createSprite<T>(inName);
            obj.transform.parent = this.transform;
            obj.setUIScreen(_uiScreen);
            return obj;
        } else {
            Debug.LogError("createSprite() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    public virtual T createObj<T>(string inName) where T : MGBaseObject {
        if(_parentSystem != null) {
            T obj = _parentSystem.createObj<T>(inName);
            obj.transform.parent = this.transform;
            obj.setUIScreen(_uiScreen);
            return obj;
        } else {
            Debug.LogError("createObj() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    public virtual MGBaseObject createObj(Transform prefab) {
        if(_parentSystem != null) {
            MGBaseObject obj = _parentSystem.createObj(prefab);
            obj.transform.parent = this.transform;
            obj.setUIScreen(_uiScreen);
            return obj;
        } else {
            Debug.LogError("createObj() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    public virtual T createObj<T>(Transform prefab) where T : MGBaseObject {
        if(_parentSystem != null) {
            T obj = _parentSystem.createObj<T>(prefab);
            obj.transform.parent = this.transform;
            obj.setUIScreen(_uiScreen);
            return obj;
        } else {
            Debug.LogError("createObj() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    public virtual T createDynamicMesh<T>(string inName, Material inMaterial, int triangleCount = -1) where T : MGBaseObject {
        if(_parentSystem != null) {
            T obj = _parentSystem.createDynamicMesh<T>(inName, inMaterial, triangleCount);
            obj.transform.parent = this.transform;
            obj.setUIScreen(_uiScreen);
            return obj;
        } else {
            Debug.LogError("createDynamicMesh() on MGBaseObj instance (" + this + "). _parentSystem is null.");
            return null;
        }
    }

    //
    // Visible
    //
    // Sets the visible on any mesh rendered objects attached to a child in this.transform
    public bool visibleChildren {
        set {
            // Includes this object's own renderer as well as every descendant's. It does not
            // update _isRenderEnabled, so the visible getter can disagree afterwards.
            MeshRenderer[] mRs = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mR in mRs)
            {
                if(value)
                    mR.enabled = true;
                else
                    mR.enabled = false;
            }
        }
    }

    private bool _isRenderEnabled = true;
    
    public virtual bool visible {
        get {
            return _isRenderEnabled;
        }
        set {
            // Returning early on an unchanged value also skips the recursion below. A child that
            // already holds the new value keeps its own subtree untouched.
            if(value == _isRenderEnabled) {
                return;
            }

            _isRenderEnabled = value;

            //
            // is this object visible?
            //
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            if(meshRenderer) {
                if(value) {
                    meshRenderer.enabled = true;
                }
                else {
                    meshRenderer.enabled = false;
                }
            }

            Text uiText = GetComponent<Text>();
            if(uiText != null) {
                if(value) {
                    uiText.enabled = true;
                }
                else {
                    uiText.enabled = false;
                }
            }

            BoxCollider boxCollider = GetComponent<BoxCollider>();
            if(boxCollider != null) {
                if(value) {
                    boxCollider.enabled = true;
                }
                else {
                    boxCollider.enabled = false;
                }
            }

            //
            // are the children visible?
            //
            foreach(Transform childTransform in transform) {
                if(childTransform.GetComponent<MGBaseObject>() != null ) {
                    MGBaseObject childObj = childTransform.GetComponent<MGBaseObject>();
                    childObj.visible = value;
                }
            }
        }
    }

    // Transformation Accessors
    //
    public virtual float w {
        get {
            return _w * transform.localScale.x;
        }

        set {
            // The base width is the value without the scale, so a set reads back the same.
            _w = value / transform.localScale.x;
        }
    }
    
    public virtual float h {
        get {
            return _h * transform.localScale.y;
        }
        
        set {
            // Works like the w setter: with scale y 2, setting h to 10 stores 5.
            _h = value / transform.localScale.y;
        }
    }

    /// <summary>
    /// Half-sizes are used by the border and rect accessors, which treat the position as the
    /// sprite's centre.
    /// </summary>
    public virtual float w2 {
        get{ return w * 0.5f; }
    }
    
    public virtual float h2 {
        get{ return h * 0.5f; }
    }


    //
    // Resets Obj to normalized space
    //
    public void LPZ() {
        transform.localPosition = Vector3.zero;
    }

    public void LRI() {
        transform.localRotation = Quaternion.identity;
    }

    public void LSO() {
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Unscaled size that px, py and pixelSize multiply by the local scale.
    /// </summary>
    public virtual float baseW {
        get {
            return _w;
        }
    }
    
    public virtual float baseH {
        get {
            return _h;
        }
    }

    // 
    // Position
    //
    public float x
    {
        get
        {
            return transform.position.x;
        }
        set
        {
            transform.position = new Vector3(value, transform.position.y, transform.position.z) ;
        }
    }
    
    public float y
    {
        get
        {
            return transform.position.y;
        }
        set
        {
            transform.position = new Vector3(transform.position.x, value, transform.position.z) ;
        }
    }
    
    public float z
    {
        get
        {
            return transform.position.z;
        }
        set
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, value) ;
        }
    }

    public float lx
    {
        get
        {
            return transform.localPosition.x;
        }
        set
        {
            transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z) ;
        }
    }
    
    public float ly
    {
        get
        {
            return transform.localPosition.y;
        }
        set
        {
            transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z) ;
        }
    }
    
    public float lz
    {
        get
        {
            return transform.localPosition.z;
        }
        set
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value) ;
        }
    }

    // 
    // Rotation
    //
    public float rx
    {
        get
        {
            // Rotation accessors take and return radians, converted through MathLib, while Unity
            // stores degrees. eulerAngles reports 0 to 360 degrees, so a negative angle that is
            // set reads back as its positive equivalent.
            return MathLib.degreesToRadians(transform.rotation.eulerAngles.x);
        }
        set
        {
            transform.rotation = Quaternion.Euler(new Vector3(MathLib.radiansToDegrees(value), transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
        }
    }
    
    public float ry
    {
        get
        {
            return MathLib.degreesToRadians(transform.rotation.eulerAngles.y);
        }
        set
        {
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, MathLib.radiansToDegrees(value), transform.rotation.eulerAngles.z));
        }
    }
    
    public float rz
    {
        get
        {
            return MathLib.degreesToRadians(transform.rotation.eulerAngles.z);
        }
        set
        {
            // Writing one Euler component rebuilds the rotation from the current other two.
            // Because Unity may return a different but equal set of Euler angles, the other
            // components can read back changed.
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, MathLib.radiansToDegrees(value)));
        }
    }

    public float lrx
    {
        get
        {
            return MathLib.degreesToRadians(transform.localRotation.eulerAngles.x);
        }
        set
        {
            transform.localRotation = Quaternion.Euler(new Vector3(MathLib.radiansToDegrees(value), transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z));
        }
    }
    
    public float lry
    {
        get
        {
            return MathLib.degreesToRadians(transform.localRotation.eulerAngles.y);
        }
        set
        {
            transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, MathLib.radiansToDegrees(value), transform.localRotation.eulerAngles.z));
        }
    }
    
    public float lrz
    {
        get
        {
            return MathLib.degreesToRadians(transform.localRotation.eulerAngles.z);
        }
        set
        {
            transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, MathLib.radiansToDegrees(value)));
        }
    }


    // 
    // Scale (By a ratio)
    //
    public float s
    {
        get
        {
            // Reads only the z scale. This matches x and y only after the uniform setter below has
            // run.
            return transform.localScale.z;
        }
        set
        {
            transform.localScale = Vector3.one * value;
        }
    }
    
    public float sx
    {
        get
        {
            return transform.localScale.x;
        }
        set
        {
            transform.localScale = new Vector3(value, transform.localScale.y, transform.localScale.z) ;
        }
    }
    
    public float sy
    {
        get
        {
            return transform.localScale.y;
        }
        set
        {
            transform.localScale = new Vector3(transform.localScale.x, value, transform.localScale.z) ;
        }
    }
    
    public float sz
    {
        get
        {
            return transform.localScale.z;
        }
        set
        {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, value) ;
        }
    }

    public Vector3 pixelSize
    {
        get
        {
            // Scaled size in sprite units for x and y. z is the plain local scale.
            return new Vector3(transform.localScale.x * _w, transform.localScale.y * _h, transform.localScale.z);
        }
        set
        {
            // Inverse of the getter: with _w 32, setting a size of 64 gives scale x 2.
            transform.localScale = new Vector3(value.x / _w, value.y / _h, value.z);
        }
    }
    
    // 
    // Pixel Size (what the spritemonkey requires)
    //
    
    public float px
    {
        get
        {
            return transform.localScale.x * _w;
        }
        set
        {
            // For example, px 96 with _w 32 sets the local x scale to 3, leaving y and z as they
            // were.
            transform.localScale = new Vector3(value / _w, transform.localScale.y, transform.localScale.z) ;
        }
    }
    
    public float py
    {
        get
        {
            return transform.localScale.y * _h;
        }
        set
        {
            transform.localScale = new Vector3(transform.localScale.x, value / _h, transform.localScale.z) ;
        }
    }
    
    public float pz
    {
        get
        {
            return transform.localScale.z;
        }
        set
        {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, value) ;
        }
    }
    
    
	public virtual float borderLeft {
		get {
			// Edges assume the pivot is at the centre of the quad. For example, x 10 and w 4 give
			// a left border of 8 and a right border of 12.
			return transform.position.x - w2;
		}
	}
	
	/// <summary>
	/// Local variants pair the local position with w2, which already includes the local scale.
	/// </summary>
	public virtual float lBorderLeft {
		get {
			return transform.localPosition.x - w2;
		}
	}
	
	public virtual float borderRight {
		get {
			return transform.position.x + w2;	
		}
	}
	
	public virtual float lBorderRight {
		get {
			return transform.localPosition.x + w2;
		}
	}
	
	public virtual float borderTop {
		get {
			return transform.position.y + h2;	
		}
	}
	
	public virtual float lBorderTop {
		get {
			return transform.localPosition.y + h2;
		}	
	}
	
	public virtual float borderBottom {
		get {
			return transform.position.y - h2;
		}
	}
	
	public virtual float lBorderBottom {
		get {
			return transform.localPosition.y - h2;
		}
	}

	public float framerate {
		get {
			return _frameRate;
		}
		
		set {
            _frameRate = value;
		}
	}
	
	public int currentFrame {
		get {
			return _currentFrame;
		}
	}

	public void setSubFrame(float inSubFrame) {
		// setCurrentFrame resets _subFrame to a whole number, so the fractional value has to be
		// written after it. For example, 2.7 shows frame 2 and keeps 2.7 so Update carries on from
		// there.
		setCurrentFrame(Mathf.Floor(inSubFrame));
		_subFrame = inSubFrame;
	}

	public void setCurrentFrame(float inCurrentFrame) {
		// Casting truncates toward zero. Negative values are then clamped to frame 0 anyway.
		setCurrentFrame((int)inCurrentFrame);
	}

	public void setCurrentFrame(int inCurrentFrame) {
		//
		// Do what the SpriteMonkey does and clamp to valid bounds
		//
		if(inCurrentFrame < 0) {
			inCurrentFrame = 0;
		}
		
		// Clamps into 0 to _totalFrames - 1. For example, with 4 frames, 7 becomes 3 and -2
		// becomes 0.
		if(inCurrentFrame > _totalFrames - 1) {
			inCurrentFrame = (int)_totalFrames - 1;
		}
		
		bool dirty = !(_currentFrame == inCurrentFrame);
		
		_currentFrame = inCurrentFrame;	
		// Discards any fractional progress, so Update restarts counting from the start of this
		// frame.
		_subFrame = _currentFrame;
		
		if(dirty) {
			updateSpriteFrame();
        }
	}

	private void updateSpriteFrame() {
		// Does nothing without sprite data, which is the case after a font-character swap or
		// before createSpriteData.
		if(_spriteData != null) {
			Mesh mesh = _spriteMeshFilter.sharedMesh;
            
            if(mesh != null) {
                // Rewrites the vertices and UVs of the current frame on the shared mesh in place.
                // Triangles are kept from when the mesh was built.
                mesh.vertices = _spriteData.getVertices(_currentFrame);
                mesh.uv = _spriteData.getUVs(_currentFrame);
                _spriteMeshFilter.sharedMesh = mesh;
            }
		}
	}

	public float totalFrames {
		get {
			return _totalFrames;
		}
	}


    /// <summary>
    /// Builds a quad showing a render texture. The material is created here from the named shader,
    /// with the texture as _MainTex.
    /// </summary>
    public void initFromRTInstance(MGSpriteData rttSD, RenderTexture inRTInstance, string shader) {
        clearMeshOnDestruct = true;
        
        // needs mesh filter
        _spriteMeshFilter = gameObject.AddComponent<MeshFilter>();
        // MeshFilter.mesh creates a per-filter mesh instance on first access. clearMeshOnDestruct
        // makes destruct free it.
        Mesh mesh = _spriteMeshFilter.mesh;
       
        // apply rtt sprite data to mesh
        mesh.vertices = rttSD.getVertices(0);
		mesh.triangles = spriteIndices;
        mesh.uv = rttSD.getUVs(0);
        
        mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();

        // .. create a meshrenderer 
        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        
        // with a material
        Shader defaultShader = Shader.Find(shader);
        
        // A missing shader is only logged, and the material is still built from the null result.
        if(!defaultShader) {
            Debug.LogError("MGBaseObject > initFromRTInstance - can't find shader: " + shader);
        }
        
        Material mat = new Material(defaultShader);
        mat.name = "rtt" + inRTInstance.name;
        mat.SetTexture("_MainTex", inRTInstance);
        meshRenderer.sharedMaterial = mat;

        // Renderer bounds are world-space, and the w and h setters divide by the local scale, so
        // the stored base size is the unscaled size.
        w = GetComponent<Renderer>().bounds.size.x;
        h = GetComponent<Renderer>().bounds.size.y;

        // peg object spriteData to match the rtt
        _spriteData = rttSD;
    }

    /// <summary>
    /// Builds the sprite quad from frame 0 of the sprite data, with the atlas material. It adds a
    /// MeshFilter and a MeshRenderer, so the GameObject is expected to have neither yet.
    /// </summary>
    public virtual void createSpriteData(MGSpriteData inSprite) {
        if(inSprite == null) {
            return;
        }
        
        clearMeshOnDestruct = true;

		// needs mesh filter
		_spriteMeshFilter = gameObject.AddComponent<MeshFilter>();
        
        // A mesh is only created if the filter has none. It is named after the sprite and is owned
        // by this object, as clearMeshOnDestruct shows.
        if(_spriteMeshFilter.sharedMesh == null) {
            _spriteMeshFilter.sharedMesh = new Mesh();
            _spriteMeshFilter.sharedMesh.name = "m_" + inSprite.spriteName;
        }
             
		Mesh mesh = _spriteMeshFilter.sharedMesh;
	
		// apply sprite data to mesh
		mesh.vertices = inSprite.getVertices(0);
		mesh.triangles = staticIndices;
		mesh.uv = inSprite.getUVs(0);
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();

		// .. create a meshrenderer 
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
		
		// with a material
		meshRenderer.sharedMaterial = MGAtlasLoader.getAtlasMaterialNamed(inSprite.atlasTexName      );

        w = GetComponent<Renderer>().bounds.size.x;
        h = GetComponent<Renderer>().bounds.size.y;

        // Taken from the sprite data. Values above 1 enable animation in Update.
        _totalFrames = inSprite.totalFrames;
		
		// peg object spriteData
        _spriteData = inSprite;
	}

    /// <summary>
    /// Replaces the mesh with a bitmap-font glyph on the existing MeshFilter and MeshRenderer. An
    /// unknown key code leaves everything unchanged.
    /// </summary>
    public void swapFontCharacterByKeycode(int inKeyCode, string inFont) {
        MGBitmapFontCharacter charData = MGBitmapFontLoader.getSpriteForKeycode(inKeyCode, inFont);
        if(charData == null) {
            return;
        }
        _spriteMeshFilter = gameObject.GetComponent<MeshFilter>();
        if(_spriteMeshFilter == null) {
            Debug.LogError("swapFontCharacterByKeycode failed - no MeshFilter (:" + this + ")");
            return;
        }
        
        Mesh mesh = _spriteMeshFilter.mesh;

        mesh.vertices = charData.getVertices(0);
        mesh.uv = charData.getUVs(0);
      
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();

        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = MGBitmapFontLoader.getAtlasMaterialNamed(charData.atlasTexName);

        w = GetComponent<Renderer>().bounds.size.x;
        h = GetComponent<Renderer>().bounds.size.y;

        // With one frame and no spriteData, Update no longer animates, and the alpha setter and
        // frame changes leave the mesh alone.
        _totalFrames = 1f;

        _spriteData = null;
    }

    public void swapSpriteDataByName(string inSpriteName) {
        swapSpriteData(MGAtlasLoader.getSpriteNamed(inSpriteName));
    }

	/// <summary>
	/// Reuses the existing filter and renderer, rewriting frame 0's vertices and UVs and the atlas
	/// material while keeping the triangles. A null inSprite is not checked.
	/// </summary>
	public void swapSpriteData(MGSpriteData inSprite) {
		

		_spriteMeshFilter = gameObject.GetComponent<MeshFilter>();
        if(_spriteMeshFilter == null) {
            Debug.LogError("swapSpriteData failed - no MeshFilter (:" + this + ")");
            return;
        }
        
        // Taking .mesh gives this filter its own mesh instance before writing, so other objects
        // sharing the previous mesh are not changed.
        Mesh mesh = _spriteMeshFilter.mesh;

        mesh.vertices = inSprite.getVertices(0);
        mesh.uv = inSprite.getUVs(0);
      
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();


        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = MGAtlasLoader.getAtlasMaterialNamed(inSprite.atlasTexName);

        w = GetComponent<Renderer>().bounds.size.x;
        h = GetComponent<Renderer>().bounds.size.y;

        _totalFrames = inSprite.totalFrames;

        _spriteData = inSprite;
    }

    /// <summary>
    /// Hands the new MeshFilter to MGColorMesh, which fills it with triangleCount triangles.
    /// clearMeshOnDestruct is left as it was.
    /// </summary>
    public void createDynamicMesh(Material inMaterial, int triangleCount) {
        _spriteMeshFilter = gameObject.AddComponent<MeshFilter>();
        
        MGColorMesh colorMesh = gameObject.AddComponent<MGColorMesh>();
        colorMesh.initMesh(_spriteMeshFilter, triangleCount);

		// .. create a meshrenderer 
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = inMaterial;
    }
    
    public void swapMeshByRef(MeshFilter inMesh) {
        MeshFilter mf = GetComponent<MeshFilter>();
        if(mf == null) {
            Debug.LogError("swapMeshByRef failed, object has no MeshFilter: " + this);
            return;
        }
        // Shares the other filter's mesh rather than copying it, so destroying this object must
        // not free that mesh.
        mf.sharedMesh = inMesh.sharedMesh;
        clearMeshOnDestruct = false;
    }

    /// <summary>
    /// Size is set from w and h only when the collider is newly added. An existing collider keeps
    /// its size.
    /// </summary>
    public virtual BoxCollider addCustomBoxCollider() {
        BoxCollider c = GetComponent<BoxCollider>();
        if(c == null) {
            c = gameObject.AddComponent<BoxCollider>();
            ResetColliderSize();
        }
        return c;
    }

    /// <summary>
    /// Copies the current w and h into the collider's x and y size and leaves z as it was. It does
    /// nothing without a BoxCollider.
    /// </summary>
    public void ResetColliderSize() {
        BoxCollider c = GetComponent<BoxCollider>();
        if(c != null) {
            Vector3 cSize = c.size;
            cSize.x = w;
            cSize.y = h;
            c.size = cSize;
        }
    }

    public virtual void Update() {
        //
        // Auto Destruction
        //
        if(autoDestruct && autoDestructLifespan > 0f) {
            autoDestructLifespan -= MGTime.deltaTime;
            if(autoDestructLifespan < 0f) {
                destruct();
            }
        }

        //
        // Handle Animation Frames
        //
		if(_frameRate != 0 && totalFrames > 1) {
			// For example, with framerate 0.5, deltaP 1 and 4 frames, _subFrame goes 0.5, 1.0 and
			// so on. Frame 1 is shown on the second update.
			_subFrame += _frameRate * MGTime.deltaP;
			if(_subFrame >= _totalFrames) {
                // With auto-destruct on, reaching the end destroys the object even when
                // loopAnimation is set. The return skips the frame update.
                if(autoDestruct) {
                    destruct();
                    return;
                }

                if(loopAnimation) {
                    _subFrame = 0;
                } else {
				    _subFrame = _totalFrames - 1;
                }
			}
			
			// Only reachable with a negative framerate. Playing backwards wraps to the last frame
			// or holds at frame 0.
			if(_subFrame < 0) {
                if(loopAnimation) {
                    _subFrame = totalFrames - 1;
                } else {
                    _subFrame = 0;
                }
			}
			
			// Rebuilds the mesh only when the whole frame changes. Fractional steps just
			// accumulate in _subFrame.
			if(Mathf.Floor(_subFrame) != _currentFrame) {
				_currentFrame = (int)Mathf.Floor(_subFrame);	
				updateSpriteFrame();
			}
		}
	}
}
