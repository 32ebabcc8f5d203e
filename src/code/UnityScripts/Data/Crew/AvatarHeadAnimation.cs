/*
 * Builds, once, a map from each entity code in group "oc60" to an entity code in group "oc62".
 * Entries are paired by their labels. The map is served through a lazily created shared instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarHeadAnimation
{
		public Dictionary<string,string> animationCodes;
		private static AvatarHeadAnimation m_instance;
		
		public AvatarHeadAnimation ()
		{
				animationCodes = new Dictionary<string, string> ();
				Hashtable head = ((Hashtable)MainDriver.g_hashEntityGroups ["oc62"])["entities"] as Hashtable;
				Hashtable body = ((Hashtable)MainDriver.g_hashEntityGroups ["oc60"])["entities"] as Hashtable;
				foreach (Hashtable hshead in head.Values) {

						foreach (Hashtable hsbody in body.Values) {
								// A pair matches when the head label is "Head - " plus the body
								// label, or under one of the special cases; "Walk" takes "Head -
								// Stand". If two head entries match one body code, Add throws
								// ArgumentException.
								if (hshead ["label"].ToString ().Trim () == "Head - " + hsbody ["label"].ToString ().Trim () || (hshead ["label"].ToString ().Contains ("Shake Fist") && hsbody ["label"].ToString ().Contains ("Shake Fist")) || (hshead ["label"].ToString ().Trim () == "Head - Stand" && hsbody ["label"].ToString ().Trim () == "Walk") || (hshead ["label"].ToString ().Contains ("Eureka") && (hsbody ["label"].ToString ().Trim ().Contains ("Throw Hands up in Eureka Moment"))) || (hshead ["label"].ToString ().Contains ("Head - Sick or Dying") && (hsbody ["label"].ToString ().Trim ().Contains ("Sick or Dying Ground"))))
										animationCodes.Add (hsbody ["code"].ToString (), hshead ["code"].ToString ());
						}
				}
		}

		/// <summary>
		/// Created on first call. Groups "oc60" and "oc62" must already be loaded by then.
		/// </summary>
		public static AvatarHeadAnimation SharedInstance ()
		{
				if (m_instance == null) {
						m_instance = new AvatarHeadAnimation ();
				}
				return m_instance;
		}
}
