/*
 * Copies a story entry's fields from a loaded hashtable. The story file is the first element of
 * the nested storyFile.files list, and spriteId is read from that same nested storyFile table.
 */
using System.Collections;

public class StoryInfo:BaseEpisodeBehaviour
{	
	public StoryInfo (Hashtable loadData)
	{
		this.categoryCode	=	loadData["categoryCode"].ToString();
		this.code			=	loadData["code"].ToString();
		this.images			=	((loadData["images"]) as ArrayList);
		this.label			=	loadData["label"].ToString();
		this.storyFile		=	((ArrayList)((Hashtable)loadData["storyFile"])["files"])[0].ToString();
		this.spriteId		=	((Hashtable)loadData["storyFile"])["spriteId"].ToString();
	}
	
	/// Category code details
	public string categoryCode;
	/// Code details
	public string code;
	// Images list
	public ArrayList images;
	// Label
	public string label;
	// Story File
	public string storyFile;
   // Sprite ID Story
	public string spriteId;
}
