/*
 * Builds, once, a map from each entity code in group "oc60" to an entity code in group "oc64" or
 * "oc65". Entries are paired by their label text. The map is served through a lazily created
 * shared instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarBodyAnimation
{
		public Dictionary<string,string> animationCodes;
		private static AvatarBodyAnimation m_instance;
		
		public AvatarBodyAnimation ()
		{
				animationCodes = new Dictionary<string, string> ();
				Hashtable leg = ((Hashtable)MainDriver.g_hashEntityGroups ["oc64"])["entities"] as Hashtable;
				Hashtable body = ((Hashtable)MainDriver.g_hashEntityGroups ["oc60"])["entities"] as Hashtable;
				Hashtable fight = ((Hashtable)MainDriver.g_hashEntityGroups ["oc65"])["entities"] as Hashtable;
				// A body entry pairs with an "oc64" entry whose label is "Body - " plus the
				// trimmed body label, or with one of four hard-coded label substring pairings.
				// Dictionary.Add throws ArgumentException if one body code matches two "oc64"
				// entries.
				foreach (Hashtable hs in body.Values) {
						foreach (Hashtable leghs in leg.Values) {
								if (leghs ["label"].ToString () == "Body - " + hs ["label"].ToString ().Trim () || ((leghs ["label"].ToString ().Contains ("Shake Fist") && hs ["label"].ToString ().Contains ("Shake Fist")) || (leghs ["label"].ToString ().Contains ("Stand with Arm Crossed") && (hs ["label"].ToString ().Contains ("Stand with Arms Crossed"))) || (leghs ["label"].ToString ().Contains ("Eureka") && (hs ["label"].ToString ().Contains ("Throw Hands up in Eureka Moment"))) || (leghs ["label"].ToString ().Contains ("Body - Sick or Dying") && (hs ["label"].ToString ().Trim ().Contains ("Sick or Dying Ground")))))
										animationCodes.Add (hs ["code"].ToString (), leghs ["code"].ToString ());
						}
						// Only body codes still unmapped take an "oc65" match with the "Leg - "
						// label prefix.
						foreach (Hashtable leghs in fight.Values) {
								if (leghs ["label"].ToString () == "Leg - " + hs ["label"].ToString ().Trim () && !animationCodes.ContainsKey (hs ["code"].ToString ()))
										animationCodes.Add (hs ["code"].ToString (), leghs ["code"].ToString ());
						}
				}
		}
		
		/// <summary>
		/// Built on first call. MainDriver.g_hashEntityGroups must already hold groups "oc60",
		/// "oc64" and "oc65", or the constructor throws.
		/// </summary>
		public static AvatarBodyAnimation SharedInstance ()
		{
				if (m_instance == null) {
						m_instance = new AvatarBodyAnimation ();
				}
				return m_instance;
		}
}
