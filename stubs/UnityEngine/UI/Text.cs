// Stand-in for the Unity engine: UnityEngine.UI.Text (holds its settings; preferred size estimated from the text).
using System;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		const float charWidth = 0.55f;
		const float lineHeight = 1.15f;
		string _text = "";

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
		public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;
		public float lineSpacing { get; set; } = 1f;
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;

		public float flexibleHeight { get { return -1f; } }

		/// <summary>
		/// The width is estimated as the longest line's character count times 0.55 of the font
		/// size, so 10 characters at size 20 give 110. Unity measures the font's glyphs instead.
		/// </summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in _text.Split('\n')) longest = Math.Max(longest, line.Length);
				return longest * fontSize * charWidth;
			}
		}

		public float preferredHeight
		{
			get
			{
				if (_text.Length == 0) return 0f;
				RectTransform rt = horizontalOverflow == HorizontalWrapMode.Wrap ? rectTransform : null;
				float width = rt != null ? rt.sizeDelta.x : 0f;
				int maxChars = width > 0f && fontSize > 0 ? Math.Max(1, (int)(width / (fontSize * charWidth))) : int.MaxValue;
				int lines = 0;
				foreach (string line in _text.Split('\n')) lines += WrappedLines(line, maxChars);
				return lines * fontSize * lineSpacing * lineHeight;
			}
		}

		static int WrappedLines(string line, int maxChars)
		{
			if (line.Length <= maxChars) return 1;
			int lines = 1, used = 0;
			foreach (string word in line.Split(' '))
			{
				int len = word.Length;
				int need = used == 0 ? len : used + 1 + len;
				if (need <= maxChars)
				{
					used = need;
					continue;
				}
				if (used > 0)
				{
					lines++;
					used = 0;
				}
				while (len > maxChars)
				{
					len -= maxChars;
					lines++;
				}
				used = len;
			}
			return lines;
		}
	}
}
