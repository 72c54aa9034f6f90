/*
 * Loads texture atlases described by XML from Unity resources, and keeps their materials, textures
 * and sprites in static dictionaries shared by every call. loadSheet reads the TextureAtlas
 * imagePath and each SubTexture rectangle into MGSpriteData, builds quad data against the atlas
 * size, and registers each sprite by name. A sprite named with "_f0001" is renamed to its base and
 * gets the matching "_f<number>" sprites as extra frames, while those sprites also stay registered
 * under their own names. unloadSheet removes one atlas and its sprites, and the getters read the
 * dictionaries. An atlas whose image name is already registered is skipped until it is unloaded.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using System;
using System.Collections.Generic;

public class MGAtlasLoader 
{
	/// <summary>
	/// Keyed, like atlasMaterials, by the atlas image name cut at its first dot.
	/// </summary>
	private static Dictionary<string, Texture> atlasTextures = new Dictionary<string,Texture>();
	/// <summary>
	/// Keyed by sprite name across all atlases; a later sprite with the same name replaces the
	/// earlier one.
	/// </summary>
	private static Dictionary<string, MGSpriteData> templateSprites = new Dictionary<string, MGSpriteData>();
	private static Dictionary<string, Material> atlasMaterials = new Dictionary<string,Material>();
	private static string texPath;
	/// <summary>
	/// Found once by name and reused for every atlas loaded without a custom shader.
	/// </summary>
	private static Shader unlitShader = null;

	public static bool spritesLoadedInEditor = false;

	/// <summary>
	/// Keeps atlasTextures, so a later loadSheet of an atlas cleared here builds a new material and
	/// overwrites its texture entry.
	/// </summary>
	public static void clearExistingData()
	{
		templateSprites.Clear();
		atlasMaterials.Clear();
	}

	/// <summary>
	/// basePath prefixes both the XML path and the image name, so the image is loaded from the same
	/// folder. A nonzero manualTexWidth or manualTexHeight replaces the texture size in the UV
	/// math, which also lets UVs be computed when the texture failed to load. Returns only the
	/// sprites registered by this call; the list is empty when the XML is missing or the atlas was
	/// loaded before.
	/// </summary>
	public static List<MGSpriteData> loadSheet(string basePath, string xmlPath, Shader inCustomShader = null, int manualTexWidth = 0, int manualTexHeight = 0)
	{
		List<MGSpriteData> returnSpriteDataList = new List<MGSpriteData>();

		TextAsset binaryAsset = Resources.Load(basePath + xmlPath, typeof(TextAsset)) as TextAsset;

		if (binaryAsset == null)
		{
			Debug.LogError("failed to find asset: " + xmlPath);
			return returnSpriteDataList;
		}

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(binaryAsset.ToString());
		
		// load xml and find texture name
		texPath = xmlDoc.GetElementsByTagName("TextureAtlas")[0].Attributes.GetNamedItem("imagePath").Value;
		// Cut at the first dot, so "ui.sheet.png" gives "ui".
		string texName = texPath.Split('.')[0];

		if (atlasMaterials == null)
		{
			atlasMaterials = new Dictionary<string, Material> ();
		}

		if (atlasTextures == null)
		{
			atlasTextures = new Dictionary<string, Texture> ();
		}

		if (unlitShader == null)
		{
			unlitShader = Shader.Find("Custom/MGBasic_VColor_TexAlphaMask");
		}

		if (atlasMaterials.ContainsKey(texName))
		{
			return returnSpriteDataList;
		}

		Texture targetAtlasTex = Resources.Load(basePath + texName, typeof(Texture)) as Texture;
		// A missing texture is reported below; the sprites still load.
		if (targetAtlasTex != null)
		{
			targetAtlasTex.filterMode = FilterMode.Bilinear;
		}

		Shader shader = unlitShader;

		if (inCustomShader != null)
		{
			shader = inCustomShader;
		}

		
		Material mat = new Material(shader);
		mat.name = "atlas_" + targetAtlasTex;
		
		mat.SetTexture("_MainTex", targetAtlasTex);
		
		
		
		// Registered before any sprite is parsed, so an exception while parsing still leaves the
		// atlas marked as loaded, and later calls skip it.
		atlasMaterials[texName] = mat;
		
		if (targetAtlasTex == null)
		{
			Debug.LogError("MGAtlasLoader > failed to load atlas texture (filename:" + texName + ") referenced in atlas XML: " + xmlPath);
		}
		atlasTextures[texName] = targetAtlasTex;
		
		XmlNodeList subTextureNodes = xmlDoc.GetElementsByTagName("SubTexture");
		
		List<MGSpriteData> spriteDataArray = new List<MGSpriteData>();
		
		foreach (XmlNode subTextureNode in subTextureNodes)
		{
			MGSpriteData tempSD = new MGSpriteData();
			
			string tempName = subTextureNode.Attributes.GetNamedItem("name").Value;
			// Folder prefixes are dropped: "menu/icons/star" becomes "star".
			if (tempName.Contains ("/"))
			{
				string[] tmpStr = tempName.Split ('/');
				tempName = tmpStr[tmpStr.Length - 1];
			}
			
			int tempx = int.Parse(subTextureNode.Attributes.GetNamedItem("x").Value);
			int tempy = int.Parse(subTextureNode.Attributes.GetNamedItem("y").Value);
			int tempw = int.Parse(subTextureNode.Attributes.GetNamedItem("width").Value);
			int temph = int.Parse(subTextureNode.Attributes.GetNamedItem("height").Value);

			// Trim values default to 0, which addRenderDataFromSourceWidth treats as an untrimmed
			// sprite.
			int tempfx = 0;
			int tempfy = 0;
			int tempfw = 0;
			int tempfh = 0;

			if (subTextureNode.Attributes.GetNamedItem("frameX") != null)
			{
				tempfx = int.Parse(subTextureNode.Attributes.GetNamedItem("frameX").Value);
			}
			
			if (subTextureNode.Attributes.GetNamedItem("frameY") != null)
			{
				tempfy = int.Parse(subTextureNode.Attributes.GetNamedItem("frameY").Value);
			}
			if (subTextureNode.Attributes.GetNamedItem("frameWidth") != null)
			{
				tempfw = int.Parse(subTextureNode.Attributes.GetNamedItem("frameWidth").Value);
			}
			
			if (subTextureNode.Attributes.GetNamedItem("frameHeight") != null)
			{
				tempfh = int.Parse(subTextureNode.Attributes.GetNamedItem("frameHeight").Value);
			}
			
			tempSD.initData(tempName, tempw, temph, tempx, tempy, tempfw, tempfh, tempfx, tempfy);
			
			spriteDataArray.Add (tempSD);
			
			
		}
		
		
		
		foreach (MGSpriteData baseSprite in spriteDataArray)
		{
			// Only a match after index 0 counts, so the base part is never empty; "smoke_f0001"
			// becomes "smoke" and gathers every other "smoke_f<number>" sprite.
			int frameMarkerIndex =baseSprite.spriteName.IndexOf("f0001");
			bool hasFrames = frameMarkerIndex > 0? true : false;
			
			
			List<MGSpriteData> extraSpriteDataArray = new List<MGSpriteData>();
			
			if (hasFrames)
			{
				string[] tempStringArray = baseSprite.spriteName.Split(new string[]{"_f0001"}, StringSplitOptions.None);
					string tempStringName = tempStringArray[0];
				
				baseSprite.spriteName = tempStringName;
				
				extraSpriteDataArray = getSpriteDataArrayFromExistingArrayWithNamesMatching (tempStringName, spriteDataArray, baseSprite);
				baseSprite.prepArraysWithNumFrames(extraSpriteDataArray.Count + 1);
			}
			else 
			{
				baseSprite.prepArraysWithNumFrames(1);
			}

			int texWidth = targetAtlasTex != null ? (int)(targetAtlasTex.width / 1.0f) : 0;

			if (manualTexWidth != 0)
				texWidth = manualTexWidth;

			int texHeight = targetAtlasTex != null ? (int)(targetAtlasTex.height / 1.0f) : 0;
			
			if (manualTexHeight != 0)
				texHeight = manualTexHeight;

			baseSprite.createBaseRenderDataFromSourceSize(texWidth, texHeight);
			
			
			if (extraSpriteDataArray.Count > 0)
			{
				// Frame 1 is the base sprite itself, so extra frames are numbered from 2 in the
				// order their SubTexture nodes appear in the XML, not by their suffix numbers.
				int i = 2;
				foreach (MGSpriteData tempSD_extra in extraSpriteDataArray)
				{
					
					if (baseSprite == tempSD_extra)
						continue;
					
					baseSprite.addRenderDataFromSourceWidth(texWidth, texHeight, i++, tempSD_extra.w, tempSD_extra.h, tempSD_extra.ox, tempSD_extra.oy, tempSD_extra.fw, tempSD_extra.fh, tempSD_extra.fx, tempSD_extra.fy);
				}
				
				baseSprite.totalFrames = extraSpriteDataArray.Count + 1;
			}
			else 
			{
				baseSprite.totalFrames = 1;
			}
			
			baseSprite.texID = 0;
			
			baseSprite.atlasTexName = texName;
			// Duplicates only warn; the sprite from the newer atlas replaces the entry, and
			// unloading the older atlas then leaves it in place because its atlasTexName differs.
			if (templateSprites.ContainsKey(baseSprite.spriteName))
			{
				Debug.LogWarning("more than one sprite was loaded with the name: " + baseSprite.spriteName + " newAtlas: " + texPath + " oldAtlas: " + templateSprites[baseSprite.spriteName].atlasTexName);
			}
			templateSprites[baseSprite.spriteName] = baseSprite;

			returnSpriteDataList.Add (baseSprite);
			
		}

		return returnSpriteDataList;
	}

	/// <summary>
	/// Reads the atlas XML again only to find the image name; logs and returns when the XML is
	/// missing or that atlas is not loaded.
	/// </summary>
	public static void unloadSheet(string basePath, string xmlPath)
	{
		TextAsset binaryAsset = Resources.Load(basePath + xmlPath, typeof(TextAsset)) as TextAsset;
		
		if (binaryAsset == null)
		{
			Debug.Log("failed to find asset: " + xmlPath);
			return;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(binaryAsset.ToString());
		
		// load xml and find texture name
		texPath = xmlDoc.GetElementsByTagName("TextureAtlas")[0].Attributes.GetNamedItem("imagePath").Value;
		string texName = texPath.Split('.')[0];


		if (!atlasMaterials.ContainsKey(texName))
		{
			Debug.LogError("atlasMaterials does not contain key: " + texName);
			return;
		}

		Resources.UnloadAsset(atlasTextures[texName]);

		atlasMaterials[texName] = null;
		atlasTextures[texName] = null;

		atlasMaterials.Remove(texName);
		atlasTextures.Remove(texName);


		// Keys are gathered first because removing from a Dictionary while enumerating it throws
		// InvalidOperationException.
		List<string> keysToRemove = new List<string> ();
		foreach (KeyValuePair<string, MGSpriteData> entry in templateSprites)
		{
			if (entry.Value.atlasTexName == texName)
			{
				keysToRemove.Add(entry.Value.spriteName);
			}
		}

		for (int i = 0; i < keysToRemove.Count; ++i)
		{
			templateSprites[keysToRemove[i]] = null;
			templateSprites.Remove(keysToRemove[i]);
		}
	}

	public static List<MGSpriteData> getSpriteDataArrayFromExistingArrayWithNamesMatching(string inStringMatch, List<MGSpriteData> inArray, MGSpriteData inBaseExclude)
	{
		List<MGSpriteData> returnArray = new List<MGSpriteData>();
		
		foreach (MGSpriteData tempSD_a in inArray)
		{
			if (tempSD_a == inBaseExclude)
				continue;
			
			// A frame is the base name with a frame suffix "_f" and its number, so "gTire_smoke_f0002"
			// is a frame of "gTire_smoke" and "gTire_shadow" is no frame of "gTire".
			string str = tempSD_a.spriteName;
			int suffixIndex = str.LastIndexOf("_f");
			int frameNum;
			
			// suffixIndex > 0 keeps the base non-empty, and TryParse rejects names such as
			// "smoke_fire" whose text after "_f" is not a number.
			if (suffixIndex > 0 && int.TryParse(str.Substring(suffixIndex + 2), out frameNum))
			{
				string targetStr = str.Substring(0, suffixIndex);
				
				// Equal length plus containment means targetStr equals inStringMatch exactly.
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
	/// inName must already be a key: the dictionary indexer throws KeyNotFoundException for an
	/// unknown name, and the null check only catches an entry stored as null.
	/// </summary>
	public static Material getAtlasMaterialNamed(string inName)
	{
		if (atlasMaterials[inName] == null)
		{
			Debug.LogWarning("MGAtlasLoader > no material exists named: " + inName);
			return null;
		}
		
		return atlasMaterials[inName];
	}
	
	/// <summary>
	/// Same rule for unknown names as getAtlasMaterialNamed.
	/// </summary>
	public static Texture getAtlasTextureNamed(string inName)
	{
		if (atlasTextures[inName] == null)
		{
			Debug.LogWarning("MGAtlasLoader > no texture exists named: " + inName);
			return null;
		}
		
		return atlasTextures[inName];
	}

	public static bool checkSpriteExists(string inName)
	{
		return templateSprites.ContainsKey (inName);
	}

	/// <summary>
	/// Returns the stored instance, so changes made through it show in every later lookup of that
	/// name.
	/// </summary>
	public static MGSpriteData getSpriteNamed(string inName)
	{
		if (!templateSprites.ContainsKey (inName))
		{
			Debug.LogWarning("MGAtlasLoader > no sprite exists named: " + inName);
			return null;
		}

		return templateSprites[inName];
	}
	
	
}
