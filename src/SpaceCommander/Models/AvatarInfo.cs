/*
 * Builds avatar records from parsed Hashtables: human avatars, alien avatars and crew members,
 * which share code and categoryCode from AvatarInfo. Each derived constructor implicitly runs the
 * parameterless base constructor and then fills the shared fields itself. Skin colour, build type
 * and uniform are stored as string codes. Each code is resolved to a Hashtable through
 * HashTableRetrieval.GetHashTableFromStringCode before the STColor, BuildType or Uniform is built.
 * The human and crew constructors require their keys. The alien constructor tolerates missing or
 * empty optional values.
 */
using System;
using System.Collections;
using UnityEngine;

public class AvatarInfo 
{
    public string categoryCode;
    public string code;

    public AvatarInfo(){
    }

    /// <summary>
    /// This constructor ignores loadData, so both fields stay null. The derived classes do not call
    /// it.
    /// </summary>
    public AvatarInfo(Hashtable loadData)
    {
    }
}

public class AvatarHumanInfo : AvatarInfo
{
    public EAvatarGender gender;
    public ArrayList images;
    public bool isCrew;
	public string label;
	public STColor skinColor;
	
	public AvatarHumanInfo(Hashtable loadData)
    {
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        // Matching is case-insensitive. Any value other than "male", including an empty string,
        // gives FeMale.
        gender = (loadData["gender"].ToString().ToLower() == "male") ? EAvatarGender.Male : EAvatarGender.FeMale;
        // A direct cast throws InvalidCastException for a non-ArrayList value, but a missing key
        // simply gives null.
        images = (ArrayList)loadData["images"];
        // A missing key yields false rather than throwing. Only the exact string "1" yields true.
        isCrew = (loadData["isCrew"] != null && loadData["isCrew"].ToString() == "1") ? true : false;
		label = loadData["label"].ToString();
		// skinColor holds a colour code, not colour data. It is resolved to a Hashtable before
		// STColor is built from it.
		Hashtable hhskincolor = HashTableRetrieval.GetHashTableFromStringCode(loadData["skinColor"].ToString());
		skinColor = new STColor(hhskincolor);
    }	
}

public class AvatarAlienInfo : AvatarInfo 
{
    public BuildType buildType;
    public string headCode;
    public Vector2 headPosition;
    public ArrayList images;
    public bool isHumanoid;
    public string label;
    public Uniform uniformCode;	
	
	public AvatarAlienInfo(Hashtable loadData)
    {
        // A missing or empty "buildType" gives the default BuildType struct, whose arrays and
        // strings are all null.
        Hashtable hhbuildtype = (loadData["buildType"] != null && loadData["buildType"].ToString().Length > 0) ? HashTableRetrieval.GetHashTableFromStringCode(loadData["buildType"].ToString()) : null;
        if(hhbuildtype != null)
        {
            buildType = new BuildType(hhbuildtype);
        }else{
            buildType = new BuildType();
        }

        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        headCode = loadData["headCode"].ToString();
        // A missing or empty coordinate becomes 0. For example, headPositionX "12.5" with no
        // headPositionY gives (12.5, 0).
        float hpx = (loadData["headPositionX"] != null && loadData["headPositionX"].ToString().Length > 0) ? float.Parse(loadData["headPositionX"].ToString()) : 0;
        float hpy = (loadData["headPositionY"] != null && loadData["headPositionY"].ToString().Length > 0) ? float.Parse(loadData["headPositionY"].ToString()) : 0;
        headPosition = new Vector2(hpx, hpy);
        images = (ArrayList)loadData["images"];
        // The value goes through int.Parse, so a present non-numeric value such as "true" throws.
        // Only 1 sets the flag.
        isHumanoid = (loadData["isHumanoid"] != null && loadData["isHumanoid"].ToString().Length > 0 && int.Parse(loadData["isHumanoid"].ToString()) == 1) ? true : false;
        label = loadData["label"].ToString();

        Hashtable hhuniformcode = (loadData["uniformCode"] != null && loadData["uniformCode"].ToString().Length > 0) ? HashTableRetrieval.GetHashTableFromStringCode(loadData["uniformCode"].ToString()) : null;
        // uniformCode stays null when the code is missing or empty, so callers must check it
        // before use.
        uniformCode = null;
        if(hhuniformcode != null){
            uniformCode = new Uniform(hhuniformcode);   
        }
    }
}

public class CrewInfo : AvatarInfo 
{
    public Cost cheat;
	public Cost cost;
	public string label;
	public int level_id;
	//additional crew
	public int cureCost;
	public int sickDuration;
	public int sickTime;
	public ArrayList images;
	public bool isDefault;
	
	/// <summary>
	/// Reads the shared, label and sickness fields directly. From the "cost" list it reads only the
	/// first entry.
	/// </summary>
	public CrewInfo(Hashtable loadData)
    {
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        label = loadData["label"].ToString();
		//level 0 data
		ArrayList alcost = (ArrayList)loadData["cost"];
		Hashtable hcheat = (alcost[0] as Hashtable)["cheat"] as Hashtable;
		Hashtable hcost = (alcost[0] as Hashtable)["cost"] as Hashtable;
		cheat = new Cost(hcheat);
		cost = new Cost(hcost);
		// level_id comes from that first cost entry, not from the top-level table.
		level_id = int.Parse((alcost[0] as Hashtable)["level_id"].ToString());

		//additional crew data
		cureCost = int.Parse(loadData["cureCost"].ToString());
		sickDuration = int.Parse(loadData["sickDuration"].ToString());
		sickTime = int.Parse(loadData["sickTime"].ToString());
		images = (ArrayList)loadData["images"];
		// A missing or empty "isdefault" gives false. Any other value must parse as an integer,
		// and only 1 gives true.
		isDefault = (loadData["isdefault"] != null && loadData["isdefault"].ToString().Length > 0 && int.Parse(loadData["isdefault"].ToString()) == 1) ? true : false;		
    }	
}
