// Stand-in for the cross-promotion service: it has no promotion to show and says so on a later frame.
using System;
using UnityEngine;

public class CALVAVEX_CrossPromotion
{
	public static CALVAVEX_CrossPromotion Instance;

	public static event Action<bool> CrossPromotionPanelActive = delegate { };

	public static void Initialize()
	{
		if (Instance == null)
		{
			Instance = new CALVAVEX_CrossPromotion();
		}
	}

	public void LoadServerData()
	{
		Debug.Log("Cross promotion: no promotions here");
	}

	public static void CreateCrossPromotion()
	{
		PluginRunner.Later(1, () => CrossPromotionPanelActive(false));
	}
}
