/*
 * Runs the core system's init on Start and advances MGTime after each base Update;
 * writePrefabLines turns a PrefabDirectory tree into lines of C# static string fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class MGMain : MGCoreSystem
{
    private PrefabDirectory _rootDirectory;

	private void Start () 
	{
		init();
	}

    public void collectPrefabs()
    {
    }

    /// <summary>
    /// Prefixes grow with each folder level: root containing trackPieces containing forest with
    /// forestpiece_test.prefab yields trackPieces_forest_forestpiece_test =
    /// "Prefabs/trackPieces/forest/forestpiece_test".
    /// </summary>
    void writePrefabLines(ref string s, PrefabDirectory pfd, string parentPrepend = "", string directoryPrepend = "")
    {
        foreach (string p in pfd.prefabs)
        {
            string p_file = p.Replace(".prefab", string.Empty);
            s += "\tpublic static string " + parentPrepend + pfd.name + "_" + p_file + " = \"" + directoryPrepend + pfd.name + "/" + p_file + "\";\n";
        }

        foreach (KeyValuePair<string, PrefabDirectory> d in pfd.directories)
        {
            writePrefabLines(ref s, d.Value, parentPrepend + (pfd.name != "root" ? pfd.name + "_" : string.Empty), directoryPrepend + (pfd.name != "root" ? pfd.name + "/" : "Prefabs/"));
        }
        s += string.Empty;
    }

    void processPrefabsInDirectory(DirectoryInfo dInfo, PrefabDirectory parentDirectory)
    {
    }

    public override void Update()
    {
        base.Update();
        MGTime.handleTime();
    }
}
