/*
 * Holds inspector settings that differ between the full and lite builds: product names, bundle
 * identifiers, level lists, main-menu logos, starting level selectors and per-platform icon lists.
 * Instance finds the scene's component on first access and caches it.
 */
using UnityEngine;
using System.Collections.Generic;


public class MazementBuilder : MonoBehaviour
{

	public int redmineVersionId = 0;
	
	public string fullProductName = "Mazement";
	public string liteProductName = "Mazement Free";
	
	public string fullBundleIdentifier = "com.sysavan.mazement";
	public string liteBundleIdentifier = "com.sysavan.mazementfree";
	
	public string gameMajorVersion = "1.1";
	
	public List<Object> fullLevels;
	public List<Object> liteLevels;
	
	public Texture2D fullMainmenuLogo;
	public Texture2D liteMainmenuLogo;
	
	public string fullStartingLevelSelector;
	public string liteStartingLevelSelector;
	
	//Icons
	[HideInInspector]
	public List<Texture2D> DefaultFullIcons;
	[HideInInspector]
	public List<Texture2D> DefaultLiteIcons;
	[HideInInspector]
	public List<Texture2D> IOSFullIcons;
	[HideInInspector]
	public List<Texture2D> IOSLiteIcons;
	[HideInInspector]
	public List<Texture2D> AndroidFullIcons;
	[HideInInspector]
	public List<Texture2D> AndroidLiteIcons;
	[HideInInspector]
	public List<Texture2D> WP8FullIcons;
	[HideInInspector]
	public List<Texture2D> WP8LiteIcons;
	
	public MazementBuilder() {
	}
	
	private static MazementBuilder instance = null;
	public static MazementBuilder Instance
	{
		get
		{
			// Unity's bool conversion is false for a destroyed object, so a destroyed cached
			// instance is looked up again.
			if (!instance)
			{
				// FindObjectOfType returns null when the scene has none, so the getter returns
				// null and searches again on the next access.
				instance = (MazementBuilder) FindObjectOfType(typeof(MazementBuilder));
			}
			return instance;
		}
	}
}
