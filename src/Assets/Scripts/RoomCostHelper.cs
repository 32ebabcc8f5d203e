/*
 * Looks up room, expansion and officer-training cost data in lists held by the UIController
 * singleton, and turns a remaining time into a dilithium price. Callers reach it through a shared
 * instance created on first use. The level-based lookups pick the entry with the highest level not
 * above the given level, and they keep that choice in instance fields that later calls overwrite.
 * The boost-rate fields are static strings that are parsed on every call, so they must hold
 * integer text before the dilithium or holodeck methods run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class RoomCostHelper {
		private RoomCost roomCost;
		private RoomExpansion requiredExpansion;
		private RoomExpansion requiredNextExpansion;
		/// <summary>
		/// Created on the first GetSharedInstance call and reused after that.
		/// </summary>
		private static RoomCostHelper m_ptrICostHelper;
		private int currentSelectedLevel;
		/// <summary>
		/// A value of -1 means no entry has been picked. GetBaseRoomCost and GetTrainingInfoCost
		/// both reset and reuse this field.
		/// </summary>
		private int currentSelectedLevelIndex=-1;
		private int currentSelectedExpansion;
		private int currentSelectedLevelIndexExpansion=-1;
		/// <summary>
		/// Must parse as an int. GetRequiredDilithium multiplies the parsed value by 1000 to get
		/// the time bought by one dilithium.
		/// </summary>
		public static string g_SboostMinperDC_Exploration;
		public static string g_SboostMinperDC_InjuredOfficer;
		public static string g_SboostMinperDC_Mission;
		public static string g_SboostMinperDC_Repair;
		public static string g_SboostMinperDC_Upgrade;
		public static string g_SboostMinperDC_Build;
		public static string g_SboostMinperDC_SickCrew;
		public static string g_SboostMinperDC_Story;
		public static string g_SboostMinperDC_OfficerTraining;
		public static string g_SboostMinperDC_HolodeckUnlockCost;
		private Cost upgradeCost;
		private Cost repairCost;
		private OfficerTrainingCost trainCost;
		private string roomName;

		public static RoomCostHelper GetSharedInstance ()
		{
				if (m_ptrICostHelper == null) {
						m_ptrICostHelper = new RoomCostHelper ();
				}

				return m_ptrICostHelper;
		}
		public Cost GetCurrentUpgradeCost(string code,int upgradelevel)
		{
				// The cost tier comes from the current HUD level. upgradelevel only indexes into
				// that tier's UpgradeC list.
				RoomCost roomCostObject = GetSharedInstance().GetBaseRoomCost(code,HUDdisplay.GetCurrentLevel());
				upgradeCost = roomCostObject.UpgradeC[upgradelevel];
				return upgradeCost;
		}
		public Cost GetCurrentRepairCost(string code,int upgradelevel)
		{
				RoomCost roomCostObject = GetSharedInstance().GetBaseRoomCost(code,HUDdisplay.GetCurrentLevel());
				// Always takes the first UpgradeRc entry of the tier chosen for the current HUD
				// level.
				repairCost = roomCostObject.UpgradeRc [0];
				return repairCost;
		}
		/// <summary>
		/// Rounds up. With a rate of 60, the divisor is 60000, so a time of 125000 gives 2 with a
		/// remainder of 5000, which becomes 3. A type without a case leaves the rate at 0, and the
		/// division throws DivideByZeroException.
		/// </summary>
		public int GetRequiredDilithium(int time,Const.k_Dilithium_Type type)
		{
				int boostMinperDC = 0;
				switch (type) {
				case Const.k_Dilithium_Type.kExploration:
						boostMinperDC = int.Parse(g_SboostMinperDC_Exploration);
						break;
				case Const.k_Dilithium_Type.kInjuredOfficer:
						boostMinperDC = int.Parse(g_SboostMinperDC_InjuredOfficer);
						break;
				case Const.k_Dilithium_Type.kMission:
						boostMinperDC = int.Parse(g_SboostMinperDC_Mission);
						break;
				case Const.k_Dilithium_Type.kRepair:
						boostMinperDC = int.Parse(g_SboostMinperDC_Repair);
						break;
				case Const.k_Dilithium_Type.kUpgrade:
						boostMinperDC = int.Parse(g_SboostMinperDC_Upgrade);
						break;
				case Const.k_Dilithium_Type.kBuild:
						boostMinperDC = int.Parse(g_SboostMinperDC_Build);
						break;
				case Const.k_Dilithium_Type.kSickCrew:
						boostMinperDC = int.Parse(g_SboostMinperDC_SickCrew);
						break;
				case Const.k_Dilithium_Type.kStory:
						boostMinperDC = int.Parse(g_SboostMinperDC_Story);
						break;
				case Const.k_Dilithium_Type.kOfficerTraining:
						boostMinperDC = int.Parse(g_SboostMinperDC_OfficerTraining);
						break;
				default:break;
				}
				// Caps the time so the price can never go above 21600000 / (rate * 1000).
				time = (time > 21600000) ? 21600000 : time;
				int reqDilithium = time / (boostMinperDC * 1000);
				
				// A nonzero remainder converts to true, which turns the truncating division into a
				// ceiling.
				bool reminder = System.Convert.ToBoolean(time % (boostMinperDC * 1000));
				if (reminder) {
						reqDilithium++;
				}
				
				return reqDilithium;
		}
		/// <summary>
		/// Returns null when no training info has this code. If no cost entry has a level_id from 1
		/// to currentLevel, the index stays -1 and the lookup at the end throws.
		/// </summary>
		public OfficerTrainingCost GetTrainingInfoCost(string code,int currentLevel)
		{
				for(int j=0;j<UIController.GetSharedInstance().m_pszOfficerTrainingInfos.Count;j++)
				{
						if(UIController.GetSharedInstance().m_pszOfficerTrainingInfos[j].code.Equals(code))
						{
								OfficerTrainingInfo officerTrainingInfo = UIController.GetSharedInstance().m_pszOfficerTrainingInfos[j];
								currentSelectedLevel=0;
								currentSelectedLevelIndex=-1;
								for(int i=0;i<officerTrainingInfo.Costlist.Count;i++)
								{
										if(officerTrainingInfo.Costlist[i].level_id <= currentLevel)
										{
												// The comparison is strict, so level_id values of 0
												// or below are never picked, and when two entries
												// share a level the first one wins. For example,
												// levels 1, 5 and 10 with currentLevel 7 select 5.
												if(officerTrainingInfo.Costlist[i].level_id > currentSelectedLevel)
												{
														currentSelectedLevel = officerTrainingInfo.Costlist[i].level_id;
														currentSelectedLevelIndex =i;
												}
										}
								}
								trainCost = officerTrainingInfo.Costlist[currentSelectedLevelIndex];
								return trainCost;
						}
				}
				return null;
		}
		/// <summary>
		/// When no room matches, returns the label from the last successful call, or null if there
		/// has been none.
		/// </summary>
		public string GetRoomNamefromCode(string code)
		{
				List<BaseRoom> tBaseRooms = UIController.GetSharedInstance().m_pszBaseRooms;
				for(int i=0;i<tBaseRooms.Count;i++)
				{
						if(tBaseRooms[i].roomCode==code)
						{
								roomName = tBaseRooms[i].roomLabel;
								return roomName;
						}
				}


				return roomName;
		}
		/// <summary>
		/// Returns true only when every entry in Upgrades compares equal to Cost.zero. An empty
		/// list also gives true.
		/// </summary>
		public bool ChecRoomCostZero(RoomCost current)
		{
				bool flag=true;
				for (int i = 0; i < current.Upgrades.Count; i++) 
				{
						if(current.Upgrades[i]!=Cost.zero)
						{
								return false;
						}
						
				}
				return flag;
		}
		/// <summary>
		/// Matches only objects whose exact type is ResourceRoomInfo, so subclasses are skipped.
		/// Returns null when nothing matches.
		/// </summary>
		public List<string> GetRequiredRoomsList(string code)
		{
				for(int i=0;i<UIController.GetSharedInstance().m_pszBaseRooms.Count;i++)
				{
						if(UIController.GetSharedInstance().m_pszBaseRooms[i].GetType()==typeof(ResourceRoomInfo) )
						{
								if(((ResourceRoomInfo)UIController.GetSharedInstance().m_pszBaseRooms[i]).code.Equals(code))
								{
										return ((ResourceRoomInfo)UIController.GetSharedInstance().m_pszBaseRooms[i]).requiredRooms;
								}
						}

				}
				return null;
		}
		/// <summary>
		/// Finds the highest unlockAtLevel among the matching room's expansions, then checks
		/// whether the given expansion sits at that level. Rooms without an unlocking pattern give
		/// false.
		/// </summary>
		public bool CheckWhetherLastExpansion(string code,RoomExpansion expansion)
		{
				int lastExpansionLevel=0;
				for(int i=0;i<UIController.GetSharedInstance().m_pszBaseRooms.Count;i++)
				{
						if(UIController.GetSharedInstance().m_pszBaseRooms[i].roomCode.Equals(code))
						{
								if(UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern!=null)
								{

										for(int j=0;j<UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions.Count;j++)
										{
						
												if(lastExpansionLevel<UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions[j].unlockAtLevel)
												{
														lastExpansionLevel = UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions[j].unlockAtLevel;
												}
										
										}
										if(expansion.unlockAtLevel==lastExpansionLevel)
										{
												return true;
										}
								}
						}
				}
			return false;
		}

		/// <summary>
		/// Picks the expansion with the highest unlockAtLevel that is not above ExpansionLevel. If
		/// none qualifies, the -1 index throws. If no room or pattern matches, it returns the
		/// expansion from the previous call.
		/// </summary>
		public RoomExpansion GetCurrentRoomExpansion(string code,int ExpansionLevel)
		{
				for(int i=0;i<UIController.GetSharedInstance().m_pszBaseRooms.Count;i++)
				{
						if(UIController.GetSharedInstance().m_pszBaseRooms[i].roomCode.Equals(code))
						{
								if(UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern!=null)
								{
										currentSelectedExpansion=0;
										currentSelectedLevelIndexExpansion=-1;
										for(int j=0;j<UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions.Count;j++)
										{
						
												if(UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions[j].unlockAtLevel <=ExpansionLevel)
												{
														if(UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions[j].unlockAtLevel > currentSelectedExpansion)
														{				
																currentSelectedExpansion=UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions[j].unlockAtLevel;
																currentSelectedLevelIndexExpansion=j;				
														}
												}
										
										}
										requiredExpansion = UIController.GetSharedInstance().m_pszBaseRooms[i].objectUnlockingPattern.Expansions[currentSelectedLevelIndexExpansion];
										return requiredExpansion;
								}
						}
				}
				return requiredExpansion;
		}
		/// <summary>
		/// Chooses the cost tier whose levelId is the highest one not above currentLevel. For
		/// example, tiers at 1, 3 and 8 with level 5 give tier 3. Without a matching room, it
		/// returns the tier cached by the last call.
		/// </summary>
		public RoomCost GetBaseRoomCost(string code,int currentLevel)
		{
				for(int j=0;j<UIController.GetSharedInstance().m_pszBaseRooms.Count;j++)
				{
						if(UIController.GetSharedInstance().m_pszBaseRooms[j].roomCode.Equals(code))
						{
								BaseRoom baseroom = UIController.GetSharedInstance().m_pszBaseRooms[j];
								currentSelectedLevel=0;
								currentSelectedLevelIndex=-1;
								for(int i=0;i<baseroom.roomcost.Count;i++)
								{
										if(baseroom.roomcost[i].levelId <= currentLevel)
										{
												// Tiers with a levelId of 0 or below are never
												// chosen. If no tier qualifies, the index stays -1
												// and the lookup below throws.
												if(baseroom.roomcost[i].levelId > currentSelectedLevel)
												{
														currentSelectedLevel =baseroom.roomcost[i].levelId;
														currentSelectedLevelIndex =i;
												}
										}
								}
								roomCost = baseroom.roomcost[currentSelectedLevelIndex];
								return roomCost;
						}
				}
				return roomCost;
		}
		public int GetHolodeckUnlockCost()
		{
				int value=int.Parse(g_SboostMinperDC_HolodeckUnlockCost);
				// A configured value of zero or less falls back to a cost of 2.
				if(value<=0)
				{
						return 2;
				}
				return value;
		}
}
