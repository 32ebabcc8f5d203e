/*
 * Holds one animation entity loaded from a Hashtable. It recursively builds its child animations
 * from a comma-separated list of entity codes. Each child code is resolved within this entity's
 * own categoryCode.
 */
using UnityEngine;
using System.Collections;

public class STAnimation
{
		public string animationCategory;
		public string categoryCode;
		public string code;
		public int fps;
		public int frameCount;
		public bool isObjectAnimation;
		public string label;
		public System.Collections.Generic.List<STAnimation> childAnimations;
	    public string  parentAnimation;
		
		public STAnimation (Hashtable loadData)
		{
				animationCategory = loadData ["animationCategory"].ToString ();
				categoryCode = loadData ["categoryCode"].ToString ();
				code = loadData ["code"].ToString ();
				fps = int.Parse (loadData ["fps"].ToString ());
				frameCount = int.Parse (loadData ["frameCount"].ToString ());
				// True only when the key is present, non-blank and parses to 1. Absent, blank or
				// "0" gives false, and non-numeric text throws FormatException.
				isObjectAnimation = loadData.ContainsKey ("isObjectAnimation") && loadData ["isObjectAnimation"].ToString ().Trim ().Length > 0 && int.Parse (loadData ["isObjectAnimation"].ToString ()) == 1 ? true : false;
				label = loadData ["label"].ToString ();
				childAnimations = new System.Collections.Generic.List<STAnimation> ();
				// For example, "a,b" resolves categoryCode + "-a" and categoryCode + "-b". Each
				// child is built as a full STAnimation, so children can have children of their
				// own.
				string[] childCodes = loadData.ContainsKey ("childAnimations") && loadData ["childAnimations"] != null && loadData ["childAnimations"].ToString ().Trim ().Length > 0 ? loadData ["childAnimations"].ToString ().Split (',') : null;
				if (childCodes != null) {
						
						foreach (string code in childCodes) {
								Hashtable childHashTable = HashTableRetrieval.GetHashTableFromStringCode (this.categoryCode + "-" + code);
								childAnimations.Add (new STAnimation (childHashTable));
						}
				}
				// The "parent" key is required and throws when missing.
				parentAnimation = loadData ["parent"].ToString ();
		}
}
