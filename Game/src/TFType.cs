/// <summary>
/// Chooses how MGTextField draws: uGUI Text or bitmap glyph sprites.
/// </summary>
public enum TFType
{
	uguitext,
	bitmap
}
