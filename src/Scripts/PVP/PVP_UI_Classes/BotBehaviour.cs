/*
 * A shared bot that sometimes shows the opponent a chat message. Messages are drawn at random from
 * the profile manager's list for the given category, after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BotBehaviour {


   public static BotBehaviour Bot_Behaviour_intance;

   public static BotBehaviour GetsharedInstance()
   {
       if (Bot_Behaviour_intance == null)
           Bot_Behaviour_intance = new BotBehaviour();
       return Bot_Behaviour_intance;
   }

   bool Messageonhold = false;
   public IEnumerator ShowMessage(Message_Category Category,float priority=2.5f)
   {
       float rand = Random.Range(0f, 10f);
       // Goes ahead when the 0–10 roll is below priority; the default of 2.5 gives about a 25%
       // chance. Messageonhold stops overlapping calls during the delay.
       if (!Messageonhold && rand < priority)
       {
           Messageonhold = true;
           yield return new WaitForSeconds(Random.Range(1f, 2f));
           List<Online_Messages> m_Messges = new List<Online_Messages>();
           for (int i = 0; i < PVP_MainDriver.GetSharedInstance().Profile_Manger.Messges.Count; i++)
           {
               if (PVP_MainDriver.GetSharedInstance().Profile_Manger.Messges[i].Category == Category)
                   m_Messges.Add(PVP_MainDriver.GetSharedInstance().Profile_Manger.Messges[i]);
           }

           if (m_Messges.Count > 0)
               PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PVP_MainDriver.GetSharedInstance().Profile_Manger.ShowOpponentMessage(m_Messges[Random.Range(0, m_Messges.Count)].code));

           Messageonhold = false;
       }
   }

}
