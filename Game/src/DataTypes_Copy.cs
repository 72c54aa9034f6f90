namespace DataTypes
{
	// A text row: texts in DTranslation.eLanguage order (en first); copy is the text in the current language.
	public class Copy : DTranslation
	{
		public readonly string id;

		public Copy(string id, params string[] texts) : base(texts)
		{
			this.id = id;
		}

		public string copy { get { return GetCopy(language); } }
	}
}
