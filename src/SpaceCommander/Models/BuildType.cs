/*
 * Describes an alien body build in three sections, body, head and legs. Each section holds parent
 * frame names, integer part indices and positions, all parsed from comma-separated strings. The
 * positions come from separate x and y lists that are paired by index. AvatarAlienInfo builds it
 * from a resolved build-type code, or uses the default struct when there is none, which leaves
 * every array null.
 */
using System;
using System.Collections;
using UnityEngine;

public struct BuildType 
{
    public string[] bodyParentFrames;
    public int[] bodyParts;
    public Vector2[] bodyPosition;
    public string[] headParentFrames;
    public int[] headParts;
    public Vector2[] headPosition;
    public string[] legParentFrames;
    public int[] legParts;
    public Vector2[] legPosition;
    public string categoryCode;
    public string code;
    public ArrayList images;
    public string label;
    public BuildType(Hashtable loadData)
    {
        // Parent frames stay as strings. Their count is not checked against the parts or
        // positions.
        bodyParentFrames = loadData["bodyParentFrames"].ToString().Split(new char[]{','});
        string[] abodyPartData = loadData["bodyParts"].ToString().Split(new char[]{','});
        bodyParts = new int[abodyPartData.Length];
        // Every piece must parse as an integer. An empty "bodyParts" splits into one empty string,
        // and int.Parse throws on it.
        for (int t = 0; t < abodyPartData.Length; t++)
        {
            bodyParts[t] = int.Parse(abodyPartData[t]);   
        }
        string[] abodyPosx = loadData["bodyx"].ToString().Split(new char[]{','});
        string[] abodyPosy = loadData["bodyy"].ToString().Split(new char[]{','});
        // The x list sets the array length. The y list needs at least as many entries, and any
        // extra y entries are ignored. For example, bodyx "1,2" and bodyy "3,4" give (1,3) and
        // (2,4).
        bodyPosition = new Vector2[abodyPosx.Length];
        for (int u = 0; u < abodyPosx.Length; u++)
        {
            float x = float.Parse(abodyPosx[u].ToString());
            float y = float.Parse(abodyPosy[u].ToString());
            bodyPosition[u] = new Vector2(x, y);
        }


        //Head
        headParentFrames = loadData["headParentFrames"].ToString().Split(new char[]{','});
        string[] aheadPartData = loadData["headParts"].ToString().Split(new char[]{','});
        headParts = new int[aheadPartData.Length];
        for (int t = 0; t < aheadPartData.Length; t++)
        {
            headParts[t] = int.Parse(aheadPartData[t]);
        }

        // Head positions follow the same pairing as body positions. A shorter y list throws
        // IndexOutOfRangeException.
        string[] aheadPosx = loadData["headx"].ToString().Split(new char[]{','});
        string[] aheadPosy = loadData["heady"].ToString().Split(new char[]{','});
        headPosition = new Vector2[aheadPosx.Length];
        for (int u = 0; u < aheadPosx.Length; u++)
        {
            float x = float.Parse(aheadPosx[u].ToString());
            float y = float.Parse(aheadPosy[u].ToString());
            headPosition[u] = new Vector2(x, y);
        }

        //Legs
         legParentFrames = loadData["legParentFrames"].ToString().Split(new char[]{','});
        string[] alegPartData = loadData["legParts"].ToString().Split(new char[]{','});
        legParts = new int[alegPartData.Length];
        for (int t = 0; t < alegPartData.Length; t++)
        {
            legParts[t] = int.Parse(alegPartData[t]);
        }

        // Leg positions also pair x and y by index, sized by the x list.
        string[] alegPosx = loadData["legx"].ToString().Split(new char[]{','});
        string[] alegPosy = loadData["legy"].ToString().Split(new char[]{','});
        legPosition = new Vector2[alegPosx.Length];
        for (int u = 0; u < alegPosx.Length; u++)
        {
            float x = float.Parse(alegPosx[u].ToString());
            float y = float.Parse(alegPosy[u].ToString());
            legPosition[u] = new Vector2(x, y);
        }


        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        images = (ArrayList)loadData["images"];
        label = loadData["label"].ToString();
    }
}
