/// <summary>
/// Static string naming a prefab path under the Prefabs folder.
/// </summary>
public class PrefabTable
{
	public static string trackPieces_forest_forestpiece_test = "Prefabs/trackPieces/forest/forestpiece_test";
}
