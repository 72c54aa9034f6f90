/*
 * One folder node: child folders keyed by name, and its prefab file names.
 */
using UnityEngine;
using System.Collections.Generic;


public class PrefabDirectory
{
	public string name;
	public Dictionary<string, PrefabDirectory> directories = new Dictionary<string, PrefabDirectory>();
	public List<string> prefabs = new List<string>();
}
