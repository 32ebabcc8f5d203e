/*
 * Holds one officer trait parsed from a Hashtable: skill modifiers, an earning amount and type,
 * images and text. The equality operators treat two traits as equal when their code strings match,
 * whatever their other fields are.
 */
using System;
using System.Collections;

public struct OfficerTraits
{
    public string categoryCode;
    public string code;
    public int combat;
    public int diplomacy;
    public int engineering;
    public int science;
    public int earning;
    public string earningType;
    public ArrayList images;
    public bool isPercentage;
    public string label;
    public string traitDescription;
    public string type;

    public OfficerTraits(Hashtable loadData)
    {
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        combat = int.Parse(loadData["combat"].ToString());
        diplomacy = int.Parse(loadData["diplomacy"].ToString());
        engineering = int.Parse(loadData["engineering"].ToString());
        science = int.Parse(loadData["science"].ToString());
        earning = int.Parse(loadData["earning"].ToString());
        earningType = loadData["earningtype"].ToString();
        images = (ArrayList)loadData["images"];
        // isPercentage is true only when the value parses to 1. A null or empty value gives false.
        isPercentage = loadData["ispercentage"] != null && loadData["ispercentage"].ToString().Length > 0 && int.Parse(loadData["ispercentage"].ToString()) == 1 ? true : false;
        label = loadData["label"].ToString();
        traitDescription = loadData["traitDescription"].ToString();
        type = loadData["type"].ToString();
    }

    /// <summary>
    /// Equality rests on the code field: string.Equals is true when both codes are equal or both
    /// are null.
    /// </summary>
    public static bool operator ==(OfficerTraits lhs, OfficerTraits rhs)
    {
        if (System.Object.ReferenceEquals(lhs, rhs) == true)
            return true;
        if (string.Equals(lhs.code, rhs.code))
                return true;
        return false;
    }
    public static bool operator !=(OfficerTraits lhs, OfficerTraits rhs) { return !(lhs == rhs); }
}
