/*
 * Holds one row of Data.quote: a single read-only line of text.
 */
namespace DataTypes
{
	public class Quote
	{
		public readonly string text;

		public Quote(string text)
		{
			this.text = text;
		}
	}
}
