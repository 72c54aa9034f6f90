// One text in every language; a language with no text gives the English text.
public class DTranslation
{
	public enum eLanguage { en, es, zh_CN, ja, ko, it, fr, de, ru, pt_PT, zh_TW, ar, car }

	public static eLanguage language { get; set; }

	readonly string[] _texts;

	public DTranslation(params string[] texts)
	{
		_texts = texts;
	}

	public string GetCopy(eLanguage lang)
	{
		int i = (int)lang;
		return i < _texts.Length && !string.IsNullOrEmpty(_texts[i]) ? _texts[i] : _texts[0];
	}

	public override string ToString() { return GetCopy(language); }

	public static implicit operator string(DTranslation t) { return t == null ? null : t.GetCopy(language); }
}
