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
		string dir = Path.Combine(Path.GetTempPath(), "atlas_" + Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(dir, "sheets"));
		File.WriteAllText(Path.Combine(dir, "sheets", "sheet_test.png"), "");
		File.WriteAllText(Path.Combine(dir, "sheets", "sheet_test.xml"),
			"<TextureAtlas imagePath=\"sheet_test.png\">" +
			"<SubTexture name=\"ui/gTestBtn\" x=\"0\" y=\"0\" width=\"120\" height=\"80\"/>" +
			"<SubTexture name=\"gTestAnim_f0001\" x=\"120\" y=\"0\" width=\"64\" height=\"64\"/>" +
			"<SubTexture name=\"gTestAnim_f0002\" x=\"184\" y=\"0\" width=\"64\" height=\"64\" frameX=\"-2\" frameY=\"-2\" frameWidth=\"68\" frameHeight=\"68\"/>" +
			"</TextureAtlas>");
		string old = EngineHost.resourcesPath;
		try
		{
			EngineHost.resourcesPath = dir;
			MGAtlasLoader.loadSheet("sheets/", "sheet_test");
			MGSpriteData btn = MGAtlasLoader.getSpriteNamed("gTestBtn");
			Assert.Equal(120, btn.w);
			Assert.Equal(80, btn.h);
			Assert.Equal(1, btn.totalFrames);
			Assert.Equal(2, MGAtlasLoader.getSpriteNamed("gTestAnim").totalFrames);
			Assert.False(MGAtlasLoader.checkSpriteExists("gMissing"));
			Assert.Null(MGAtlasLoader.getSpriteNamed("gMissing"));
		}
		finally
		{
			EngineHost.resourcesPath = old;
		}
	}
}
