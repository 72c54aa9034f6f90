/*
 * Holds one sprite's atlas rectangle (ox, oy, w, h) and trim frame (fx, fy, fw, fh), and turns
 * them into a four-vertex quad with matching UVs for each animation frame. prepArraysWithNumFrames
 * must run before any render data is added. createBaseRenderDataFromSourceSize and
 * addRenderDataFromSourceWidth store frame N at index N - 1, which is the zero-based index that
 * getVertices and getUVs take.
 */
using UnityEngine;

public class MGSpriteData 
{
	public string atlasTexName;
	public string spriteName;
	public int sw;
	public int sh;
	public int ox;
	public int oy;
	public int w;
	public int h;
	public int fw;
	public int fh;
	public int fx;
	public int fy;
	private Vector3[][] _vList;
	private Vector2[][] _uvList;

	public int totalFrames = 1;

	public int texID;
	public bool isBitmapFontCharacter;
	
	
	public MGSpriteData() { }
	
	public void prepArraysWithNumFrames(int inNumFrames)
	{
		_vList = new Vector3[inNumFrames][];
		_uvList = new Vector2[inNumFrames][];
	}
	
	public virtual void initData(string inSpriteName, int inW, int inH, int inOX, int inOY, int inFW, int inFH, int inFX, int inFY)
	{
		w = inW;
		h = inH;
		ox = inOX;
		oy = inOY;
		fw = inFW;
		fh = inFH;
		fx = inFX;
		fy = inFY;
		spriteName = inSpriteName;
		this.totalFrames = 1;
	}
	
	public void createBaseRenderDataFromSourceSize(int inSW, int inSH)
	{
		addRenderDataFromSourceWidth (inSW, inSH, 1, w,h,ox,oy, fw, fh, fx, fy);
	}
	
	public virtual void addRenderDataFromSourceWidth(int inSW, int inSH, int inFrameNum, int inWidth, int inHeight, float inOX, float inOY, int inFW, int inFH, int inFX, int inFY)
	{
		sw = inSW;
		sh = inSH;
		float _x = inOX / (float)inSW;
		float _y = inOY / (float)inSH;
		float _w = (float)inWidth / (float)inSW;
		float _h = (float)inHeight / (float)inSH;
		
		// Atlas y counts down from the top but UVs count up: a 32-high sprite at y 0 in a 256-high
		// atlas gives 1 - 0 - 0.125 = 0.875.
		_y = 1 - _y;
		_y -= _h;
		
		
		
		float _fx = 0, _fy = 0;
		
		// fw 0 means untrimmed. Otherwise the quad moves to its place inside the full frame: fw
		// 100, fx -10 and width 60 give 50 - (10 + 30) = 10, so _fx = -10.
		if (inFW != 0)
		{
			float offs0 = (inFW / 2f) - ((float)Mathf.Abs(inFX) + inWidth / 2);
			
			_fx = -offs0;
			
			float offs1 = (inFH / 2f) - ((float)Mathf.Abs(inFY) + inHeight / 2);
			
			_fy = -offs1;
		}

		
		Vector2[] newUVs = new Vector2[4];
		newUVs[0].x = _x;
		newUVs[0].y = _y + _h;
		
		newUVs[1].x = _x + _w;
		newUVs[1].y = _y + _h;
		
		newUVs[2].x = _x;
		newUVs[2].y = _y;
		
		newUVs[3].x = _x + _w;
		newUVs[3].y = _y;
		
		_uvList[inFrameNum - 1] = newUVs;
		
		
		Vector3[] newVs = new Vector3[4];
		
		// Corners run top-left, top-right, bottom-left, bottom-right, in the same order as the
		// UVs, with y negated so that up is positive.
		newVs[0].x = -inWidth / 2f + _fx;
		newVs[0].y = (-inHeight / 2f + _fy) * -1;
		newVs[0].z = 0;
		
		newVs[1].x = inWidth / 2f + _fx;
		newVs[1].y = (-inHeight / 2f + _fy) * -1;
		newVs[1].z = 0;
		
		newVs[2].x = -inWidth / 2f + _fx;
		newVs[2].y = (+inHeight / 2f + _fy) * -1;
		newVs[2].z = 0;
		
		newVs[3].x = inWidth / 2f + _fx;
		newVs[3].y = (+inHeight / 2f + _fy) * -1;
		newVs[3].z = 0;
		

		_vList[inFrameNum - 1] = newVs;
		
	}
	
	public Vector3[] getVertices(int frameNum)
	{
		return _vList [frameNum];
	}
	
	public Vector2[] getUVs(int frameNum)
	{
		return _uvList [frameNum];
	}

}
