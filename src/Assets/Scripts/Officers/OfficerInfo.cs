/*
 * Builds an officer record from a loaded Hashtable and resolves its linked avatar, generation,
 * introductory challenge and traits through HashTableRetrieval. Several values (passive bonus,
 * generation, officerGeneration, ability code, description, classification, ability) fall back to
 * the officer's entry in MainDriver.g_hashEntityGroups["oc110"]["entities"] when the load data
 * lacks them. That lookup is keyed by the officer's code, so code must be assigned before any
 * fallback runs. The remaining methods map the parsed values back to skills, rank codes, display
 * strings and debug output.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficerInfo : AvatarInfo
{
    public int Combat;
    public int Diplomacy;
    public int Engineering;
    public int Science;
    public string associatedRoom;
    public string associatedPlanet;
    public string associatedSector;
    public AvatarInfo avatarInfo;
    public Cost cheat;
    public Cost cost;
    public int level_id;
    public EAvatarGender gender;
    public string genderString;
    public Generation generation;
    public ArrayList images;
    public OfficerStoryInfo introductoryChallenge;
    public bool isCaptain;
    public bool isDefault;
    public bool isPurchasable;
    public string label;
    public string lockedVIPMessage;
    public int maxLevel;
    public EOfficerRank officerClass;
    public string officerClassCode;
    public List<OfficerTraits> officerTraits;
    public EOfficerUniformType officerUniformType;
    public string officerUniformTypeString;
    public string plantName;
    public string productCost;
    public string productIdentifier;
    public string race;
    public string requireRoom;
    public int requireRoomLevel;
    public int startLevel;
    public List<int> traitUnlockLevel;
    public string unlockedVIPMessage;
    public string unlockType;
    public string linkedVip;
    public string currentProcessTime;
    public int currentProcessType;
    public string trainingCode;
    public string OfficerLocatonPointKey;
    public string officerGeneration;
    public EOfficerClassification classification;
    /// <summary>
    /// Left out of serialization and set to null in the constructor; a ship is attached later by
    /// other code.
    /// </summary>
    [NonSerialized]
    public ShipsInfo assignedShip;
    public EOfficerAbility Ability;
    public string AbilityCode;
    public string AbiltyDescription;
    public int PassiveBonus;
    public int abilityOccurrenceNo;

    public OfficerInfo(Hashtable loadData)
    {
        Combat = int.Parse(loadData["Combat"].ToString());
        Diplomacy = int.Parse(loadData["Diplomacy"].ToString());
        Engineering = int.Parse(loadData["Engineering"].ToString());
        Science = int.Parse(loadData["Science"].ToString());
		// Defaults for the optional process and location fields; each one is overwritten only when
		// its key is present.
		currentProcessTime = "0";
    	currentProcessType = 0;
    	trainingCode = "0";
		OfficerLocatonPointKey = "0";

        if (loadData.ContainsKey("OfficerCurrentProcessTime"))
        {
            currentProcessTime = loadData["OfficerCurrentProcessTime"].ToString();
        }
        if (loadData.ContainsKey("OfficerCurrentProcessType"))
        {
            currentProcessType = int.Parse(loadData["OfficerCurrentProcessType"].ToString());
        }
        if (loadData.ContainsKey("trainingCode"))
        {
            trainingCode = loadData["trainingCode"].ToString();
        }
        if (loadData.ContainsKey("OfficerLocatonPointKey"))
        {
            OfficerLocatonPointKey = loadData["OfficerLocatonPointKey"].ToString();
        }

		// Missing keys give null here. Note the lowercase "associatedplanet" and
		// "associatedsector" key names.
		associatedRoom = loadData.ContainsKey("associatedRoom") ? loadData["associatedRoom"].ToString() : null;
        associatedPlanet = loadData.ContainsKey("associatedplanet") ? loadData["associatedplanet"].ToString() : null;
        associatedSector = loadData.ContainsKey("associatedsector") ? loadData["associatedsector"].ToString() : null;
        string avatarStringCode = loadData["avatar"].ToString();
        // An avatar code without "oc" anywhere in it gets the "oc90-" prefix, so "12" becomes
        // "oc90-12" before lookup.
        if (!avatarStringCode.Contains("oc"))
        {
            avatarStringCode = "oc90-" + avatarStringCode;
        }
        Hashtable avatarHashtable = HashTableRetrieval.GetHashTableFromStringCode(avatarStringCode);
        // The avatar subtype comes from the looked-up table's categoryCode: "oc90" gives
        // AvatarHumanInfo, "oc100" gives AvatarAlienInfo, and any other value leaves avatarInfo
        // null.
        switch (avatarHashtable["categoryCode"].ToString())
        {
            case "oc90": avatarInfo = new AvatarHumanInfo(avatarHashtable); break;
            case "oc100": avatarInfo = new AvatarAlienInfo(avatarHashtable); break;
            default: avatarInfo = null; break;
        }
        // code must be set here, before the fallback lookups below, because they index the global
        // entity table by it.
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        label = loadData["label"].ToString();

		if (!loadData.ContainsKey("passivepercentage"))
        {
            // The fallback table is indexed by the officer code; PassiveBonus stays 0 when neither
            // source has "passivepercentage".
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            if (entityHashtable.ContainsKey("passivepercentage"))
            {
                PassiveBonus = int.Parse(entityHashtable["passivepercentage"].ToString());
            }
        }
		else
        {
            PassiveBonus = int.Parse(loadData["passivepercentage"].ToString());
        }
        // Cost data is read only when "cost" is an ArrayList, and only its first element is used.
        // Otherwise cheat, cost and level_id keep their default values.
        if (loadData["cost"].GetType() == typeof(ArrayList))
        {
            Hashtable cheatHashtable = (((ArrayList)loadData["cost"])[0] as Hashtable)["cheat"] as Hashtable;
            Hashtable costHashtable = (((ArrayList)loadData["cost"])[0] as Hashtable)["cost"] as Hashtable;
            cheat = new Cost(cheatHashtable);
            cost = new Cost(costHashtable);
            level_id = int.Parse((((ArrayList)loadData["cost"])[0] as Hashtable)["level_id"].ToString());
        }
        genderString = loadData["gender"].ToString();
        // The comparison ignores case, and any value other than "male" gives female.
        gender = genderString.ToLower() == "male" ? EAvatarGender.male : EAvatarGender.female;
        // An empty or null "generation" falls back to the entity table's "generation". If that is
        // empty too, generation stays null.
        Hashtable generationHashtable = loadData["generation"] != null && loadData["generation"].ToString().Length > 0 ? HashTableRetrieval.GetHashTableFromStringCode(loadData["generation"].ToString()) : null;


        if (generationHashtable != null)
        {
            generation = new Generation(generationHashtable);
        }
        else
        {
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            generationHashtable = entityHashtable["generation"] != null && entityHashtable["generation"].ToString().Length > 0 ? HashTableRetrieval.GetHashTableFromStringCode(entityHashtable["generation"].ToString()) : null;
            generation = generationHashtable != null ? new Generation(generationHashtable) : null;
        }

        // String.Empty marks "not supplied" and triggers the entity-table fallback below. The
        // result can still be empty.
        officerGeneration = loadData["officerGeneration"] != null && loadData["officerGeneration"].ToString().Length > 0 ? loadData["officerGeneration"].ToString() : string.Empty;
        if (officerGeneration == string.Empty)
        {
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            officerGeneration = entityHashtable["officerGeneration"] != null && entityHashtable["officerGeneration"].ToString().Length > 0 ? entityHashtable["officerGeneration"].ToString() : string.Empty;

        }

        images = (ArrayList)loadData["images"];

        // Whitespace-only values count as absent. A present code builds a full OfficerStoryInfo,
        // including any parent chain it has.
        Hashtable introductoryChallengeHashtable = loadData["introductorychallenge"] != null && loadData["introductorychallenge"].ToString().Trim().Length > 0 ? HashTableRetrieval.GetHashTableFromStringCode(loadData["introductorychallenge"].ToString()) : null;
        introductoryChallenge = introductoryChallengeHashtable != null ? new OfficerStoryInfo(introductoryChallengeHashtable) : null;

        // Each flag is true only when the value parses to 1. A null or empty value gives false,
        // and non-numeric text throws FormatException.
        isCaptain = loadData["isCaptain"] != null && loadData["isCaptain"].ToString().Length > 0 && int.Parse(loadData["isCaptain"].ToString()) == 1 ? true : false;
        isDefault = loadData["isdefault"] != null && loadData["isdefault"].ToString().Length > 0 && int.Parse(loadData["isdefault"].ToString()) == 1 ? true : false;
        isPurchasable = loadData["ispurchasable"] != null && loadData["ispurchasable"].ToString().Length > 0 && int.Parse(loadData["ispurchasable"].ToString()) == 1 ? true : false;
        lockedVIPMessage = loadData.ContainsKey("lockedvipmessage") && loadData["lockedvipmessage"] != null ? loadData["lockedvipmessage"].ToString() : null;
        maxLevel = int.Parse(loadData["maxLevel"].ToString());
        officerClassCode = loadData["officerClass"].ToString();

        // Surrounding spaces are removed so a value like " oc66" still matches a case below.
        if (officerClassCode.Contains(" "))
            officerClassCode = officerClassCode.Trim();

        // A code not listed leaves officerClass at the enum's default value. GetRankByStringCode
        // maps these same codes back.
        switch (officerClassCode)
        {
            case "oc66": officerClass = EOfficerRank.captain; break;
            case "oc67": officerClass = EOfficerRank.firstofficer; break;
            case "oc68": officerClass = EOfficerRank.helmsman; break;
            case "oc69": officerClass = EOfficerRank.comm; break;
            case "oc70": officerClass = EOfficerRank.medical; break;
            case "oc71": officerClass = EOfficerRank.engineer; break;
            case "oc72": officerClass = EOfficerRank.counselor; break;
            case "oc73": officerClass = EOfficerRank.security; break;
        }

        officerTraits = new List<OfficerTraits>();
        // Each comma-separated trait code is looked up separately, and codes that return no table
        // are skipped.
        string[] officerTraitsArray = loadData["officerTraits"].ToString().Split(',');
        foreach (string code in officerTraitsArray)
        {
            Hashtable officerTraitsHashtable = HashTableRetrieval.GetHashTableFromStringCode(code);
            if (officerTraitsHashtable != null)
            {
                officerTraits.Add(new OfficerTraits(officerTraitsHashtable));
            }
        }

        officerUniformTypeString = loadData["officerUniformType"].ToString();

        // The first eight EOfficerUniformType values are tested by substring against the
        // lower-cased field. When several match, the highest index wins; with none, the default
        // value is kept.
        for (int i = 0; i < 8; i++)
        {
            if (officerUniformTypeString.ToLower().Contains(((EOfficerUniformType)i).ToString()))
            {
                officerUniformType = (EOfficerUniformType)i;
            }
        }

        plantName = loadData.ContainsKey("plantname") ? loadData["plantname"].ToString() : String.Empty;
        productCost = loadData["productcost"] != null ? loadData["productcost"].ToString() : null;
        productIdentifier = loadData["productidentifier"] != null ? loadData["productidentifier"].ToString() : null;
        race = loadData["race"].ToString();
        requireRoom = loadData["requireroom"] != null ? loadData["requireroom"].ToString() : null;
        // -1 marks "no room level required" when the key is null or empty.
        requireRoomLevel = loadData["requireroomlevel"] != null && loadData["requireroomlevel"].ToString().Length > 0 ? int.Parse(loadData["requireroomlevel"].ToString()) : -1;
        startLevel = int.Parse(loadData["startLevel"].ToString());
        traitUnlockLevel = new List<int>();
        // Empty pieces are skipped, so "5,10," gives [5, 10]. Any other non-numeric piece throws.
        string[] traitUnlockLevelArray = loadData["traitUnlockLevel"].ToString().Split(',');
        foreach (string levelStringCode in traitUnlockLevelArray)
        {
            if (levelStringCode.Length > 0)
            {
                traitUnlockLevel.Add(int.Parse(levelStringCode));
            }

        }
        // Missing VIP message and linked VIP give an empty string, while a missing locked message
        // (above) gives null.
        unlockedVIPMessage = loadData.ContainsKey("unlockedvipmessage") && loadData["unlockedvipmessage"] != null ? loadData["unlockedvipmessage"].ToString() : String.Empty;
        unlockType = loadData["unlocktype"].ToString();
        linkedVip = loadData.ContainsKey("linkedVip") && loadData["linkedVip"] != null ? loadData["linkedVip"].ToString() : String.Empty;
        AbilityCode = loadData.ContainsKey("abilityCode") ? loadData["abilityCode"].ToString() : String.Empty;

        // An empty ability code is also looked up in the entity table, the same fallback used for
        // the description below.
        if (AbilityCode == string.Empty)
        {
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            AbilityCode = entityHashtable.ContainsKey("abilityCode") ? entityHashtable["abilityCode"].ToString() : String.Empty;
        }

        AbiltyDescription = loadData.ContainsKey("abilityDescription") ? loadData["abilityDescription"].ToString() : String.Empty;

        if (AbiltyDescription == string.Empty)
        {
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            AbiltyDescription = entityHashtable.ContainsKey("abilityDescription") ? entityHashtable["abilityDescription"].ToString() : String.Empty;
        }

        string _classification = loadData.ContainsKey("classification") ? loadData["classification"].ToString() : String.Empty;
        classification = GetOfficerClassification(_classification);

        // none (from a missing or unrecognised value) triggers a second attempt with the entity
        // table's classification.
        if (classification == EOfficerClassification.none)
        {
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            _classification = entityHashtable.ContainsKey("classification") ? entityHashtable["classification"].ToString() : String.Empty;
            classification = GetOfficerClassification(_classification);
        }

        // Enum.Parse is case-sensitive and throws on an unknown name. When neither source has an
        // ability, Ability keeps its default.
        if (loadData.ContainsKey("ability") && loadData["ability"].ToString().Trim().Length > 0)
            Ability = (EOfficerAbility)System.Enum.Parse(typeof(EOfficerAbility), loadData["ability"].ToString());
        else
        {
            Hashtable entityHashtable = (((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"])[code]) as Hashtable;
            if (entityHashtable.ContainsKey("ability") && entityHashtable["ability"].ToString().Trim().Length > 0)
                Ability = (EOfficerAbility)System.Enum.Parse(typeof(EOfficerAbility), entityHashtable["ability"].ToString());
        }
        assignedShip = null;

        // abilityOccurrenceNo stays 0 unless a non-empty value is supplied.
        if (loadData.ContainsKey("abilityOccurrenceNo") && loadData["abilityOccurrenceNo"].ToString().Length > 0)
        {
            abilityOccurrenceNo = int.Parse(loadData["abilityOccurrenceNo"].ToString());
        }
	}

    /// <summary>
    /// Maps an achievement currency type to the matching skill stat. Any other type returns 0.
    /// </summary>
    public int GetSkillForCurrencyType(Achievements.ACHIEVEMENT_CURRENCY_TYPE type)
    {
        switch (type)
        {
            case Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMBAT: return Combat;
            case Achievements.ACHIEVEMENT_CURRENCY_TYPE.SCIENCE: return Science;
            case Achievements.ACHIEVEMENT_CURRENCY_TYPE.DIPLOMACY: return Diplomacy;
            case Achievements.ACHIEVEMENT_CURRENCY_TYPE.ENGINEERING: return Engineering;
        }
        return 0;
    }

    /// <summary>
    /// Turns a rank back into its class code, the reverse of the constructor's switch, plus crew to
    /// "oc24". Unlisted ranks give an empty string.
    /// </summary>
    public static string GetRankByStringCode(EOfficerRank rank)
    {
        switch (rank)
        {
            case EOfficerRank.captain:
                return "oc66";
            case EOfficerRank.firstofficer:
                return "oc67";
            case EOfficerRank.helmsman:
                return "oc68";
            case EOfficerRank.comm:
                return "oc69";
            case EOfficerRank.medical:
                return "oc70";
            case EOfficerRank.engineer:
                return "oc71";
            case EOfficerRank.counselor:
                return "oc72";
            case EOfficerRank.security:
                return "oc73";
            case EOfficerRank.crew:
                return "oc24";
        }
        return string.Empty;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "Rare" or " rare" give none. In the constructor,
    /// none triggers the entity-table fallback.
    /// </summary>
    public EOfficerClassification GetOfficerClassification(string _classification)
    {
        EOfficerClassification _result = EOfficerClassification.none;

        if (_classification == "rare")
        {
            _result = EOfficerClassification.rare;
        }
        else if (_classification == "medium")
        {
            _result = EOfficerClassification.medium;

        }
        else if (_classification == "basic")
        {
            _result = EOfficerClassification.basic;
        }

        return _result;
    }

    /// <summary>
    /// Display label for the officer's rank. Crew and any unlisted rank fall through to "OFFICER".
    /// </summary>
    public string GetOfficerRankString()
    {
        
        switch (officerClass)
        {
            case EOfficerRank.captain: return "CAPTAIN";
            case EOfficerRank.firstofficer:  return "1ST OFFICER";
            case EOfficerRank.medical: return "MEDICAL";
            case EOfficerRank.engineer: return "ENGINEER";
            case EOfficerRank.helmsman: return "HELMSMAN";
            case EOfficerRank.security: return "SECURITY";
            case EOfficerRank.comm: return "COMM";
            case EOfficerRank.counselor: return "COUNSELOR";
        }
        return "OFFICER";
    }

	/// <summary>
	/// Writes the main stats, traits, unlock levels and VIP messages to the Unity console. Labels
	/// and values are joined with no separator.
	/// </summary>
	public void WriteToDebug()
	{
		Debug.Log("Name" + label);
		Debug.Log("Combat" + Combat);
		Debug.Log("Diplomacy" + Diplomacy);
		Debug.Log("Engineering" + Engineering);
		Debug.Log("Science" + Science);
		// cost is set only when the load data had a cost array.
		Debug.Log("Cost" + cost.badges);
		
		for(int i=0;i < officerTraits.Count;i++)
			Debug.Log("Officer Trait"+ i + " " + officerTraits[i].label);
		
		for(int i=0;i < traitUnlockLevel.Count;i++)
			Debug.Log("Trait Unlock Level" + i + " " + traitUnlockLevel[i]);
		
		Debug.Log("Locked VIP Message" + lockedVIPMessage);
		Debug.Log("Unlocked VIP Message" + unlockedVIPMessage);
	}
}
