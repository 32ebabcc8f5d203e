/*
 * Loads a colour entity, turning its three 0–255 channel strings into an opaque Unity Color.
 */
using UnityEngine;
using System.Collections;

public struct STColor
{
		public string categoryCode;
		public string code;
		public Color color;
		public string label;
		public ArrayList images;
	
		public STColor(Hashtable loadData)
		{
				categoryCode = loadData["categoryCode"].ToString();
				code = loadData["code"].ToString();
				// byte.Parse rejects values outside 0–255, for example 256 throws
				// OverflowException. Color32 converts to Color by dividing by 255, so 128 becomes
				// about 0.502, and alpha is fixed at fully opaque.
				byte r = byte.Parse(loadData["redValue"].ToString());
				byte g = byte.Parse(loadData["greenValue"].ToString());
				byte b = byte.Parse(loadData["blueValue"].ToString());
				color = new Color32 (r,g,b,255);
				label = loadData["label"].ToString();
				images = (ArrayList)loadData["images"];
		}
}
