/*
 * Builds a single Unity mesh from a pool of separate coloured triangles. Each triangle is an
 * MGDynamicTriangle holding three local vertices, an offset position, current and base colours, a
 * lifespan and a fade step. initMesh must run first, because it sizes the vertex, colour and
 * triangle buffers from the triangle cap. addTriangle and addQuad append to the current list, and
 * MGQuad keeps handles to a quad's two triangles so that moving it shifts both. Update rewrites
 * the mesh's vertices, colours and indices from the list; in the double-buffered mode it also
 * fades triangles and packs the survivors into the second list before swapping the two.
 */
using UnityEngine;

/// <summary>
/// Holds the same triangle objects that the mesh list holds, so its setters take effect at the next
/// Update; all reads come from triangle_A only.
/// </summary>
public class MGQuad
{
	public MGDynamicTriangle triangle_A;
	public MGDynamicTriangle triangle_B;
	
	public MGQuad() {}
	
	public float x
	{
		get { return(triangle_A.position.x); }
		set { triangle_A.position.x = value; triangle_B.position.x = value; }
	}
	
	public float y
	{
		get { return(triangle_A.position.y); }
		set { triangle_A.position.y = value; triangle_B.position.y = value; }
	}
	
	/// <summary>
	/// position is an extra offset added to the corners in Update, so setting it to (0,0,0) puts
	/// the quad back where addQuad placed it.
	/// </summary>
	public Vector3 position
	{
		get { return(triangle_A.position); }
		set { triangle_A.position = value; triangle_B.position = value; }
	}
}

public class MGColorMesh : MonoBehaviour 
{
	/// <summary>
	/// Update builds mesh data only for the two triangle values that have a case; the quad and
	/// static values match no case, so no vertex data is rewritten and every index stays 0.
	/// </summary>
	public enum ENUM_ObjectMode
	{
		triangles_doubleBufferedWithLifespanAndFade,
		triangles_singleBufferedWithMovement,
		triangles_static,
		
		quads_doubleBufferedWithLifespanAndFade,
		quads_singleBufferedWithMovement,
		quads_static
	};
	public ENUM_ObjectMode objectMode;
	
	MeshFilter _mf;
	Mesh _m;
	MGDynamicTriangle[] _triangles_listA;
	MGDynamicTriangle[] _triangles_listB;
	MGDynamicTriangle[] _triangles_listCurrent;
	MGDynamicTriangle[] _triangles_listAlternate;
	Vector3[] _vertices;
	Color[] _vcolors;
	int _tNum;
	/// <summary>
	/// Cap on stored triangles, 100 unless initMesh overrides it; the vertex and colour buffers
	/// hold three entries per triangle.
	/// </summary>
	int _maxTriangles = 100;

	public void initMesh(MeshFilter inMeshFilter, int triangleCountOverride = (-1))
	{
		// Any override other than -1, including 0, replaces the cap, and the buffers are sized
		// only here, so changing the cap needs another call.
		if(triangleCountOverride != (-1)) { _maxTriangles = triangleCountOverride; }
		
		_mf = inMeshFilter;
		_m = _mf.mesh;
		
		_vertices = new Vector3[_maxTriangles * 3];
		_vcolors = new Color[_maxTriangles * 3];
		
		_triangles_listA = new MGDynamicTriangle[_maxTriangles];
		_triangles_listB = new MGDynamicTriangle[_maxTriangles];
		
		// A starts as current and B as alternate; the double-buffered mode swaps these two
		// references on every Update.
		_triangles_listCurrent = _triangles_listA;
		_triangles_listAlternate = _triangles_listB;
	}
	
