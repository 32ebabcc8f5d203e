using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Body and leg colour lists built from comma-separated colour codes.
/// </summary>
public class Uniform 
{
	public List<STColor> bodyColors;
	public string categoryCode;
	public string code;
    public ArrayList images;
	public string label;
	public List<STColor> legColors;
	
    public Uniform(Hashtable loadData)
    {
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        images = (ArrayList)loadData["images"];
        label = loadData["label"].ToString();

		bodyColors = new List<STColor>();
		string[] sstrcolors = loadData["bodyColors"].ToString().Split(new char[]{','});
		// A piece with "-" is resolved through HashTableRetrieval. Any other piece, including the
		// single empty one from an empty field, becomes a default STColor, so the list length
		// equals the number of pieces.
		foreach(string scol in sstrcolors)
		{
			//is it has components
			if(scol.Contains("-"))
			{
				//need to get color configuration from the platetone color code
				Hashtable hparam = HashTableRetrieval.GetHashTableFromStringCode(scol);
				bodyColors.Add(new STColor(hparam));
			}
			else
			{
				bodyColors.Add(new STColor( )); //default color
			}
		}

		legColors = new List<STColor>();
		string[] sstrlegcolors = loadData["legColors"].ToString().Split(new char[]{','});
		// Leg colours follow the same rule as body colours.
		foreach(string scol in sstrlegcolors)
		{
			//is it has components
			if(scol.Contains("-"))
			{
				//split all the code
				string[] sscodes = scol.Split(new char[]{'-'});
				//need to get color configuration from the platetone color code
				Hashtable hparam = HashTableRetrieval.GetHashTableFromStringCode(scol);
				legColors.Add(new STColor(hparam));
			}
			else
			{
				legColors.Add(new STColor()); //default color
			}
		}
    }

    public void WriteToLog(){
        UnityEngine.Debug.Log("Code " + code);

        UnityEngine.Debug.Log("Body Colors");
        foreach(STColor scolor in bodyColors){
            UnityEngine.Debug.Log(scolor.color);
        }

        UnityEngine.Debug.Log("Leg Colors");
        foreach(STColor lcolor in legColors){
            UnityEngine.Debug.Log(lcolor.color);
        }
    }
}
