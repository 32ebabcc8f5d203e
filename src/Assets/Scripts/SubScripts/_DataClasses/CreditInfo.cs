/*
 * Copies one credit entry from a loaded Hashtable into a value struct.
 */
using System.Collections;
public struct CreditAvatarsStruct
{
	public string name;
	public string designation;
	public string organisation;
	public string imageName;
	public CreditAvatarsStruct (Hashtable loadData){
		this.name = loadData["Name"].ToString();
		if(this.name==null ){
			this.name = string.Empty;
		}
		this.designation = loadData["Designation"].ToString();
		this.organisation = loadData["Organization"].ToString();
		string tempimageName =loadData["ImageName"].ToString();
		// Keeps only the text before the first dot: "hero.png" gives "hero", "a.b.png" gives "a",
		// and a name with no dot stays whole.
		string[] imagename= tempimageName.Split('.');
		this.imageName = imagename[0];
	}
}
