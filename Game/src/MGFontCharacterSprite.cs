/*
 * Font glyph sprite that builds its quad with the public spriteIndices and the bitmap-font atlas
 * material. It also keeps the glyph data as charData when the given sprite data is a font
 * character.
 */
using UnityEngine;

public class MGFontCharacterSprite : MGBaseObject
{
    public MGBitmapFontCharacter charData;

	public override void createSpriteData(MGSpriteData inSprite) {
        if(inSprite == null) {
            return;
        }
        
        clearMeshOnDestruct = true;

		// needs mesh filter
		_spriteMeshFilter = gameObject.AddComponent<MeshFilter>();
		Mesh mesh = _spriteMeshFilter.mesh;
		
		// apply sprite data to mesh
		mesh.vertices = inSprite.getVertices(0);
		mesh.triangles = spriteIndices;
		mesh.uv = inSprite.getUVs(0);
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
	
		// .. create a meshrenderer 
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
		
		// with a material
		meshRenderer.sharedMaterial = MGBitmapFontLoader.getAtlasMaterialNamed(inSprite.atlasTexName);

		w = GetComponent<Renderer>().bounds.size.x;
		h = GetComponent<Renderer>().bounds.size.y;

		_totalFrames = inSprite.totalFrames;
		// peg object spriteData
        _spriteData = inSprite;
        // The mesh is already built before this check, so a plain sprite still renders and only
        // charData stays unset.
        MGBitmapFontCharacter fc = inSprite as MGBitmapFontCharacter;
        if(fc == null) {
            Debug.LogError("MGFontCharacter > createSpriteData failed to link a font character - inSprite is not MGBitmapFontCharacter");
            return;
        } else {
            charData = fc;
        }
	}
}