	public MGQuad addQuad(Vector3 inPosition, Vector2 inSize, Color inColor, float inFadeBy=0)
	{
		// Needs room for both halves: with a cap of 100 and 99 triangles stored, the quad is
		// refused (99 >= 99) rather than half added.
		if(_tNum >= _maxTriangles-1)
		{
			Debug.LogWarning("### Ran out of triangles in MGColorMesh");
			return(null);
		}
		
		// inSize is a half extent, so corners sit at inPosition plus or minus inSize and size (1,
		// 2) gives a quad 2 wide and 4 tall. A covers top-left, top-right and bottom-left; B
		// covers bottom-left, top-right and bottom-right.
		MGDynamicTriangle newTriangle_A = new MGDynamicTriangle(inPosition + new Vector3(-inSize.x, inSize.y, 0), inPosition + new Vector3(inSize.x, inSize.y, 0), inPosition + new Vector3(-inSize.x, -inSize.y, 0), inColor, inColor, inColor, 1.0f, inFadeBy);
		MGDynamicTriangle newTriangle_B = new MGDynamicTriangle(inPosition + new Vector3(-inSize.x, -inSize.y, 0), inPosition + new Vector3(inSize.x, inSize.y, 0), inPosition + new Vector3(inSize.x, -inSize.y, 0), inColor, inColor, inColor, 1.0f, inFadeBy);

		addTriangle(newTriangle_A);
		addTriangle(newTriangle_B);
		
		return(new MGQuad() { triangle_A = newTriangle_A, triangle_B = newTriangle_B });
	}
	
	public void addTriangle(MGDynamicTriangle dTriangle)
	{
		// At the cap the triangle is dropped without a warning.
		if(_tNum >= _maxTriangles) { return; }
		_triangles_listCurrent[_tNum] = dTriangle;		
		_tNum ++;
	}
	
	public void optimizeMesh()
	{
		if(_m != null)
		{
			// Update runs first so the mesh holds current data before it is optimized and
			// recalculated; in the double-buffered mode this also ages every triangle by one fade
			// step.
			Update();
			_m.Optimize();
			_m.RecalculateNormals();
			_m.RecalculateBounds();
			_mf.mesh = _m;
		}
		
		else { Debug.LogWarning("### Mesh is null: " + name); }
	}
	
	/// <summary>
	/// Indices are positions in the current list, and compaction in the double-buffered mode shifts
	/// them as triangles expire. triangleIndex + triangleCount must stay within the live count,
	/// since nothing here checks bounds.
	/// </summary>
	public void setColor(int triangleIndex, int triangleCount, Color inColor)
	{
		int i = 0;
		while(i < triangleCount)
		{
			_triangles_listCurrent[triangleIndex+i].setColor(inColor);
			++i;
		}
	}
	
	/// <summary>
	/// Gives the same three vertices to every triangle in the range; each triangle ignores an array
	/// shorter than three.
	/// </summary>
	public void setVertices(int triangleIndex, int triangleCount, Vector3[] inVertices)
	{
		int i = 0;
		while(i < triangleCount)
		{
			_triangles_listCurrent[triangleIndex+i].setVertices(inVertices);
			++i;
		}
	}
	
