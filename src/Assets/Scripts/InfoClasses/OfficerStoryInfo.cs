/*
 * Builds an officer story record and its entity list from a loaded Hashtable. Each field is read
 * by key and converted with ToString or int.Parse, so a missing required key or a non-numeric
 * value throws during construction. Linked records are resolved through HashTableRetrieval. A
 * parent story is built recursively, so the whole ancestor chain is created up front. The nested
 * "cost" table supplies three separate Cost values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class OfficerStoryInfo : BaseTasks
{
    public string reward_description;
    public string officer;
    public EOfficerRank officerCategory;
    public string parentCode;
    public string officerCode;
    public List<string> associatedRooms;
    public int level_id;
    public int status;
    public int duration;
    public string description;
    public int max_level;
    public OfficerStoryInfo parent;
    public string officerType;
    public string officerCategoryString;
    public string label_en;
    public List<OfficerStoryEntity> entities;
    public Cost cost;
    public Cost income;
    public Cost penalty;
    public ArrayList spriteImages;
    public ArrayList sprites;

    public OfficerStoryInfo(Hashtable loadData)
    {
        reward_description = loadData["reward_description"].ToString();
        officer = loadData["officer"].ToString();
        parentCode = loadData["parentCode"].ToString();
        label = loadData["label"].ToString();
        code = loadData["code"].ToString();
        description = loadData["description"].ToString();
        label_en = loadData["label_en"].ToString();
        level_id = int.Parse(loadData["level_id"].ToString());
        status = int.Parse(loadData["status"].ToString());
        duration = int.Parse(loadData["duration"].ToString());
        max_level = int.Parse(loadData["max_level"].ToString());

        officerCategoryString = loadData["officerCategory"].ToString();
        
        // The category code stays in officerCategoryString, and Avatar.GetRankByStringCode turns
        // it into the enum.
        officerCategory = Avatar.GetRankByStringCode(officerCategoryString);
        officerType = loadData["officerType"].ToString();
        officerCode = loadData["officerCode"].ToString();
        // A null parent, or the value "0", means no parent. Any other value is looked up with an
        // "s" prefix (for example 12 becomes "s12") and built as another OfficerStoryInfo, which
        // can recurse again through its own parent.
        parent = loadData["parent"] != null && loadData["parent"].ToString() != "0" ? new OfficerStoryInfo(HashTableRetrieval.GetHashTableFromStringCode("s" + loadData["parent"].ToString())) : null;
        // String.Split keeps every piece as it is: an empty field gives a list with one empty
        // string, and entries are not trimmed.
        string[] a_associatedRooms = loadData["associatedRooms"].ToString().Split(',');

        associatedRooms = new List<string>();
        foreach (string associatedRoom in a_associatedRooms)
        {
            associatedRooms.Add(associatedRoom);
        }

        // Every element of the "entities" array is cast to Hashtable by the foreach, so any other
        // element type throws InvalidCastException.
        ArrayList entitiesArray = loadData["entities"] as ArrayList;
        entities = new List<OfficerStoryEntity>();
        foreach (Hashtable entitiesHashtable in entitiesArray)
        {
            entities.Add(new OfficerStoryEntity(entitiesHashtable));
        }

        // "cost", "income" and "penalty" are sub-tables of the single "cost" table, not top-level
        // keys.
        cost = new Cost((loadData["cost"] as Hashtable)["cost"] as Hashtable);
        income = new Cost((loadData["cost"] as Hashtable)["income"] as Hashtable);
        penalty = new Cost((loadData["cost"] as Hashtable)["penalty"] as Hashtable);

        spriteImages = loadData["spriteImages"] as ArrayList;
        sprites = loadData["sprites"] as ArrayList;
    }
}

public struct OfficerStoryEntity
{
    public string catCode;
    public Cost cost;
    public Cost income;
    public string code;
    public string instruction;
    public int actionType;
    public string label;
    public int count;
    public string description;

    /// <summary>
    /// Parses one story step: text fields, the integer actionType and count, and its own cost and
    /// income tables taken directly from the entity.
    /// </summary>
    public OfficerStoryEntity(Hashtable loadData)
    {
        catCode = loadData["catCode"].ToString();
        code = loadData["code"].ToString();
        instruction = loadData["instruction"].ToString();
        label = loadData["label"].ToString();
        description = loadData["description"].ToString();
        actionType = int.Parse(loadData["actionType"].ToString());
        count = int.Parse(loadData["count"].ToString());
        cost = new Cost(loadData["cost"] as Hashtable);
        income = new Cost(loadData["income"] as Hashtable);
    }
}
