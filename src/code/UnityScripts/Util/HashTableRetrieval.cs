/*
 * Resolves a code string to a Hashtable by its prefix. "s" codes name a story, "oc" codes name a
 * group and entity, "level" codes index the level array, "Parse" codes parse a downloaded story
 * text, and "grid" codes look up grid info. Any other prefix returns null.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 219

public static class HashTableRetrieval
{
	public static Hashtable GetHashTableFromStringCode(string code)
	{
		code = code.Trim();
		Hashtable retHashTable;
		if(code.StartsWith("s"))
		{
			// Takes everything after the first 's'.
			string storyname = code.Substring(code.IndexOf('s') + 1);
			retHashTable = MainDriver.GetSharedInstance().g_hashStories[storyname] as Hashtable;
		}
		else if(code.StartsWith("oc"))
		{
			// Splits "group-entity" and trims leading spaces from each part. For example, "oc12-
			// o5" looks up entity "o5" in group "oc12". An unknown group throws
			// NullReferenceException.
			string[] s = code.Split('-');
			for(int i=0;i<s.Length;i++)
			{
				if(s[i].Contains(" "))
				{
					s[i]= s[i].TrimStart(' ');
				}
			}
			retHashTable = (MainDriver.g_hashEntityGroups[s[0]] as Hashtable)["entities"] as Hashtable;
			retHashTable = retHashTable[s[1]] as Hashtable;
		}
		else if(code.StartsWith("level"))
		{
			code = code.Replace("level", string.Empty);
			int levelIndex = int.Parse(code);
			// An index one past the end falls back to the last entry. With 10 levels, "level10"
			// returns index 9, but "level12" reads index 11 and throws.
			if(MainDriver.GetSharedInstance().g_pszLevelArray.Count > levelIndex)
			{
				retHashTable = MainDriver.GetSharedInstance().g_pszLevelArray[levelIndex] as Hashtable;
			}
			else
			{
				retHashTable = MainDriver.GetSharedInstance().g_pszLevelArray[levelIndex - 1] as Hashtable;
			}
		}
		else if(code.StartsWith("Parse"))
		{
			retHashTable = new Hashtable();
			code = code.Replace("Parse", string.Empty);
			code = code.Trim();
			// Replace removes every "Parse" in the code. The story name is the text before the
			// last '.', so "Parse intro.plist" loads "intro", and a code with no '.' throws.
			string storyname = code.Substring(0, code.LastIndexOf("."));

			Debug.Log(storyname+", "+BundleDownloader.GetSharedInstance().bIsDownloadComplete);
			PListManager.ParsePListText(BundleDownloader.GetSharedInstance().getTextAsset(BundleDownloader.BUNDLEID.STORIES,storyname).text,ref retHashTable);
			
		}
		else if(code.StartsWith("grid"))
		{
			retHashTable = MainDriver.GetSharedInstance().g_hashGridInfo[code] as System.Collections.Hashtable;
		}
		else
			retHashTable = null;
			

		return retHashTable;
	}

	public static void getPlisDataRead(){

	}
}
