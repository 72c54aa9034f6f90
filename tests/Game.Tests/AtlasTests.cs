/*
 * Checks that an XML texture-atlas sheet and an XML bitmap-font sheet, written to a temporary
 * folder set as EngineHost.resourcesPath, load through MGAtlasLoader and MGBitmapFontLoader. It
 * asserts sprite sizes, frame counts and missing names, then a font's line height and glyph
 * advance. The resources path is restored afterwards. The engine collection keeps this test from
 * running alongside other tests that share that static state.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class AtlasTests
{
	[Fact]
	public void loadSheetReadsSpritesSizesAndAnimationFrames()
	{
		EngineHost.Reset();
		// A random folder name for each run keeps files from an earlier run out of the sheets
		// folder.
		string dir = Path.Combine(Path.GetTempPath(), "atlas_" + Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(dir, "sheets"));
		// The sheet image is an empty file. If it is loaded as a texture, the Resources class
		// finds no PNG header in it and gives a blank 256 by 256 texture.
		File.WriteAllText(Path.Combine(dir, "sheets", "sheet_test.png"), "");
		File.WriteAllText(Path.Combine(dir, "sheets", "sheet_test.xml"),
			"<TextureAtlas imagePath=\"sheet_test.png\">" +
			"<SubTexture name=\"ui/gTestBtn\" x=\"0\" y=\"0\" width=\"120\" height=\"80\"/>" +
			"<SubTexture name=\"gTestAnim_f0001\" x=\"120\" y=\"0\" width=\"64\" height=\"64\"/>" +
			"<SubTexture name=\"gTestAnim_f0002\" x=\"184\" y=\"0\" width=\"64\" height=\"64\" frameX=\"-2\" frameY=\"-2\" frameWidth=\"68\" frameHeight=\"68\"/>" +
			"<SubTexture name=\"gTestAnim_shadow\" x=\"248\" y=\"0\" width=\"64\" height=\"64\"/>" +
			"<SubTexture name=\"gTest_smoke_f0001\" x=\"0\" y=\"80\" width=\"32\" height=\"32\"/>" +
			"<SubTexture name=\"gTest_smoke_f0002\" x=\"32\" y=\"80\" width=\"32\" height=\"32\"/>" +
			"</TextureAtlas>");
		File.WriteAllText(Path.Combine(dir, "sheets", "font_test.xml"),
			"<font><common lineHeight=\"32\" scaleW=\"256\" scaleH=\"256\"/><pages><page id=\"0\" file=\"font_test_0.png\"/></pages>" +
			"<chars><char id=\"65\" x=\"0\" y=\"0\" width=\"10\" height=\"20\" xoffset=\"1\" yoffset=\"2\" xadvance=\"11\"/></chars></font>");
		// The old path is put back in finally, so a failed assertion does not leave later tests
		// reading from the temporary folder.
		string old = EngineHost.resourcesPath;
		try
		{
			EngineHost.resourcesPath = dir;
			MGAtlasLoader.loadSheet("sheets/", "sheet_test");
			// The sprite is found without the ui/ prefix of its SubTexture name, and its size is
			// that entry's width of 120 and height of 80.
			MGSpriteData btn = MGAtlasLoader.getSpriteNamed("gTestBtn");
			Assert.Equal(120, btn.w);
			Assert.Equal(80, btn.h);
			Assert.Equal(1, btn.totalFrames);
			// Only gTestAnim_f0001 and gTestAnim_f0002 are counted, giving 2, even though
			// gTestAnim_shadow shares the prefix.
			Assert.Equal(2, MGAtlasLoader.getSpriteNamed("gTestAnim").totalFrames);
			// Counting frames still works when the base name itself holds an underscore.
			Assert.Equal(2, MGAtlasLoader.getSpriteNamed("gTest_smoke").totalFrames);
			Assert.False(MGAtlasLoader.checkSpriteExists("gMissing"));
			Assert.Null(MGAtlasLoader.getSpriteNamed("gMissing"));

			// A font whose page image is missing still loads its line height and glyphs.
			MGBitmapFontLoader.loadSheet("sheets/", "font_test");
			Assert.Equal(32, MGBitmapFontLoader.GetLineHeight("font_test"));
			// 65 is the char entry's id, and its xadvance of 11 is what comes back.
			Assert.Equal(11, MGBitmapFontLoader.getSpriteForKeycode(65, "font_test").xAdvance);
		}
		finally
		{
			EngineHost.resourcesPath = old;
		}
	}
}