	public void Update()
	{
		int newTrianglesCount = 0;
		int currentVertex = 0;
		int i;
		// Sized from the count before removal, so in the fading mode the entries past the
		// survivors stay 0, forming triangles on vertex 0 that cover no area.
		int[] triangles = new int[_tNum * 3];
		
		switch(objectMode)
		{
			case ENUM_ObjectMode.triangles_doubleBufferedWithLifespanAndFade:
				i = 0;
				for( ; i < _tNum; ++i)
				{
					// The lifespan test comes before the decrement, so with fadeBy 0.25 a triangle
					// is drawn at full, 0.75, 0.5 and 0.25 colour, reaches 0 on the fourth frame
					// and is dropped on the fifth.
					if(_triangles_listCurrent[i].lifespan > 0)
					{
						_vertices[currentVertex] = _triangles_listCurrent[i].triangle[0] + _triangles_listCurrent[i].position;
						_vertices[currentVertex+1] = _triangles_listCurrent[i].triangle[1] + _triangles_listCurrent[i].position;
						_vertices[currentVertex+2] = _triangles_listCurrent[i].triangle[2] + _triangles_listCurrent[i].position;
						
						triangles[currentVertex] = currentVertex;
						triangles[currentVertex+1] = currentVertex+1;
						triangles[currentVertex+2] = currentVertex+2;
						
						_vcolors[currentVertex] = _triangles_listCurrent[i].tColors[0];
						_vcolors[currentVertex+1] = _triangles_listCurrent[i].tColors[1];
						_vcolors[currentVertex+2] = _triangles_listCurrent[i].tColors[2];
	
						if(_triangles_listCurrent[i].fadeBy != 0)
						{
							// Colour times float scales all four channels, alpha included, and it
							// starts from the base colours so the fade does not compound.
							_triangles_listCurrent[i].lifespan -= _triangles_listCurrent[i].fadeBy;
							_triangles_listCurrent[i].tColors[0] = _triangles_listCurrent[i].tColorsBase[0] * _triangles_listCurrent[i].lifespan;
							_triangles_listCurrent[i].tColors[1] = _triangles_listCurrent[i].tColorsBase[1] * _triangles_listCurrent[i].lifespan;
							_triangles_listCurrent[i].tColors[2] = _triangles_listCurrent[i].tColorsBase[2] * _triangles_listCurrent[i].lifespan;
						}
						
						newTrianglesCount ++;
						currentVertex +=3;
	
						// Survivors are packed from index 0 in the alternate list, keeping their
						// order; the swap below makes that list current.
						_triangles_listAlternate[newTrianglesCount-1] = _triangles_listCurrent[i];
					}
				}
				
				MGDynamicTriangle[] tempList;
				tempList = _triangles_listCurrent;
				_triangles_listCurrent = _triangles_listAlternate;
				_triangles_listAlternate = tempList;
				
				_tNum = newTrianglesCount;
			break;
			
			case ENUM_ObjectMode.triangles_singleBufferedWithMovement:
				i = 0;
				for( ; i < _tNum; i++)
				{
					_vertices[currentVertex] = _triangles_listCurrent[i].triangle[0] + _triangles_listCurrent[i].position;
					_vertices[currentVertex+1] = _triangles_listCurrent[i].triangle[1] + _triangles_listCurrent[i].position;
					_vertices[currentVertex+2] = _triangles_listCurrent[i].triangle[2] + _triangles_listCurrent[i].position;

					_vcolors[currentVertex] = _triangles_listCurrent[i].tColors[0];
					_vcolors[currentVertex+1] = _triangles_listCurrent[i].tColors[1];
					_vcolors[currentVertex+2] = _triangles_listCurrent[i].tColors[2];
					
					triangles[currentVertex] = currentVertex;
					triangles[currentVertex+1] = currentVertex+1;
					triangles[currentVertex+2] = currentVertex+2;
						
					currentVertex +=3;
				}
			break;
		}
		
		// All _maxTriangles * 3 slots are sent each time; slots that were not rewritten keep
		// earlier values, and only the index array decides what is drawn.
		_m.vertices = _vertices;
		_m.colors = _vcolors;
		_m.triangles = triangles; 
	}
}

/// <summary>
/// triangle holds corner coordinates, and position is added on top of them in MGColorMesh.Update;
/// tColorsBase keeps the constructor colours as the reference for fading.
/// </summary>
public class MGDynamicTriangle
{	
	public bool expired = false;
	public Vector3[] triangle;
	public Color[] tColors;
	public Color[] tColorsBase;
	public float fadeBy;
	public float lifespan = 1.0f;
	public Vector3 position = Vector3.zero;
	
	public MGDynamicTriangle(Vector3 a, Vector3 b, Vector3 c, Color c1, Color c2, Color c3, float inLifespan, float inFadeBy)
	{
		triangle = new Vector3[3];
		triangle[0] = a;
		triangle[1] = b;
		triangle[2] = c;
		
		tColors = new Color[3];
		tColors[0] = c1;
		tColors[1] = c2;
		tColors[2] = c3;
		
		tColorsBase = new Color[3];
		tColorsBase[0] = c1;
		tColorsBase[1] = c2;
		tColorsBase[2] = c3;
		
		lifespan = inLifespan;
		fadeBy = inFadeBy;
	}
	
	/// <summary>
	/// Changes only tColors, so in the fading mode the next fade step recomputes them from
	/// tColorsBase and replaces this colour.
	/// </summary>
	public void setColor(Color inColor)
	{
		tColors[0] = inColor;
		tColors[1] = inColor;
		tColors[2] = inColor;
	}
	
	public void setVertices(Vector3[] inVertices)
	{
		if(inVertices.Length > 2)
		{
			triangle[0] = inVertices[0];
			triangle[1] = inVertices[1];
			triangle[2] = inVertices[2];
		}
	}
	
	/// <summary>
	/// Uses the same scaling as the fade in Update: inFade 0.5 halves every channel of the base
	/// colours, alpha included.
	/// </summary>
	public void setAlphaFadeWithBaseColor(float inFade)
	{
		tColors[0] = tColorsBase[0]*inFade;
		tColors[1] = tColorsBase[1]*inFade;
		tColors[2] = tColorsBase[2]*inFade;
	}
	
	public void update(float deltaT)
	{
		
	}
}
