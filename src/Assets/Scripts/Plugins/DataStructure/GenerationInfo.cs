/*
 * Copies one generation record from a loaded Hashtable into public string fields and keeps images
 * as the loaded ArrayList. Every other key is required because its value is read with ToString.
 * The only value that is changed is the in-app-purchase identifier, which is swapped at the end.
 */
using System;
using System.Collections;

using UnityEngine;

public class GenerationInfo
{
	public ArrayList images;
	public string scienceUniformCode;
	public string maleOfficerBuildType;
	public string maleCrewBuildType;
	public string femaleOfficerBuildType;
	public string communication;
	public string security;
	public string engineering;
	public string engineeringUniformCode;
	public string medical;
	public string convertCost;
	public string captain;
	public string order;
	public string categoryCode;
	public string label;
	public string code;
	public string science;
	public string packageName;	//for iap---123
	public string crewUniformCode;
	public string counselor;
	public string commandUniformCode;
	public string femaleCrewBuildType;
	public string iapidentifier;
	public string helmsman;
	
	public GenerationInfo(Hashtable loadData)
	{
		// The as cast leaves images null when the value is missing or is not an ArrayList, whereas
		// the other fields throw.
		images = loadData["images"] as ArrayList;
		scienceUniformCode = loadData["scienceUniformCode"].ToString();
		maleOfficerBuildType = loadData["maleOfficerBuildType"].ToString();
		maleCrewBuildType = loadData["maleCrewBuildType"].ToString();
		femaleOfficerBuildType = loadData["femaleOfficerBuildType"].ToString();
		communication = loadData["communication"].ToString();
		security = loadData["security"].ToString();
		engineering = loadData["engineering"].ToString();
		engineeringUniformCode = loadData["engineeringUniformCode"].ToString();
		medical = loadData["medical"].ToString();
		convertCost = loadData["convertCost"].ToString();
		captain = loadData["captain"].ToString();
		order = loadData["order"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		label = loadData["label"].ToString();
		code = loadData["code"].ToString();
		science = loadData["science"].ToString();
		packageName = loadData["packageName"].ToString(); //for iap---123
		crewUniformCode = loadData["crewUniformCode"].ToString();
		counselor = loadData["counselor"].ToString();
		commandUniformCode = loadData["commandUniformCode"].ToString();
		femaleCrewBuildType = loadData["femaleCrewBuildType"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		
		// An identifier equal to Const.UNIFORM_IAP_IDENTIFIER is replaced by
		// Const.UNIFORM_IAP_IDENTIFIER_NEW; the comparison is ordinal and case-sensitive, so any
		// other value is kept as read.
		if(iapidentifier.Equals(Const.UNIFORM_IAP_IDENTIFIER))
			iapidentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
		
		helmsman = loadData["helmsman"].ToString();
	}
}
