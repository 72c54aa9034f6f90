/*
 * Loads bitmap fonts described by XML page, common, char and kerning elements into MGFontSheet
 * objects keyed by the XML path, and keeps each page texture and its material in static
 * dictionaries keyed by image name. loadSheet turns each char into an MGBitmapFontCharacter,
 * builds its quad through the render-data methods inherited from MGSpriteData, and stores it in
 * the sheet by keycode. MGFontSheet also records line height, the spread of glyph y offsets and
 * kerning amounts. The static getters find fonts by the same xmlPath string that was passed to
 * loadSheet.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;

/// <summary>
/// One glyph as a sprite; offsets and advance are pixel values from its char element, and
/// lineHeight is copied from its sheet at load.
/// </summary>
public class MGBitmapFontCharacter : MGSpriteData
{
	public float xOffset;
	public float yOffset;
	public float lineHeight;
	public float xAdvance;

	public int keyCode;

	public MGBitmapFontCharacter() { }

	/// <summary>
	/// Sets only the fields glyphs use; the trim frame fields stay 0, so glyph quads are never
	/// shifted.
	/// </summary>
	public void initCharacterData(string inSpriteName, int inW, int inH, int inOX, int inOY, int inXoffset, int inYoffset, int inXAdvance, int inKeyCode)
	{
		w = inW;
		h = inH;
		ox = inOX;
		oy = inOY;

		xOffset = inXoffset;
		yOffset = inYoffset;
		xAdvance = inXAdvance;
		spriteName = inSpriteName;

		keyCode = inKeyCode;
		totalFrames = 1;
	}
}




public class MGBitmapFontLoader 
{
	/// <summary>
	/// Keyed, like fontMaterials, by the page image name cut at its first dot.
	/// </summary>
	private static Dictionary<string, Texture> fontTextures = new Dictionary<string,Texture>();
	/// <summary>
	/// Keyed by the xmlPath given to loadSheet, which is also the font name the getters take.
	/// </summary>
	private static Dictionary<string, MGFontSheet> characterSprites = new Dictionary<string, MGFontSheet>();
	private static Dictionary<string, Material> fontMaterials = new Dictionary<string,Material>();
	private static string texPath;
	private static Shader unlitShader = null;

	public static bool fontsLoadedInEditor = false;

	/// <summary>
	/// The sheet is registered under xmlPath before anything is read, so a missing XML still leaves
	/// an empty sheet with LineHeight -1. Loading the same path again logs an error, then adds
	/// glyphs and kerning into the existing sheet, overwriting equal ids.
	/// </summary>
	public static void loadSheet(string basePath, string xmlPath)
	{
		MGFontSheet fontSheet = null;

		if (!characterSprites.ContainsKey (xmlPath))
		{
			fontSheet = new MGFontSheet();
			characterSprites.Add(xmlPath, fontSheet);
		}
		else
		{
			Debug.LogError("duplicate font name > already loaded font called: " + xmlPath);
			fontSheet = characterSprites[xmlPath];
		}


		TextAsset binaryAsset = Resources.Load(basePath + xmlPath, typeof(TextAsset)) as TextAsset;

		if (binaryAsset == null)
		{
			Debug.Log("failed to find asset: " + basePath + xmlPath);
			return;
		}

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(binaryAsset.ToString());

		// load xml and find texture name
		texPath = xmlDoc.GetElementsByTagName("page")[0].Attributes.GetNamedItem("file").Value;
		string texName = texPath.Split('.')[0];

		Texture targetAtlasTex = Resources.Load(basePath + texName, typeof(Texture)) as Texture;
		// A missing page is reported below; the glyphs still load.
		if (targetAtlasTex != null)
		{
			targetAtlasTex.filterMode = FilterMode.Bilinear;
		}

		// UV math uses scaleW and scaleH from the common element when present, otherwise the
		// loaded page size.
		int scaleW = targetAtlasTex != null ? targetAtlasTex.width : 0;
		int scaleH = targetAtlasTex != null ? targetAtlasTex.height : 0;

		if (xmlDoc.GetElementsByTagName("common") != null)
		{
			if (xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleW") != null)
			{
				scaleW = int.Parse(xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleW").Value);
			}
			if (xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleH") != null)
			{
				scaleH = int.Parse(xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("scaleH").Value);
			}
			if (xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("lineHeight") != null)
			{
				fontSheet.LineHeight = int.Parse(xmlDoc.GetElementsByTagName("common")[0].Attributes.GetNamedItem("lineHeight").Value);
			}
		}
		if (unlitShader == null)
		{
			unlitShader = Shader.Find("Custom/MGBasic_VColor_TexAlphaMask");

			if (unlitShader == null)
			{
				Debug.LogError("MGBitmapFontLoader > failed to find unlit shader (Custom/MGBasic_VColor_TexAlphaMask)");
			}
		}
		Material mat = new Material(unlitShader);
		mat.name = "atlas_"+xmlPath;
		mat.SetTexture("_MainTex", targetAtlasTex);
		// Queue 4000 is Unity's Overlay queue, drawn after the Geometry and Transparent queues.
		mat.renderQueue = 4000;

		// Keyed by image name, so fonts sharing a page image name share these entries, the later
		// load replacing both.
		fontMaterials[texName] = mat;

		if (targetAtlasTex == null)
		{
			Debug.LogError("MGBitmapFontLoader > failed to load atlas texture (filename:" + texName + ") referenced in atlas XML: " + xmlPath);
		}
		fontTextures[texName] = targetAtlasTex;
		
		XmlNodeList subTextureNodes = xmlDoc.GetElementsByTagName("char");

		List<MGBitmapFontCharacter> newSpriteDataArray = new List<MGBitmapFontCharacter>();

		// Tracks the smallest and largest glyph yoffset; offsets ranging from 2 to 14 give a
		// CharacterHeightDifference of 12.
		float minOffset = float.MaxValue;
		float maxOffset = float.MinValue;

		foreach (XmlNode subTextureNode in subTextureNodes)
		{
			MGBitmapFontCharacter tempSpriteData = new MGBitmapFontCharacter();
			tempSpriteData.isBitmapFontCharacter = true;

			int tempx = int.Parse(subTextureNode.Attributes.GetNamedItem("x").Value);
			int tempy = int.Parse(subTextureNode.Attributes.GetNamedItem("y").Value);
			int tempw = int.Parse(subTextureNode.Attributes.GetNamedItem("width").Value);
			int temph = int.Parse(subTextureNode.Attributes.GetNamedItem("height").Value);

			int xoff = int.Parse(subTextureNode.Attributes.GetNamedItem("xoffset").Value);
			int yoff = int.Parse(subTextureNode.Attributes.GetNamedItem("yoffset").Value);
			int xadv = int.Parse(subTextureNode.Attributes.GetNamedItem("xadvance").Value);
			int keycode = int.Parse(subTextureNode.Attributes.GetNamedItem("id").Value);
			// Names come from the character itself, so id 65 gives "fontChar_A"; ConvertFromUtf32
			// throws for ids that are not valid code points, such as surrogates.
			string spriteName = "fontChar_" + Char.ConvertFromUtf32(keycode);

			tempSpriteData.initCharacterData(spriteName, tempw, temph, tempx, tempy, xoff, yoff, xadv, keycode);
			tempSpriteData.lineHeight = fontSheet.LineHeight;

			if (tempSpriteData.yOffset > maxOffset)
			{
				maxOffset = tempSpriteData.yOffset;
			}
			if (tempSpriteData.yOffset < minOffset)
			{
				minOffset = tempSpriteData.yOffset;
			}
			
			newSpriteDataArray.Add (tempSpriteData);
		}

		fontSheet.CharacterHeightDifference = maxOffset - minOffset;

		foreach (MGBitmapFontCharacter baseSprite in newSpriteDataArray)
		{
			
			int frameMarkerIndex = baseSprite.spriteName.IndexOf("f0001");
			bool hasFrames = frameMarkerIndex > 0? true : false;
			
			
			List<MGBitmapFontCharacter> extraSpriteDataArray = new List<MGBitmapFontCharacter>();
			
			if (hasFrames)
			{
				string[] tempStringArray = baseSprite.spriteName.Split(new string[]{"_f0001"}, StringSplitOptions.None);
				string tempStringName = tempStringArray[0];
				
				baseSprite.spriteName = tempStringName;
				
				extraSpriteDataArray = getSpriteDataArrayFromExistingArrayWithNamesMatching (tempStringName, newSpriteDataArray, baseSprite);
				baseSprite.prepArraysWithNumFrames(extraSpriteDataArray.Count + 1);
			}
			else 
			{
				baseSprite.prepArraysWithNumFrames(1);
			}
			
			baseSprite.createBaseRenderDataFromSourceSize(scaleW, scaleH);
			
			
			if (extraSpriteDataArray.Count > 0)
			{
				int i = 2;
				foreach (MGBitmapFontCharacter tempSD_extra in extraSpriteDataArray)
				{
					if (baseSprite == tempSD_extra)
							continue;
					
					baseSprite.addRenderDataFromSourceWidth(targetAtlasTex.width, targetAtlasTex.height, i++, tempSD_extra.w, tempSD_extra.h, tempSD_extra.ox, tempSD_extra.oy, 0,0,0,0);
				}
				
				baseSprite.totalFrames = extraSpriteDataArray.Count + 1;
			}
			else 
			{
				baseSprite.totalFrames = 1;
			}
			
			baseSprite.texID = 0;
			
			baseSprite.atlasTexName = texName;
			// Keyed by char id, so a repeated id keeps the last glyph.
			fontSheet[baseSprite.keyCode] = baseSprite;

			
		}



		// float.Parse reads the amount using the current culture's number format.
		XmlNodeList kerningNodes = xmlDoc.GetElementsByTagName("kerning");

		foreach (XmlNode kernNode  in kerningNodes)
		{
			fontSheet.AddKerningPair(int.Parse(kernNode.Attributes.GetNamedItem("first").Value),int.Parse(kernNode.Attributes.GetNamedItem("second").Value),
			                         float.Parse(kernNode.Attributes.GetNamedItem("amount").Value));
		}
	}

	/// <summary>
	/// Unlike the atlas loader's version, this compares the text before the first underscore with
	/// inStringMatch; for "fontChar_A" that text is "fontChar".
	/// </summary>
	public static List<MGBitmapFontCharacter> getSpriteDataArrayFromExistingArrayWithNamesMatching(string inStringMatch, List<MGBitmapFontCharacter> inArray, MGBitmapFontCharacter inBaseExclude)
	{
		List<MGBitmapFontCharacter> returnArray = new List<MGBitmapFontCharacter>();
		
		foreach (MGBitmapFontCharacter tempSD_a in inArray)
		{
			if (tempSD_a == inBaseExclude)
				continue;
			
			string str = tempSD_a.spriteName;
			string[] spriteStringArray = str.Split("_"[0]);
			
			if (spriteStringArray.Length > 1)
			{
				string targetStr = spriteStringArray[0];
				
				if (targetStr.Length == inStringMatch.Length)
				{
					if (targetStr.IndexOf(inStringMatch) >= 0)
					{
						returnArray.Add(tempSD_a);
					}
				}
			}
		}
		
		
		return returnArray;
	}

	/// <summary>
	/// Keyed by page image name, not by the font's xmlPath.
	/// </summary>
	public static Material getAtlasMaterialNamed(string inName)
	{
		if (fontMaterials.ContainsKey(inName))
		{
			return fontMaterials[inName];
		}
		
		Debug.Log("MGBitmapFontLoader > no material exists named: " + inName);
		return null;
	}

	/// <summary>
	/// ignoreWarning only silences the log; an unknown name gives null either way.
	/// </summary>
	public static Texture getAtlasTextureNamed(string inName, bool ignoreWarning = false)
	{
		if (fontTextures.ContainsKey(inName))
		{
			return fontTextures[inName];
		}
		
		if (!ignoreWarning)
		{
			Debug.Log("MGBitmapFontLoader > no texture exists named: " + inName);
		}

		return null;
	}

	/// <summary>
	/// inFont is the xmlPath given to loadSheet; logs and returns null when the font or the glyph
	/// is missing.
	/// </summary>
	public static MGBitmapFontCharacter getSpriteForKeycode(int inKeycode, string inFont)
	{
		if (!characterSprites.ContainsKey (inFont))
		{
			Debug.Log("MGBitmapFontLoader > no font exists named: " + inFont);
			return null;
		}

		// if the font exists, we know the sheet exists for this file
		if (!characterSprites[inFont].ContainsKey(inKeycode))
		{
			Debug.Log("MGBitmapFontLoader > no sprite exists for keycode: " + (char)inKeycode);
			return null;
		}
		return characterSprites[inFont][inKeycode];
	}

	/// <summary>
	/// An unknown font gives -1; a known font with no entry for the pair gives 0.
	/// </summary>
	public static float GetKerning(string inFont, int kc1, int kc2)
	{
		if (!characterSprites.ContainsKey(inFont))
		{
			Debug.Log("MGBitmapFontLoader > no font sheet exists for keycode: " + inFont);
			return -1.0f;
		}

		return characterSprites[inFont].GetKerning(kc1, kc2);
	}

	/// <summary>
	/// Gives -1 for an unknown font, and also for a loaded font whose XML had no lineHeight, since
	/// MGFontSheet starts at -1.
	/// </summary>
	public static float GetLineHeight(string inFont)
	{
		if (!characterSprites.ContainsKey(inFont))
		{
			Debug.Log("MGBitmapFontLoader > no font sheet exists for keycode: " + inFont);
			return -1.0f;
		}
		return characterSprites[inFont].LineHeight;
	}

	public static float GetCharacterOffsetDifference(string inFont)
	{
		if (!characterSprites.ContainsKey(inFont))
		{
			Debug.Log("MGBitmapFontLoader > no font sheet exists for keycode: " + inFont);
			return -1.0f;
		}
		return characterSprites[inFont].CharacterHeightDifference;
	}
}

/// <summary>
/// Glyphs of one font by char id, plus line metrics and kerning. The indexer getter throws
/// KeyNotFoundException for a missing id, so callers check ContainsKey first, as
/// getSpriteForKeycode does.
/// </summary>
public class MGFontSheet
{
	public float LineHeight { get; set; }
	public float CharacterHeightDifference { get; set; }
	public Dictionary<int, MGBitmapFontCharacter> FontDictionary { get; set; }
	private Dictionary<long, float> KerningPairs;

	public MGFontSheet()
	{
		FontDictionary = new Dictionary<int, MGBitmapFontCharacter>();
		KerningPairs = new Dictionary<long, float>();
		LineHeight = -1.0f;
		CharacterHeightDifference = 0;
	}

	/// <summary>
	/// Keeps a reference to inDictionary itself, so changes made through either side are shared.
	/// </summary>
	public MGFontSheet(Dictionary<int, MGBitmapFontCharacter> inDictionary, float inHeight, float inHeightDifference)
	{
		FontDictionary = inDictionary;
		LineHeight = inHeight;
		CharacterHeightDifference = inHeightDifference;
	}

	public MGBitmapFontCharacter this[int i]
	{
		get {
			return FontDictionary[i];
		}
		set {
			FontDictionary[i] = value;
		}
	}

	public bool ContainsKey(int key)
	{
		return FontDictionary.ContainsKey(key);
	}

	// Key is kc1 in the high 32 bits and kc2 in the low 32 bits, so every pair of codes has its own key.
	public void AddKerningPair(int kc1, int kc2, float val)
	{
		// Ids 65 and 86 give 65 × 2^32 + 86 = 279172874326.
		KerningPairs[((long)kc1 << 32) | (uint)kc2] = val;
	}

	/// <summary>
	/// Pairs never added give 0, meaning no adjustment.
	/// </summary>
	public float GetKerning(int kc1, int kc2)
	{
		if (KerningPairs.ContainsKey(((long)kc1 << 32) | (uint)kc2))
		{
			return KerningPairs[((long)kc1 << 32) | (uint)kc2];
		}
		return 0.0f;
	}
}
