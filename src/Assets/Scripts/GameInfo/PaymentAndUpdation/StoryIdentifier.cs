/*
 * Builds a story tree from nested hashtables. A StoryFile holds StoryData entries, and each entry
 * builds its background layers, its character roster and its scenes. Each scene builds its
 * per-character animation entries from a table keyed by character id. Required keys are read with
 * ToString or int.Parse, so a missing key or non-numeric text throws and stops the whole load.
 * Coordinates arrive as "{x,y}" text and are clamped against the two StoryData limits. Flags
 * accept either a boxed bool or a 0/1 value.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story Data Structure implementation
/// </summary>
[Serializable]
public struct StoryFile
{
	public List<StoryData> Stories;
	public int StoryCounter;
	
	public StoryFile(Hashtable loadData)
	{
		Stories =  new List<StoryData>();
		ArrayList InnerList = (ArrayList)loadData["Stories"];
		
		foreach(Hashtable startValue in InnerList)
		{
			Stories.Add(new StoryData(startValue));
		}
		StoryCounter = int.Parse(loadData["StoryCounter"].ToString());
	}	
}


[Serializable]
public class StoryData
{
	/// <summary>
	/// These limits are applied when locations are parsed: an x strictly between 0 and the minimum
	/// is raised to it, and a scene character's y above the maximum is lowered to it.
	/// </summary>
	public const int STORY_MIN_X_POS = 4;
	public const int STORY_MAX_Y_POS = 33;

	public List<StoryBackGround> BackgroundLayers;
	public List<StoryCharacter>  Characters;
	public int				 SceneCounter;
	public List<StoryScene>	 Scenes;
	public string			 background_image_id;
	public bool				 isStoryLoopOn;
	public int				 story_id;
	public string			 story_name;
	
	public StoryData(Hashtable loadData)
	{
		background_image_id = loadData["background_image_id"].ToString();
		try
		{
			// A boxed bool is used as is. A null or non-bool value makes the cast throw, and the
			// fallback then treats only a numeric 1 as true, so a missing, empty or 0 value gives
			// false. Non-numeric text such as "true" makes int.Parse throw out of the constructor.
			isStoryLoopOn		= (bool) loadData["isStoryLoopOn"];	
		}
		catch(Exception)
		{
			isStoryLoopOn	=	(loadData["isStoryLoopOn"] != null && 
							     loadData["isStoryLoopOn"].ToString().Length > 0 &&
							     int.Parse(loadData["isStoryLoopOn"].ToString()) == 1) ? true : false;
		}
		story_id			= int.Parse(loadData["story_id"].ToString());
		story_name			= loadData["story_name"].ToString();
		
		BackgroundLayers	= new List<StoryBackGround>();
		// BackgroundLayers is optional and stays an empty list when absent, while Characters and
		// Scenes are required.
		if(loadData.ContainsKey("BackgroundLayers"))
		{
			ArrayList LayersList;
			LayersList = (ArrayList)loadData["BackgroundLayers"];
			foreach(Hashtable LayerHash in LayersList)
			{
				BackgroundLayers.Add(new StoryBackGround(LayerHash));
			}
		}
		
		Characters			= new List<StoryCharacter>();
		ArrayList Inner;
		Inner				= (ArrayList)loadData["Characters"];
		foreach(Hashtable InnerValue in Inner)
		{
			Characters.Add(new StoryCharacter(InnerValue));
		}
		SceneCounter		= int.Parse(loadData["SceneCounter"].ToString());
		Scenes				= new List<StoryScene>();
		ArrayList sceneList;
		sceneList				=(ArrayList) loadData["Scenes"];
		foreach(Hashtable sceneTable in sceneList)
		{
			Scenes.Add(new StoryScene(sceneTable));
		}
		// Sort the scenes
        Scenes.Sort(delegate(StoryScene x, StoryScene y)
		            {
		                // Scenes are ordered by their Index field, not by their position in the
		                // loaded list. List.Sort is not stable, so two scenes with the same Index
		                // may end up in either order.
		                return x.Index.CompareTo(y.Index);
		            }
		            );
	}
}


/// <summary>
/// Backgrounds structure
/// </summary>
[Serializable]
public struct StoryBackGround
{
	public string LayerCode;
	public string LayerName;
	public Vector2 Loc;
	public int id;
	
	public StoryBackGround(Hashtable loadData)
	{
		LayerCode	= loadData["LayerCode"].ToString();
		LayerName	= loadData["LayerName"].ToString();
		//Actually this will be {4,4}, so we need to perform some token splits.
		string T = loadData["Loc"].ToString();
		// Example: "{2,10}" trims to "2,10" and splits into "2" and "10". X is then raised to 4,
		// giving (4,10). An x of 0 or below, and any y, are kept as read.
		T = T.TrimStart(new [] { '{' });
		T = T.TrimEnd(new [] { '}' });
		string[] Temp;
		Temp = T.Split( new [] {','});
		int XTemp = int.Parse(Temp[0]);
		if(XTemp > 0 && XTemp < StoryData.STORY_MIN_X_POS)
			XTemp = StoryData.STORY_MIN_X_POS;
		
		int YTemp = int.Parse(Temp[1]);
		Loc = new Vector2(XTemp,YTemp);
		id			= int.Parse(loadData["id"].ToString());
	}
}

/// <summary>
/// Structure for Story Character
/// </summary>
[Serializable]
public struct StoryCharacter
{
	public string CharName;
	public string id;
	public bool isChecked;
	public bool isPlacedAlready;
	
	public StoryCharacter(Hashtable loadData)
	{
		CharName	= loadData["CharName"].ToString();
		id			= loadData["id"].ToString();
		try
		{
			isChecked	= (bool) loadData["isChecked"];
			
		}
		catch(Exception)
		{
			// Unlike the story loop flag, these fallbacks do not check for null, so both keys must
			// be present in every character entry.
			isChecked	= loadData["isChecked"].ToString().Length > 0 && int.Parse(loadData["isChecked"].ToString()) == 1 ? true : false;
		}
		try
		{
			
			isPlacedAlready	= (bool) loadData["isPlacedAlready"];
		}
		catch(Exception)
		{
			isPlacedAlready	= loadData["isPlacedAlready"].ToString().Length > 0 && int.Parse(loadData["isPlacedAlready"].ToString()) == 1 ? true : false;
		}
	}
} 	


/// <summary>
/// Story scene structure.
/// </summary>
[Serializable]
public struct StoryScene
{
	public List<StorySceneCharacter> Characters;
	public int						 Index;
	public int						 SceneDuration;
	public string					 SceneName;
	public string  				     isShakeEnable;
	
	public StoryScene(Hashtable loadData)
	{
		Characters		=	new List<StorySceneCharacter>();
		// Characters is read as a table from character id to that character's data. If the value
		// is missing or is not a Hashtable, the scene has no characters.
		Hashtable loadhash    =	loadData["Characters"] as Hashtable;
		Index			=	int.Parse(loadData["Index"].ToString());
		if(loadhash != null)
		{
			for(IEnumerator  enumerator =  loadhash.Keys.GetEnumerator();enumerator.MoveNext();)
			{
				string key  =   (string)enumerator.Current;
				Hashtable characterTable  =   loadhash[key] as Hashtable;
			   Characters.Add(new StorySceneCharacter(characterTable,key));
			}
		}
		// Sort the characters
		Characters.Sort(delegate(StorySceneCharacter x, StorySceneCharacter y)
		{
			// Orders scene characters by OfficerId with culture-sensitive string comparison, since
			// Hashtable key order is unspecified.
			return string.Compare(x.OfficerId,y.OfficerId);
		}
		);
		
		SceneDuration	= int.Parse(loadData["SceneDuration"].ToString());
		// Durations below 2, including 0 and negatives, are raised to 2.
		if(SceneDuration < 2)
			SceneDuration = 2;
		SceneName		= loadData["SceneName"].ToString();
		// When ShakeStatus is absent, the flag text defaults to "0".
		if(loadData.ContainsKey("ShakeStatus"))
		{
			this.isShakeEnable = loadData["ShakeStatus"].ToString();
		}else
		{
			this.isShakeEnable = "0";
		}
	}
	
	/// <summary>
	/// Returns the first character, in sorted OfficerId order, whose OfficerId contains id as a
	/// substring, so "1" also matches "12". Returns null when none match.
	/// </summary>
	public StorySceneCharacter FindCharacterByStringID(string id)
	{
		for(int i = 0; i < Characters.Count; ++i)
		{
			if(Characters[i].OfficerId.Contains(id))
			{
				return Characters[i];
			}
		}
		return null;
	}
}

/// <summary>
/// Story scene character structure
/// </summary>
[Serializable]
public class StorySceneCharacter
{
	public string	OfficerId;
	public string 	AnimationName;
	public string 	AnimationType; //can be skeleton animation, or frame animations.
	public string	BubbleText;
	public Vector2 	EndLoc;
	public int		FramesCount;
	public bool		isFlipped;
	public bool		isRepeated;
	public Vector2	StartLoc;
	
	public StorySceneCharacter(Hashtable loadData,String id)
	{
		OfficerId		=	id;
		AnimationName	= loadData["AnimationName"].ToString();
		AnimationType	= loadData["AnimationType"].ToString();
		// Leading 'o' characters are stripped before parsing, so "o3500" becomes 3500. Types above
		// 3000 are remapped by animation name, checked in this order so that the longer names win
		// over plain "stand". A name containing "Stand and Gesture" gives "o134", while one
		// containing only "Stand" gives "o637". Names matching none of the four keep their
		// original type.
		if(int.Parse(AnimationType.TrimStart(new[]{'o'})) > 3000)
		{
			if(AnimationName.ToLower().Contains("stand and gesture"))
			{
				AnimationType = "o134";
			}
			else if(AnimationName.ToLower().Contains("extended gestures"))
			{
				AnimationType = "o643";
			}
			else if(AnimationName.ToLower().Contains("stand"))
			{
				AnimationType = "o637";
			}
			else if(AnimationName.ToLower().Contains("walk"))
			{
				AnimationType = "o135";
			}
		}
		BubbleText		= loadData["BubbleText"].ToString();
		//{133,26} be in the format.Perform token splitting.
		string T		= loadData["EndLoc"].ToString();
		T				= T.TrimStart(new [] { '{' });
		T				= T.TrimEnd(new [] { '}' });
		string[] Temp	= T.Split( new [] {','});
		int XTemp		= int.Parse(Temp[0]);
		if(XTemp > 0 && XTemp < StoryData.STORY_MIN_X_POS)
			XTemp = StoryData.STORY_MIN_X_POS;
		
		int YTemp = int.Parse(Temp[1]);
		// Unlike background layers, scene character y values are also capped at STORY_MAX_Y_POS,
		// so "{2,40}" becomes (4,33).
		if(YTemp > StoryData.STORY_MAX_Y_POS)
			YTemp = StoryData.STORY_MAX_Y_POS;
		EndLoc = new Vector2(XTemp,YTemp);
		
		FramesCount = int.Parse(loadData["FramesCount"].ToString());
		
		T				= loadData["StartLoc"].ToString();
		T				= T.TrimStart(new [] { '{' });
		T				= T.TrimEnd(new [] { '}' });
		Temp			= T.Split( new[] {','});
		XTemp			= int.Parse(Temp[0]);
		if(XTemp > 0 && XTemp < StoryData.STORY_MIN_X_POS)
			XTemp = StoryData.STORY_MIN_X_POS;
		
		YTemp = int.Parse(Temp[1]);
		if(YTemp > StoryData.STORY_MAX_Y_POS)
			YTemp = StoryData.STORY_MAX_Y_POS;
		StartLoc = new Vector2(XTemp,YTemp);
		
		try
		{

			isFlipped = loadData["isFlipped"] != null? (bool) loadData["isFlipped"]:	false;
		}
		catch(Exception)
		{
			isFlipped		= loadData["isFlipped"] != null && 
							  loadData["isFlipped"].ToString().Length > 0 && 
							  int.Parse(loadData["isFlipped"].ToString()) == 1 ? true : false;
		}

		try
		{
			isRepeated 		= loadData["isRepeated"] != null? (bool) loadData["isRepeated"]: false;
		}
		catch(Exception)
		{
			isRepeated		= loadData["isRepeated"] != null &&
							  loadData["isRepeated"].ToString().Length > 0 &&
							  int.Parse(loadData["isRepeated"].ToString()) == 1 ? true : false;
		}
	}
}
