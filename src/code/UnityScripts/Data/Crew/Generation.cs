/*
 * Describes one crew generation entry loaded from a Hashtable. It copies its scalar fields
 * directly. Each uniform and build-type field holds a reference code, which is looked up through
 * HashTableRetrieval.GetHashTableFromStringCode. The resulting Hashtable is passed to the Uniform
 * or BuildType constructor. One specific entity code is swapped for another entity before any
 * field is read.
 */
using UnityEngine;
using System.Collections;

public class Generation
{
	public Uniform captain;
	public Uniform commandUniformCode;
	public Uniform communication;
	public Uniform counselor;
	public Uniform crewUniformCode;
	public Uniform engineering;
	public Uniform engineeringUniformCode;
	public Uniform helmsman;
	public Uniform medical;
	public Uniform science;
	public Uniform scienceUniformCode;
	public Uniform security;
	public BuildType femaleCrewBuildType;
	public BuildType femaleOfficerBuildType;
	public BuildType maleCrewBuildType;
	public BuildType maleOfficerBuildType;
	public string categoryCode;
	public string code;
	public string convertCost;
	public string iapidentifier;
	public ArrayList images;
	public string label;
	public int order;
	public string packageName;
	
	public Generation(Hashtable loadData)
	{
		// Personnel Generation strategy entity should be replaced with Officer officerStrategyGenerationRO
		if(loadData["code"].ToString() == "o3925")
		{
			// loadData is replaced before anything is read, so every field, code included, comes
			// from the substituted entity. The built object's code is then never "o3925".
			loadData = HashTableRetrieval.GetHashTableFromStringCode("oc89-o3187");
		}
		
		// Each scalar key must be present. images is a direct cast, so a non-ArrayList value
		// throws InvalidCastException and a missing key leaves null.
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		convertCost = loadData["convertCost"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		images = (ArrayList)loadData["images"];
		label = loadData["label"].ToString();
		order = int.Parse(loadData["order"].ToString());
		packageName = loadData["packageName"].ToString();
		
		// Each lookup key holds a code string such as "ocN-oM". A code whose prefix
		// HashTableRetrieval does not recognise yields null, which is then handed to the
		// constructor. The twelve uniforms and four build types are resolved in order, so the
		// first missing key stops construction.
		Hashtable captainValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["captain"].ToString());
		captain = new Uniform(captainValue);
		
		Hashtable commandUniformCodeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["commandUniformCode"].ToString());
		commandUniformCode = new Uniform(commandUniformCodeValue);
		
		Hashtable communicationValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["communication"].ToString());
		communication = new Uniform(communicationValue);
		
		Hashtable CounselorValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["counselor"].ToString());
		counselor = new Uniform(CounselorValue);
		
		Hashtable crewUniformCodeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["crewUniformCode"].ToString());
		crewUniformCode = new Uniform(crewUniformCodeValue);
		
		Hashtable engineeringValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["engineering"].ToString());
		engineering = new Uniform(engineeringValue);
		
		Hashtable engineeringUniformCodeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["engineeringUniformCode"].ToString());
		engineeringUniformCode = new Uniform(engineeringUniformCodeValue);
		
		Hashtable helmsmanValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["helmsman"].ToString());
		helmsman = new Uniform(helmsmanValue);
		
		Hashtable medicalValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["medical"].ToString());
		medical = new Uniform(medicalValue);
		
		Hashtable scienceValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["science"].ToString());
		science = new Uniform(scienceValue);
		
		Hashtable scienceUniformCodeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["scienceUniformCode"].ToString());
		scienceUniformCode = new Uniform(scienceUniformCodeValue);
		
		Hashtable securityValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["security"].ToString());
		security = new Uniform(securityValue);
		
		Hashtable femaleCrewBuildTypeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["femaleCrewBuildType"].ToString());
		femaleCrewBuildType = new BuildType(femaleCrewBuildTypeValue);
		
		Hashtable femaleOfficerBuildTypeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["femaleOfficerBuildType"].ToString());
		femaleOfficerBuildType = new BuildType(femaleOfficerBuildTypeValue);
		
		Hashtable maleCrewBuildTypeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["maleCrewBuildType"].ToString());
		maleCrewBuildType = new BuildType(maleCrewBuildTypeValue);
		
		Hashtable maleOfficerBuildTypeValue = HashTableRetrieval.GetHashTableFromStringCode(loadData["maleOfficerBuildType"].ToString());
		maleOfficerBuildType = new BuildType(maleOfficerBuildTypeValue);
	}
}
