/*
 * Draws text either through a uGUI Text component or as glyph sprites from a bitmap font, chosen
 * by tfType. setString and setColor branch on that type; setBitmapString switches the field to
 * bitmap mode and stores font, colour and alignment so later setString calls rebuild with the same
 * settings. Both paths set _w and _h to the size of the drawn text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MGTextField : MGBaseObject
{
	public enum hAlign
	{
		left,
		center,
		right
	}

	public enum vAlign
	{
		top,
		center,
		bottom
	}

	public static Font defaultFont;
	public static int defaultFontSize = 48;
	public static Color defaultColor = Color.white;
	public static string defaultBitmapFont = string.Empty;

	/// <summary>
	/// Once setBitmapString sets bitmap, nothing in this class sets it back.
	/// </summary>
	public TFType tfType = TFType.uguitext;
	public Text uText;
	public Vector2 hPivot = Vector2.zero;
	public Vector2 vPivot = Vector2.zero;
	public hAlign alignment = hAlign.center;
	public vAlign vertAlignment = vAlign.center;
	/// <summary>
	/// 0 or less means no wrapping; in bitmap mode a positive value starts a new line before a
	/// glyph that would pass it.
	/// </summary>
	public float fieldWidthLimit = 0;

	private string _bitmapFont = string.Empty;
	/// <summary>
	/// Null leaves the glyphs in their own colour.
	/// </summary>
	private Color? _bitmapColor;
	/// <summary>
	/// Glyph sprites of the current bitmap text in string order, without characters the font lacks;
	/// destructed and rebuilt on every setBitmapString.
	/// </summary>
	private List<MGFontCharacterSprite> _chars = new List<MGFontCharacterSprite>();

	public Material uMaterial
	{
		set
		{
			if (uText != null)
			{
				uText.material = value;
			}
		}
	}

	// Replaces the text and takes the new size from the text's preferred size.
	public void setString(string inString)
	{
		if (tfType == TFType.bitmap)
		{
			setBitmapString(inString, alignment, vertAlignment, _bitmapFont, _bitmapColor);
			return;
		}
		if (uText == null)
		{
			return;
		}
		uText.text = inString;
		_w = uText.preferredWidth;
		_h = uText.preferredHeight;
		RectTransform rect = uText.GetComponent<RectTransform>();
		if (rect != null)
		{
			// A field that wraps or was fitted into a box keeps its width.
			float rectW = uText.horizontalOverflow == HorizontalWrapMode.Overflow ? _w : rect.sizeDelta.x;
			float rectH = uText.verticalOverflow == VerticalWrapMode.Overflow ? _h : rect.sizeDelta.y;
			rect.sizeDelta = new Vector2(rectW, rectH);
		}
	}

	public void setColor(Color inColor)
	{
		if (tfType == TFType.bitmap)
		{
			// Stored so the next rebuild keeps the colour.
			_bitmapColor = inColor;
			foreach (MGFontCharacterSprite c in _chars)
			{
				if (c != null)
				{
					MGMeshUtil.setMeshColor(c, inColor, false, false);
				}
			}
			return;
		}
		if (uText != null)
		{
			uText.color = inColor;
		}
	}

	// Builds the text from glyph sprites of a bitmap font, laid out from the font's advances and
	// kerning, and aligns the block around this object's origin.
	public void setBitmapString(string inString, hAlign inHAlign, vAlign inVAlign, string inFont, Color? inColor)
	{
		tfType = TFType.bitmap;
		alignment = inHAlign;
		vertAlignment = inVAlign;
		_bitmapFont = inFont;
		_bitmapColor = inColor;

		foreach (MGFontCharacterSprite c in _chars)
		{
			if (c != null)
			{
				c.destruct();
			}
		}
		_chars.Clear();

		float lineHeight = MGBitmapFontLoader.GetLineHeight(inFont);
		if (lineHeight <= 0)
		{
			// A negative line height counts as 0, which stacks every line at the top.
			lineHeight = 0;
		}
		List<float> lineWidths = new List<float>();
		List<int> charLines = new List<int>();
		float penX = 0;
		int line = 0;
		int prevCode = -1;
		foreach (char ch in inString)
		{
			if (ch == '\n')
			{
				lineWidths.Add(penX);
				penX = 0;
				line++;
				// Resetting prevCode keeps kerning from pairing glyphs across a line break.
				prevCode = -1;
				continue;
			}
			MGBitmapFontCharacter data = MGBitmapFontLoader.getSpriteForKeycode(ch, inFont);
			if (data == null)
			{
				// An unknown character adds no width and keeps prevCode, so the next glyph is
				// kerned against the one before it.
				continue;
			}
			if (prevCode >= 0)
			{
				penX += MGBitmapFontLoader.GetKerning(inFont, prevCode, ch);
			}
			// The penX > 0 test lets a glyph wider than the limit sit alone on a line instead of
			// wrapping forever; lines can break inside words.
			if (fieldWidthLimit > 0 && penX + data.xAdvance > fieldWidthLimit && penX > 0)
			{
				lineWidths.Add(penX);
				penX = 0;
				line++;
			}
			MGFontCharacterSprite sprite = createFontCharacterFromKeycode(ch, inFont);
			sprite.LPZ();
			// Sprites are centred, so x is pen plus offset plus half the width, and y runs
			// downward one lineHeight per line.
			sprite.lx = penX + data.xOffset + data.w * 0.5f;
			sprite.ly = -(line * lineHeight + data.yOffset + data.h * 0.5f);
			if (inColor.HasValue)
			{
				MGMeshUtil.setMeshColor(sprite, inColor.Value, false, false);
			}
			_chars.Add(sprite);
			charLines.Add(line);
			penX += data.xAdvance;
			prevCode = ch;
		}
		// Adds the last line, so there is one width per line; an empty string gives one line of
		// width 0.
		lineWidths.Add(penX);

		float maxW = 0;
		foreach (float lw in lineWidths)
		{
			maxW = Mathf.Max(maxW, lw);
		}
		float totalH = lineWidths.Count * lineHeight;
		// Two lines of height 40 centred give totalH 80, moving every glyph up 40 so the block
		// spans +40 to -40.
		float offsetY = inVAlign == vAlign.top ? 0 : (inVAlign == vAlign.center ? totalH * 0.5f : totalH);
		for (int i = 0; i < _chars.Count; i++)
		{
			float lw = lineWidths[charLines[i]];
			// Each line uses its own width: a centred line of width 100 moves left by 50.
			float offsetX = inHAlign == hAlign.left ? 0 : (inHAlign == hAlign.center ? -lw * 0.5f : -lw);
			_chars[i].lx += offsetX;
			_chars[i].ly += offsetY;
		}
		_w = maxW;
		_h = totalH;
	}
}
