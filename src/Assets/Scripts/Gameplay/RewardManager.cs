/*
 * Spawns collectible reward pickups in the scene when reward events arrive. The constructor caches
 * the ship's cargo traits and the prefab paths, then subscribes to the shared EventHandler.
 * Event_Handler_Callback unpacks each generate event and passes a Cost and a world position to
 * GenerateReward, which creates one pickup per non-zero amount and an extra pickup for each
 * matching cargo trait. Every pickup is parented under a single container object, so Destroy can
 * remove them all at once before unsubscribing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Implements IEventListener so the shared EventHandler can call Event_Handler_Callback for the
/// events registered in RegisterEvents; an instance stays subscribed from construction until
/// Destroy runs.
/// </summary>
public class RewardManager : IEventListener {
	
	/// <summary>
	/// Values count up from Dilithium = 0 to Count = 17, with Xp = 18 declared after Count, so
	/// Count does not include Xp; GenerateReward only uses Dilithium and the _Small, _Medium and
	/// _Large variants.
	/// </summary>
	public enum ERewardType
	{
		None=-1,
		Dilithium,
		Command,
		Command_Small,
		Command_Medium,
		Command_Large,
		Research,
		Research_Small,
		Research_Medium,
		Research_Large,
		Power,
		Power_Small,
		Power_Medium,
		Power_Large,
		FleetBadge,
		FleetBadge_Small,
		FleetBadge_Medium,
		FleetBadge_Large,
		Count, Xp
	};
	
	/// <summary>
	/// Container created in Init; every pickup spawned by GenerateReward is made its child, which
	/// is what lets Destroy remove them all with one call.
	/// </summary>
	GameObject							m_ptrRewards;
	/// <summary>
	/// Prefab paths looked up by position, so the Add order in Init must match the index locals in
	/// GenerateReward (0 dilithium, 1 command, 2 research, 3 power, 4 fleet badges).
	/// </summary>
	List<string>						m_pszRewards;
	
	/// <summary>
	/// Each of these four trait fields is null when the ship has no capability with the matching
	/// earningType; GenerateReward reads that as "no extra pickup" for that resource.
	/// </summary>
	ShipCapabilities				mExtraCommandTrait;
	ShipCapabilities				mExtraResearchTrait;
	ShipCapabilities				mExtraPowerTrait;
	ShipCapabilities				mExtraFleetBadgeTrait;

	
	/// <summary>
	/// Init runs before RegisterEvents so the container, path list and traits exist before any
	/// event can reach Event_Handler_Callback.
	/// </summary>
	public RewardManager()
	{
		Init();
		RegisterEvents();
	}

	void Init()
	{
		// List.Find returns the first capability whose earningType equals the literal, or null.
		// The traits are read once here, so capability changes made after construction do not
		// affect later rewards.
		mExtraCommandTrait = Map.GetSharedInstance().m_pszCurrentShipCapabilities.Find(x => x.earningType == "CargoCommad");
		mExtraResearchTrait = Map.GetSharedInstance().m_pszCurrentShipCapabilities.Find(x => x.earningType == "CargoResearch");
		mExtraPowerTrait = Map.GetSharedInstance().m_pszCurrentShipCapabilities.Find(x => x.earningType == "CargoPower");
		mExtraFleetBadgeTrait = Map.GetSharedInstance().m_pszCurrentShipCapabilities.Find(x => x.earningType == "CargoFleetBadge");

		// The container is created once per manager; all spawned pickups live under it until
		// Destroy.
		m_ptrRewards = new GameObject("MinigameRewards");
		m_pszRewards = new List<string>();
		// Index 0 here; GenerateReward uses it for the badges amount even though the local
		// variable is named dilithium.
		m_pszRewards.Add("UI/Prefabs/Powers/Dilithium");
		m_pszRewards.Add("UI/Prefabs/Powers/Command");
		m_pszRewards.Add("UI/Prefabs/Powers/Research");
		m_pszRewards.Add("UI/Prefabs/Powers/Power");
		m_pszRewards.Add("UI/Prefabs/Powers/FleetBadges");

	}
	
	/// <summary>
	/// Destroying the container also destroys every pickup parented to it. Unity defers that
	/// removal to the end of the frame, while the unsubscribe takes effect right away.
	/// </summary>
	public void Destroy()
	{
		GameObject.Destroy(m_ptrRewards);
		UnRegisterEvents();
		// Cleared only after unsubscribing, so no generate event arriving through this instance's
		// registrations can index the list once it is null.
		m_pszRewards = null;
	}

	/// <summary>
	/// For each resource in order (command, power, research, fleet badges, then badges) with an
	/// amount above zero, it spawns an optional trait pickup and then one sized pickup. Example:
	/// command = 7 with a command trait and power = 0 spawns a small command pickup worth the
	/// trait's earning, then a medium command pickup worth 7.
	/// </summary>
	void GenerateReward(Cost rewardDetails, Vector3 pos)
	{
		// These locals index m_pszRewards and must stay in step with the Add order in Init.
		int dilithium = 0;
		int command = 1;
		int research = 2;
		int power = 3;
		int fleetBadge = 4;

		// Counts spawns plus one, and only decides whether the position is jittered. The first
		// spawn raises it to 2 and keeps the exact position; each later spawn raises it above 2
		// and gets a random x offset.
		int moltipliedReward = 1;

		GameObject PFB_reward;
		if(rewardDetails.command>0)
		{
			// The trait pickup always uses the small size and the trait's earning as its amount,
			// whatever rewardDetails.command is, and it takes the unjittered slot when it is the
			// first spawn.
			if (mExtraCommandTrait != null) {
				{
					moltipliedReward++;
					if (moltipliedReward > 2) {
						// pos is overwritten, so each offset of up to 20 units is taken from the
						// previous, already shifted x. Over several pickups the spread can drift
						// past ±20 from the original hit point; y and z never change.
						pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
					}
					// Spawn steps: scale x and y while keeping the prefab's z scale, set a unit
					// collider in local space so it follows that scale, parent under the
					// container, place at pos, attach Reward with type and amount, then move to
					// the Default layer.
					PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [command]);
					PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
					PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
					PFB_reward.transform.parent = m_ptrRewards.transform;
					PFB_reward.transform.position = pos;
					PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Command_Small, mExtraCommandTrait.earning);
					PFB_reward.layer = LayerMask.NameToLayer ("Default");
				}
			}
			// Tiers: 1 to 5 gives small, 6 to 10 medium, above 10 large. Example: 5 gives
			// Command_Small, 6 gives Command_Medium, 11 gives Command_Large.
			if (rewardDetails.command <= 5) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [command]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Command_Small, rewardDetails.command);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
	
			} else if (rewardDetails.command > 5 && rewardDetails.command <= 10) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [command]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_MEDIUM, Const.REWARD_SIZE_MEDIUM, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Command_Medium, rewardDetails.command);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");

			} else {
	
				// Anything above 10 lands here; there is no upper cap, so a very large amount
				// still yields a single large pickup.
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [command]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_LARGE, Const.REWARD_SIZE_LARGE, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Command_Large, rewardDetails.command);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");

			}
		}
		
		// Power is handled before research, so when command is zero the first power pickup takes
		// the unjittered position.
		if(rewardDetails.power>0)
		{
			// Same pattern as the command trait: one small pickup worth mExtraPowerTrait.earning,
			// placed before the tiered power pickup.
			if (mExtraPowerTrait != null) {
				{
					moltipliedReward++;
					if (moltipliedReward > 2) {
						pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
					}
					PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [power]);
					PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
					PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
					PFB_reward.transform.parent = m_ptrRewards.transform;
					PFB_reward.transform.position = pos;
					PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Power_Small, mExtraPowerTrait.earning);
					PFB_reward.layer = LayerMask.NameToLayer ("Default");
				}
			}
			if (rewardDetails.power <= 5) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [power]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Power_Small, rewardDetails.power);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
	
			} else if (rewardDetails.power > 5 && rewardDetails.power <= 10) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [power]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_MEDIUM, Const.REWARD_SIZE_MEDIUM, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Power_Medium, rewardDetails.power);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			} else {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [power]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_LARGE, Const.REWARD_SIZE_LARGE, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Power_Large, rewardDetails.power);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			}
		}
		
		// Research uses the same 5 and 10 thresholds and the same optional small trait pickup,
		// with prefab index 2.
		if(rewardDetails.research>0)
		{
			if (mExtraResearchTrait != null) {	
				{
					moltipliedReward++;
					if (moltipliedReward > 2) {
						pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
					}
					PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [research]);
					PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
					PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
					PFB_reward.transform.parent = m_ptrRewards.transform;
					PFB_reward.transform.position = pos;
					PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Research_Small, mExtraResearchTrait.earning);
					PFB_reward.layer = LayerMask.NameToLayer ("Default");
				}
			}
			if (rewardDetails.research <= 5) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [research]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Research_Small, rewardDetails.research);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");

			} else if (rewardDetails.research > 5 && rewardDetails.research <= 10) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [research]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_MEDIUM, Const.REWARD_SIZE_MEDIUM, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Research_Medium, rewardDetails.research);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			} else {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [research]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_LARGE, Const.REWARD_SIZE_LARGE, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Research_Large, rewardDetails.research);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			}
		}
		
		// The Cost field here is fleetBadges, a different field from badges below; it maps to the
		// FleetBadges prefab at index 4.
		if(rewardDetails.fleetBadges>0)
		{
			if (mExtraFleetBadgeTrait != null) {
				{
					moltipliedReward++;
					if (moltipliedReward > 2) {
						pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
					}
					PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [fleetBadge]);
					PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
					PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
					PFB_reward.transform.parent = m_ptrRewards.transform;
					PFB_reward.transform.position = pos;
					PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.FleetBadge_Small, mExtraFleetBadgeTrait.earning);
					PFB_reward.layer = LayerMask.NameToLayer ("Default");
				}
			}
			// Same tiering as the other resources: 1 to 5 small, 6 to 10 medium, above 10 large.
			if (rewardDetails.fleetBadges <= 5) {			
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [fleetBadge]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_SMALL, Const.REWARD_SIZE_SMALL, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.FleetBadge_Small, rewardDetails.fleetBadges);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			} else if (rewardDetails.fleetBadges > 5 && rewardDetails.fleetBadges <= 10) {
				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [fleetBadge]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_MEDIUM, Const.REWARD_SIZE_MEDIUM, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.FleetBadge_Medium, rewardDetails.fleetBadges);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			} else {

				moltipliedReward++;
				if (moltipliedReward > 2) {
					pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
				}
				PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [fleetBadge]);
				PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_LARGE, Const.REWARD_SIZE_LARGE, PFB_reward.transform.localScale.z);
				PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
				PFB_reward.transform.parent = m_ptrRewards.transform;
				PFB_reward.transform.position = pos;
				PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.FleetBadge_Large, rewardDetails.fleetBadges);
				PFB_reward.layer = LayerMask.NameToLayer ("Default");
			}
		}
		
		// Badges have no trait pickup and no tiers. They always give one medium pickup from prefab
		// index 0 and are tagged ERewardType.Dilithium with the badges amount.
		if(rewardDetails.badges>0)
		{
			moltipliedReward++;
			if (moltipliedReward > 2) {
				pos = new Vector3 (UnityEngine.Random.Range (pos.x - 20f, pos.x + 20f), pos.y, pos.z);
			}
			PFB_reward = Utility.instantiateGameObjectFormBundle (null, m_pszRewards [dilithium]);
			PFB_reward.transform.localScale = new Vector3 (Const.REWARD_SIZE_MEDIUM, Const.REWARD_SIZE_MEDIUM, PFB_reward.transform.localScale.z);
			PFB_reward.GetComponent<BoxCollider> ().size = new Vector3 (1f, 1f, 1f);
			PFB_reward.transform.parent = m_ptrRewards.transform;
			PFB_reward.transform.position = pos;
			PFB_reward.AddComponent<Reward> ().SetRewardDetails (ERewardType.Dilithium, rewardDetails.badges);
			PFB_reward.layer = LayerMask.NameToLayer ("Default");
		}		
	}
	
	void DecreaseRewards(Cost rewardDetails)
	{

	}

	
	/// <summary>
	/// Builds the reward from a MiniGame configuration rather than from event data, then hands it
	/// to the same spawn path used by EVENT_GENERATE_REWARD.
	/// </summary>
	void GenerateRewardForSelfAsteroid(Vector3 self_pos)
	{
		// The string is only a lookup key passed to HashTableRetrieval; the MiniGame is built anew
		// from that table on every call.
		Hashtable data = HashTableRetrieval.GetHashTableFromStringCode("oc103-o1652");
		MiniGame asteroidMinigame = new MiniGame(data);
		// Only the first cost entry's recurringIncome is used, so the configuration must have at
		// least one entry or this indexing fails.
		Cost pperReward = asteroidMinigame.miniGamecost[0].recurringIncome;
		GenerateReward(pperReward, self_pos);
	}
	
	#region EVENT_HANDLERS

	/// <summary>
	/// Each AddListener here has a matching RemoveListener in UnRegisterEvents; adding an event in
	/// one place needs the same change in the other, or the handler stays reachable after Destroy.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_GENERATE_REWARD,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MULTITOUCH_TAP,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REWARD_TOUCHED,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START,this);		
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_GENERATE_SELFASTEROID_REWARD,this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GENERATE_REWARD,this);		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MULTITOUCH_TAP,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REWARD_TOUCHED,this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START,this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GENERATE_SELFASTEROID_REWARD,this);
	}

	/// <summary>
	/// Runs for every event this instance registered. Events with no case, or with an empty one,
	/// are ignored.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
			case EventId.EVENT_GENERATE_REWARD:
			{
				// The payload must be a Hashtable holding a Cost under "RewardDetails" and a
				// Vector3 under "hitobjectpos". Any other payload makes _data null or a cast fail,
				// and the exception is thrown before anything is spawned.
				Hashtable _data = data as Hashtable;
		
				Cost rewardDetails = (Cost)_data["RewardDetails"];
				Vector3 hitobjectpos = (Vector3)_data["hitobjectpos"];
				GenerateReward(rewardDetails, hitobjectpos);
			}break;
			case EventId.EVENT_GENERATE_SELFASTEROID_REWARD:
			{
				// The payload must be a boxed Vector3; any other type makes the unboxing cast
				// throw before any pickup is spawned.
				GenerateRewardForSelfAsteroid((Vector3)data);
			}break;
			case EventId.EVENT_REWARD_TOUCHED:
			{
			}break;
			case EventId.EVENT_TOUCH_START:
			{
				
			}break;
			case EventId.EVENT_TOUCH_END:
			{

			}break;
		}
	}
	#endregion EVENT_HANDLERS
}
