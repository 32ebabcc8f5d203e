/*
 * Reads a background's codes, label and image list from a parsed Hashtable, converting each image
 * entry to a string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Background 
{
    public string categoryCode;
    public string code;
    public List<string> images;
    public string label;
	
	public Background(Hashtable loadData)
    {
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        images = new List<string>();
        // "images" must be an ArrayList. If it is missing, the Count access throws.
        ArrayList tmpimg = (ArrayList)loadData["images"];
        for (int i = 0; i < tmpimg.Count; i++){
            images.Add(tmpimg[i].ToString());
        }
        label = loadData["label"].ToString();
    }
}
