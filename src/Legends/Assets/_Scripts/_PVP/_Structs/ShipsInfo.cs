using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///<summary>
/// The PvP ship: loaded from the oc130 rows, carries its cards and officers, and the effects that the battle puts on it.
///</summary>
[Serializable]
public class ShipsInfo {

	//DataBase properties
	public string code = string.Empty;
	public string label = string.Empty;
	public string categoryCode = string.Empty;
	public string imageLinkCode = string.Empty;
	public string classification = string.Empty;
	public string uniqueID = string.Empty;
	public string belongsToGuild = string.Empty;
	public int GuildNumber;
	public bool isRare;
	public bool isReward;

	public int hitPoints;
	public int maxHitPoints;
	public int shieldValue;
	public int maxShieldValue;
	public int PassiveAttack;
	public int PassiveHealth;
	/// <summary>
	/// These keep the loaded passive values so RemovePassiveBonus can restore them.
	/// </summary>
	private int temp_PassiveAttack;
	private int temp_PassiveHealth;

	//Slots
	public int CardsSlotSize;
	public int MaxOfficersSlotSize;
	public int weaponslots;
	public int openslots;
	public List<int> CardLevels = new List<int>();
	public List<int> TempCardLevels = new List<int>();
	public List<CardsSlots> Slots = new List<CardsSlots>();

	//Deck
	public List<CardsInfo> selectedcards = new List<CardsInfo>();
	public List<CardsInfo> associatedCard = new List<CardsInfo>();
	public List<OfficerInfo> assignedOfficers = new List<OfficerInfo>();
	public int totalofficers;
	public bool cardsRemoved;

	//Fleet state
	public int Timestamp;
	public bool inRepair;
	public bool isFavourite;
	public int RepairCost;
	public Timer Repairtimer;
	[NonSerialized]
	public UILabel repairtimeText;

	//Combat
	[NonSerialized]
	public GameObject shipObject;
	[NonSerialized]
	public GameObject TargetShip;
	[NonSerialized]
	public GameObject attackership;
	[NonSerialized]
	public CardsInfo CardAssignedIncombat;
	[NonSerialized]
	public OfficerInfo officerAssignedInCombat;
	public bool isAlive = true;
	public bool isEmptyShip;
	public bool isAttacker;
	public bool Isclocked;
	private int m_ClockTurns;
	private int m_ShieldDisabledTurns;
	/// <summary>
	/// This holds the shield while it is disabled. Repairs during that time go here, capped at
	/// maxShieldValue.
	/// </summary>
	private int m_DisabledShieldValue;

	// per turn rates
	public int IncreaseRatePerTurn_Health;
	public int IncreaseRatePerTurn_Shield;
	public int DamageRatePerTurn_Health;
	public int DamageRatePerTurn_Shield;
	public int DecreaseDamageRate_health;
	public int DecreaseDamageRate_sheild;
	private int m_DecreaseDamageTurns_health;
	private int m_DecreaseDamageTurns_sheild;
	public int ExtraDamage;
	public int DodgeAllDamage;
	public Turn_Structure ReflectDamage;
	// no extra damage until a card gives some (the battle reads its amount each attack)
	public Turn_Structure ExtraDamageforcards = new Turn_Structure(0, string.Empty, 0);
	public List<Turn_Structure> ExtraAttackDamage = new List<Turn_Structure>();
	public List<Turn_Structure> HpDamagePerTurn = new List<Turn_Structure>();
	public List<Turn_Structure> ShieldDamagePerTurn = new List<Turn_Structure>();

	/// <summary>
	/// Loads the ship from the oc130 row.
	/// </summary>
	public ShipsInfo(Hashtable loadData) : this(loadData, false)
	{
	}

	/// <summary>
	/// Loads the ship from the oc130 row; with no row and _isEmpty, an empty slot of the fleet.
	/// </summary>
	public ShipsInfo(Hashtable loadData, bool _isEmpty) : this(loadData, _isEmpty, null)
	{
	}

	public ShipsInfo(Hashtable loadData, bool _isEmpty, string _uniqueID)
	{
		isEmptyShip = _isEmpty;
		// Without an ID a new GUID is made, so a ship keeps its identity across loads only if the
		// ID is passed in. With a null row the result is an empty, dead ship that has this ID.
		uniqueID = string.IsNullOrEmpty(_uniqueID) ? System.Guid.NewGuid().ToString() : _uniqueID;
		if (loadData == null)
		{
			isEmptyShip = true;
			isAlive = false;
			return;
		}
		code = Utility.GetString(loadData, "code");
		label = Utility.GetString(loadData, "label");
		categoryCode = Utility.GetString(loadData, "categoryCode");
		if (categoryCode.Length == 0)
		{
			categoryCode = Const.PVP_SHIPS_CATEGORY_CODE;
		}
		classification = Utility.GetString(loadData, "classification");
		imageLinkCode = Utility.GetString(loadData, "imageLink");
		// The part after the first dash is kept: "x-y" gives "y" and "x-y-z" gives "y". With no
		// dash the whole string stays.
		string[] imageLink = imageLinkCode.Split('-');
		if (imageLink.Length > 1)
		{
			imageLinkCode = imageLink[1];
		}
		belongsToGuild = Utility.GetString(loadData, "belongsToGuild");
		// The fallback is computed even when battleGroup is present, because arguments are
		// evaluated first.
		GuildNumber = Utility.GetInt(loadData, "battleGroup", GuildNumberFromCode(belongsToGuild));
		isRare = Utility.GetString(loadData, "israre") == "1";
		isReward = Utility.GetString(loadData, "isreward") == "1";

		maxHitPoints = Utility.GetInt(loadData, "hitPoints", 0);
		// Ships start with full hit points and shield.
		hitPoints = maxHitPoints;
		maxShieldValue = Utility.GetInt(loadData, "shieldValue", 0);
		shieldValue = maxShieldValue;
		PassiveAttack = Utility.GetInt(loadData, "passiveAttack", 0);
		PassiveHealth = Utility.GetInt(loadData, "passiveHealth", 0);
		temp_PassiveAttack = PassiveAttack;
		temp_PassiveHealth = PassiveHealth;
		RepairCost = Utility.GetInt(loadData, "repairCost", 0);

		// Read as "cards,officers": "6,3" gives 6 card slots and 3 officer slots. With no second
		// part there are 0 officer slots, which AssignOfficer treats as no limit.
		string[] slots = Utility.GetString(loadData, "maxCardSlots").Split(',');
		CardsSlotSize = slots.Length > 0 ? Utility.IntOf(slots[0], 0) : 0;
		MaxOfficersSlotSize = slots.Length > 1 ? Utility.IntOf(slots[1], 0) : 0;
		// Without weaponSlots, half the card slots rounded up: 5 slots give 3. The result never
		// exceeds CardsSlotSize.
		weaponslots = Utility.GetInt(loadData, "weaponSlots", Mathf.CeilToInt(CardsSlotSize / 2f));
		weaponslots = Mathf.Min(weaponslots, CardsSlotSize);

		// CardLevels always gets one entry per card slot. "2,,3" with 4 slots gives 2, 3, 1, 1,
		// since empty pieces are dropped first.
		string[] levels = Utility.GetString(loadData, "cardLevels").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < CardsSlotSize; i++)
		{
			int level = i < levels.Length ? Utility.IntOf(levels[i], 1) : 1;
			CardLevels.Add(PVP_MainDriver.ClampMinvalue(level, 1));
		}
		// This must come after CardLevels and weaponslots are set, because it builds from them.
		ResetSlots();
	}

	/// <summary>
	/// A copy of the ship for the battle: its data, cards and officers, with the combat state fresh.
	/// </summary>
	public ShipsInfo(ShipsInfo _struct)
	{
		// The lists are new, but the cards, officers and slots in them are the source's objects.
		// Combat state, per-turn effects and repair timer start fresh.
		if (_struct == null)
		{
			isEmptyShip = true;
			isAlive = false;
			return;
		}
		code = _struct.code;
		label = _struct.label;
		categoryCode = _struct.categoryCode;
		imageLinkCode = _struct.imageLinkCode;
		classification = _struct.classification;
		uniqueID = _struct.uniqueID;
		belongsToGuild = _struct.belongsToGuild;
		GuildNumber = _struct.GuildNumber;
		isRare = _struct.isRare;
		isReward = _struct.isReward;
		hitPoints = _struct.hitPoints;
		maxHitPoints = _struct.maxHitPoints;
		shieldValue = _struct.shieldValue;
		maxShieldValue = _struct.maxShieldValue;
		PassiveAttack = _struct.PassiveAttack;
		PassiveHealth = _struct.PassiveHealth;
		temp_PassiveAttack = _struct.temp_PassiveAttack;
		temp_PassiveHealth = _struct.temp_PassiveHealth;
		CardsSlotSize = _struct.CardsSlotSize;
		MaxOfficersSlotSize = _struct.MaxOfficersSlotSize;
		weaponslots = _struct.weaponslots;
		openslots = _struct.openslots;
		CardLevels = new List<int>(_struct.CardLevels);
		TempCardLevels = new List<int>(_struct.TempCardLevels);
		Slots = new List<CardsSlots>(_struct.Slots);
		selectedcards = new List<CardsInfo>(_struct.selectedcards);
		associatedCard = new List<CardsInfo>(_struct.associatedCard);
		assignedOfficers = new List<OfficerInfo>(_struct.assignedOfficers);
		totalofficers = _struct.totalofficers;
		Timestamp = _struct.Timestamp;
		inRepair = _struct.inRepair;
		isFavourite = _struct.isFavourite;
		RepairCost = _struct.RepairCost;
		isEmptyShip = _struct.isEmptyShip;
		// Only a real ship with hit points left is alive.
		isAlive = !_struct.isEmptyShip && _struct.hitPoints > 0;
	}

	static int GuildNumberFromCode(string guildCode)
	{
		if (string.IsNullOrEmpty(guildCode))
		{
			return 0;
		}
		// the battle group: the guild's place among MainDriver's guilds, counted from one
		string code = guildCode.Substring(guildCode.LastIndexOf('-') + 1);
		MainDriver driver = MainDriver.GetSharedInstance();
		if (driver != null && driver.Guild != null)
		{
			int index = driver.Guild.FindIndex(x => x.code == code);
			if (index >= 0)
			{
				return index + 1;
			}
		}
		// Without a matching guild or driver, the code is read as a number, else 0.
		return Utility.IntOf(code, 0);
	}

	/// <summary>
	/// Empties the card slots to the ship's levels: the first weaponslots take attack cards, the rest repair and defense cards.
	/// </summary>
	public void ResetSlots()
	{
		// TempCardLevels is a copy, so changing it leaves CardLevels as loaded.
		TempCardLevels = new List<int>(CardLevels);
		Slots = new List<CardsSlots>();
		openslots = 0;
		for (int i = 0; i < CardLevels.Count; i++)
		{
			// With 5 levels and weaponslots 3, slots 0 to 2 are Attack and 3 and 4 are Repair, so
			// openslots is 2.
			CardsInfo.CardType type = i < weaponslots ? CardsInfo.CardType.Attack : CardsInfo.CardType.Repair;
			Slots.Add(new CardsSlots(type, CardLevels[i], true));
			if (type != CardsInfo.CardType.Attack)
			{
				openslots++;
			}
		}
	}

	#region deck
	/// <summary>
	/// Assigns a card to the ship (the battle adds the ship's passive bonus itself); when saved (deck building), the card
	/// takes the bonus of the ship's officers and the level of its slot, and the session stores it with the ship.
	/// </summary>
	public void AssignCard(CardsInfo _card, bool _save = false)
	{
		if (_card == null)
		{
			return;
		}
		_card.currentship = this;
		if (_save)
		{
			_card.OfficersBonus = OfficersBonus();
			CardsSlots slot = Slots.Find(x => x.CardsInfo == _card);
			if (slot == null)
			{
				slot = Slots.Find(x => !x.Isempty && x.CardsInfo == null);
			}
			// If no slot is found, CardSlotLevelInShip keeps its earlier value.
			if (slot != null)
			{
				_card.CardSlotLevelInShip = slot.cardlevel;
			}
		}
		// The same object is listed once. A different card with the same code is still added.
		if (!selectedcards.Contains(_card))
		{
			selectedcards.Add(_card);
		}
		if (_save)
		{
			// a ship loaded from the session assigns its stored cards again: store only what the session lacks
			ArrayList stored = SessionList("CardsAssigned");
			// With two cards of this code on the ship and one stored, the card is stored. Calling
			// again then finds 2 stored and adds nothing. Nothing is stored when the session lacks
			// the ship.
			int assigned = selectedcards.FindAll(x => x.code == _card.code).Count;
			if (stored != null && Occurrences(stored, _card.code) < assigned)
			{
				SessionManager.SharedInstance().AddCardsToShip(this, _card);
			}
		}
	}

	/// <summary>
	/// The list (cards or officers) that the session keeps for this ship; null when the session does not hold the ship.
	/// </summary>
	ArrayList SessionList(string _key)
	{
		Hashtable ships = SessionManager.SharedInstance().GetAllShips();
		Hashtable ship = ships != null ? ships[uniqueID] as Hashtable : null;
		return ship != null ? ship[_key] as ArrayList : null;
	}

	static int Occurrences(ArrayList _list, string _code)
	{
		int count = 0;
		for (int i = 0; i < _list.Count; i++)
		{
			if (_list[i] != null && _list[i].ToString() == _code)
			{
				count++;
			}
		}
		return count;
	}

	public void AssignOfficer(OfficerInfo _officer, bool _save)
	{
		// An officer already on the ship, or a full ship, is left unchanged. MaxOfficersSlotSize 0
		// means no limit.
		if (_officer == null || assignedOfficers.Contains(_officer))
		{
			return;
		}
		if (MaxOfficersSlotSize > 0 && assignedOfficers.Count >= MaxOfficersSlotSize)
		{
			return;
		}
		if (_officer.assignedShip != null && _officer.assignedShip != this)
		{
			// An officer on another ship is taken off it first, which updates that ship's cards
			// and session.
			_officer.assignedShip.UnassignOfficer(_officer);
		}
		_officer.assignedShip = this;
		assignedOfficers.Add(_officer);
		totalofficers = assignedOfficers.Count;
		// Every selected card gets the new total. Only ApplyOfficersBonus on the card puts it on
		// the values.
		ApplyOfficersBonusToCards();
		if (_save)
		{
			ArrayList stored = SessionList("officersAssigned");
			if (stored != null && !stored.Contains(_officer.code))
			{
				SessionManager.SharedInstance().AddOfficer(this, _officer);
			}
		}
	}

	public void UnassignOfficer(OfficerInfo _officer)
	{
		// Remove returns false for an officer not on this ship, and then nothing changes.
		if (_officer == null || !assignedOfficers.Remove(_officer))
		{
			return;
		}
		_officer.assignedShip = null;
		totalofficers = assignedOfficers.Count;
		ApplyOfficersBonusToCards();
		if (SessionList("officersAssigned") != null)
		{
			SessionManager.SharedInstance().RemoveOfficer(this, _officer);
		}
	}

	int OfficersBonus()
	{
		int bonus = 0;
		for (int i = 0; i < assignedOfficers.Count; i++)
		{
			// The total is the sum of PassiveBonus: officers with 10 and 5 give 15.
			bonus += assignedOfficers[i].PassiveBonus;
		}
		return bonus;
	}

	void ApplyOfficersBonusToCards()
	{
		int bonus = OfficersBonus();
		for (int i = 0; i < selectedcards.Count; i++)
		{
			selectedcards[i].OfficersBonus = bonus;
		}
	}

	/// <summary>
	/// Takes the ship's passive bonus off its cards at the end of a battle.
	/// </summary>
	public void RemovePassiveBonus()
	{
		for (int i = 0; i < selectedcards.Count; i++)
		{
			selectedcards[i].CardReset();
		}
		PassiveAttack = temp_PassiveAttack;
		PassiveHealth = temp_PassiveHealth;
	}
	#endregion

	#region repair
	// the game's clock
	static int Now()
	{
		return TimerController.SharedInstance().GetTimeStamp();
	}

	/// <summary>
	/// Sends the ship to repair for _seconds; the label shows the time left.
	/// </summary>
	public void AddShiptorepair(int _seconds, UILabel _label)
	{
		inRepair = true;
		// Timestamp is the repair's end on the game clock, and the checks below read it in
		// seconds.
		Timestamp = Now() + _seconds;
		repairtimeText = _label;
		Repairtimer = TimerController.SharedInstance().AddTimer(_seconds, Const.NOTIFICATION_TYPE.NONE, null);
		// The ship is saved before the display, so a restart finds inRepair and Timestamp.
		SessionManager.SharedInstance().SaveShipInformation(this);
		SetRepairTime();
	}

	/// <summary>
	/// For a ship loaded in repair: finished when its time (Timestamp) has passed, else its timer runs for the rest.
	/// </summary>
	public void CheckShipHealth()
	{
		if (!inRepair)
		{
			return;
		}
		// Timestamp survives a restart where the timer does not, so a repair whose end has passed
		// finishes at once.
		int remaining = Timestamp - Now();
		if (remaining <= 0)
		{
			FinishRepair();
		}
		else
		{
			Repairtimer = TimerController.SharedInstance().AddTimer(remaining, Const.NOTIFICATION_TYPE.NONE, null);
		}
	}

	/// <summary>
	/// Shows the repair time left, and ends the repair when it is over.
	/// </summary>
	public void SetRepairTime()
	{
		if (!inRepair)
		{
			return;
		}
		int remaining = Timestamp - Now();
		if (Repairtimer != null)
		{
			// The timer's time left is read as milliseconds and rounded up: 1500 shows as 2 s.
			remaining = Mathf.CeilToInt((float)Repairtimer.GetTimeRemaining() / 1000f);
		}
		if (remaining <= 0)
		{
			FinishRepair();
			return;
		}
		if (repairtimeText != null)
		{
			// Shown as HH:MM:SS: 3725 s gives 01:02:05.
			repairtimeText.text = string.Format("{0:00}:{1:00}:{2:00}", remaining / 3600, (remaining / 60) % 60, remaining % 60);
		}
	}

	/// <summary>
	/// Ends the repair at once (the speed-up): the ship is whole again.
	/// </summary>
	public void RepairFullShip()
	{
		if (Repairtimer != null)
		{
			Repairtimer.Destroy();
		}
		FinishRepair();
	}

	void FinishRepair()
	{
		// A ship not in repair is still restored and saved, but it neither counts as repaired nor
		// notifies ShipSelection.
		bool wasInRepair = inRepair;
		inRepair = false;
		hitPoints = maxHitPoints;
		shieldValue = maxShieldValue;
		isAlive = true;
		Repairtimer = null;
		if (repairtimeText != null)
		{
			repairtimeText.text = string.Empty;
		}
		SessionManager.SharedInstance().SaveShipInformation(this);
		if (wasInRepair)
		{
			SessionManager.SharedInstance().ShipRepaired();
		}
		if (ShipRepair.ShipRepairInstance != null)
		{
			ShipRepair.ShipRepairInstance.ShipsUnderRepair.Remove(this);
		}
		if (wasInRepair && ShipSelection.m_AllShips != null && ShipSelection.m_AllShips.Contains(this))
		{
			ShipSelection.GetsharedInstance().ShipRepairCompleted(this);
		}
	}
	#endregion

	#region combat effects
	public void IncreaseHpValue(int _value)
	{
		// The cap is the larger of max and current, so healing never lowers a value above max: hp
		// 120, max 100, heal 10 stays 120.
		hitPoints = Mathf.Clamp(hitPoints + _value, 0, Mathf.Max(maxHitPoints, hitPoints));
	}

	public void IncreaseHpValueBypercentage(int _percentage)
	{
		// A percent of max, truncated: max 250 at 10% heals 25. A negative percent damages, down
		// to 0.
		IncreaseHpValue(maxHitPoints * _percentage / 100);
	}

	public void IncreaseSheildValue(int _value)
	{
		if (m_ShieldDisabledTurns > 0)
		{
			// While the shield is disabled, repairs go to the saved value, capped at max.
			m_DisabledShieldValue = Mathf.Min(m_DisabledShieldValue + _value, maxShieldValue);
			return;
		}
		shieldValue = Mathf.Clamp(shieldValue + _value, 0, Mathf.Max(maxShieldValue, shieldValue));
	}

	public void IncreaseSheildValueBypercentage(int _percentage)
	{
		IncreaseSheildValue(maxShieldValue * _percentage / 100);
	}

	/// <summary>
	/// For _turns the damage to the shield is cut by _percentage (0 turns: for the rest of the battle).
	/// </summary>
	public void ReduceDamgeIntake_Sheild(int _percentage, int _turns, string _code)
	{
		// Turns keep the longer of the old and new count. 0 turns sets int.MaxValue, which
		// ApplyRepeatableDamage never counts down.
		DecreaseDamageRate_sheild = PVP_MainDriver.Clampvalue(DecreaseDamageRate_sheild + _percentage, 100);
		m_DecreaseDamageTurns_sheild = _turns > 0 ? Mathf.Max(m_DecreaseDamageTurns_sheild, _turns) : int.MaxValue;
	}

	public void ReduceDamgeIntake_Health(int _percentage, int _turns, string _code)
	{
		DecreaseDamageRate_health = PVP_MainDriver.Clampvalue(DecreaseDamageRate_health + _percentage, 100);
		m_DecreaseDamageTurns_health = _turns > 0 ? Mathf.Max(m_DecreaseDamageTurns_health, _turns) : int.MaxValue;
	}

	public void AddPerTurnHpDamage(int _damage, int _turns, string _code)
	{
		// Each effect is a separate entry with its own turn count. The rate field is the running
		// sum.
		HpDamagePerTurn.Add(new Turn_Structure(_damage, _code, _turns));
		DamageRatePerTurn_Health += _damage;
	}

	public void AddPerTurnShieldDamage(int _damage, int _turns, string _code)
	{
		ShieldDamagePerTurn.Add(new Turn_Structure(_damage, _code, _turns));
		DamageRatePerTurn_Shield += _damage;
	}

	/// <summary>
	/// The ship takes _damage more from each hit for _turns.
	/// </summary>
	public void AddPerTurnExtraDamage(int _damage, int _turns, string _code)
	{
		ExtraAttackDamage.Add(new Turn_Structure(_damage, _code, _turns));
		ExtraDamage += _damage;
	}

	/// <summary>
	/// The ship's cards deal _percentage more damage for _turns.
	/// </summary>
	public void AddExtraDamgeforCards(int _turns, int _percentage)
	{
		// This replaces any earlier boost instead of adding to it.
		ExtraDamageforcards = new Turn_Structure(_percentage, string.Empty, _turns);
	}

	public void DodgeDamage(int _turns)
	{
		// The longer dodge wins.
		DodgeAllDamage = Mathf.Max(DodgeAllDamage, _turns);
	}

	/// <summary>
	/// The next hit is deflected entirely.
	/// </summary>
	public void DeflectDamage()
	{
		DodgeAllDamage = Mathf.Max(DodgeAllDamage, 1);
	}

	public void AddRefectDamage(int _turns, string _code)
	{
		// This replaces any reflect already on the ship.
		ReflectDamage = new Turn_Structure(0, _code, _turns);
	}

	/// <summary>
	/// Sends the damage of the card that hit this ship back to the ship that played it.
	/// </summary>
	public IEnumerator RefelectEnemyDamage()
	{
		// Nothing is sent back until the opponent and the card are both set.
		if (ReflectDamage == null || ReflectDamage._OpponentShip == null || ReflectDamage._card == null)
		{
			yield break;
		}
		ShipsInfo opponent = ReflectDamage._OpponentShip;
		// The damage sent back is the card's BaseDamage, read before the fields are cleared.
		int damage = ReflectDamage._card.BaseDamage;
		// Each reflected hit uses one turn. While turns remain, the opponent and card are cleared,
		// so the next hit has to set them again.
		ReflectDamage.numberofturns--;
		if (ReflectDamage.numberofturns <= 0)
		{
			ReflectDamage = null;
		}
		else
		{
			ReflectDamage._OpponentShip = null;
			ReflectDamage._card = null;
		}
		// The return hit lands one second later.
		yield return new WaitForSeconds(1.0f);
		opponent.TakeDamage(damage);
		PvPBattle.GetSharedInstance().UpdateHitPoints(opponent);
	}

	/// <summary>
	/// Damage goes to the shield first, the rest to the hit points.
	/// </summary>
	public void TakeDamage(int _damage)
	{
		// A dead ship, or zero or negative damage, changes nothing. Shield 30, hp 100, damage 50
		// gives shield 0 and hp 80.
		if (_damage <= 0 || !isAlive)
		{
			return;
		}
		int toShield = Mathf.Min(shieldValue, _damage);
		shieldValue -= toShield;
		hitPoints = Mathf.Max(0, hitPoints - (_damage - toShield));
	}

	public void ClockShip(int _turns)
	{
		Isclocked = true;
		// The longer cloak wins.
		m_ClockTurns = Mathf.Max(m_ClockTurns, _turns);
	}

	public void RemoveClock()
	{
		Isclocked = false;
		m_ClockTurns = 0;
	}

	/// <summary>
	/// The shield is down for _turns and comes back after.
	/// </summary>
	public void DisableSheild(int _turns)
	{
		// Only the first disable saves the shield. Disabling again while it is down adds turns
		// without saving 0 over the stored value.
		if (m_ShieldDisabledTurns <= 0)
		{
			m_DisabledShieldValue = shieldValue;
			shieldValue = 0;
		}
		m_ShieldDisabledTurns = Mathf.Max(m_ShieldDisabledTurns, _turns);
	}

	public void RemoveDecreaseattackAnimation()
	{
		RemoveEffect("DecreaseAttack");
	}

	public void RemoveImmuneDamageEffect()
	{
		RemoveEffect("ImmuneDamage");
		DodgeAllDamage = 0;
	}

	void RemoveEffect(string _name)
	{
		if (shipObject == null)
		{
			return;
		}
		for (int i = shipObject.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = shipObject.transform.GetChild(i);
			// Every child whose name starts with _name goes, so one call removes every copy of the
			// effect.
			if (child.name.StartsWith(_name))
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Fires this ship's attack card at a random living enemy ship (the auto-fire ability, each turn).
	/// </summary>
	public void ShootAtRandomShips()
	{
		if (!isAlive || CardAssignedIncombat == null)
		{
			return;
		}
		PvPBattle battle = PvPBattle.GetSharedInstance();
		List<ShipsInfo> enemies = battle.m_pszPlayerShipsInfo.Contains(this) ? battle.m_pszEnemyShipsInfo : battle.m_pszPlayerShipsInfo;
		// Cloaked, empty and dead ships cannot be picked.
		List<ShipsInfo> targets = enemies.FindAll(x => x != null && !x.isEmptyShip && x.isAlive && x.hitPoints > 0 && !x.Isclocked);
		if (targets.Count == 0)
		{
			return;
		}
		ShipsInfo target = targets[UnityEngine.Random.Range(0, targets.Count)];
		// Card damage plus the boost percent, truncated: BaseDamage 40 with 25% gives 40 +
		// 1000/100 = 50.
		int damage = CardAssignedIncombat.BaseDamage + (CardAssignedIncombat.BaseDamage * (ExtraDamageforcards != null ? ExtraDamageforcards.damageAmount : 0)) / 100;
		target.TakeDamage(damage);
		battle.UpdateHitPoints(target);
	}

	/// <summary>
	/// The effects that act each turn: damage and repair over time, and the turns of each effect counted down.
	/// </summary>
	public IEnumerator ApplyRepeatableDamage()
	{
		if (isEmptyShip || !isAlive)
		{
			yield break;
		}
		// This turn's damage includes entries on their last turn, which are removed after being
		// counted.
		int hpDamage = CountDown(HpDamagePerTurn);
		int shieldDamage = CountDown(ShieldDamagePerTurn);
		// The rates are recomputed from the entries that remain.
		DamageRatePerTurn_Health = Sum(HpDamagePerTurn);
		DamageRatePerTurn_Shield = Sum(ShieldDamagePerTurn);
		CountDown(ExtraAttackDamage);
		ExtraDamage = Sum(ExtraAttackDamage);
		if (shieldDamage > 0)
		{
			shieldValue = Mathf.Max(0, shieldValue - shieldDamage);
		}
		if (hpDamage > 0)
		{
			hitPoints = Mathf.Max(0, hitPoints - hpDamage);
		}
		if (IncreaseRatePerTurn_Health > 0)
		{
			IncreaseHpValue(IncreaseRatePerTurn_Health);
		}
		if (IncreaseRatePerTurn_Shield > 0)
		{
			IncreaseSheildValue(IncreaseRatePerTurn_Shield);
		}
		if (DodgeAllDamage > 0)
		{
			DodgeAllDamage--;
		}
		// Only a boost with an amount counts down. It lasts numberofturns turns and is then
		// replaced by an empty one.
		if (ExtraDamageforcards.damageAmount != 0 && --ExtraDamageforcards.numberofturns <= 0)
		{
			ExtraDamageforcards = new Turn_Structure(0, string.Empty, 0);
		}
		// int.MaxValue marks a reduction for the whole battle, so it is never counted down.
		if (m_DecreaseDamageTurns_health != int.MaxValue && m_DecreaseDamageTurns_health > 0 && --m_DecreaseDamageTurns_health == 0)
		{
			DecreaseDamageRate_health = 0;
		}
		if (m_DecreaseDamageTurns_sheild != int.MaxValue && m_DecreaseDamageTurns_sheild > 0 && --m_DecreaseDamageTurns_sheild == 0)
		{
			DecreaseDamageRate_sheild = 0;
		}
		if (Isclocked && m_ClockTurns > 0 && --m_ClockTurns == 0)
		{
			RemoveClock();
		}
		if (m_ShieldDisabledTurns > 0 && --m_ShieldDisabledTurns == 0)
		{
			// The shield comes back as the saved value, including any repairs made while it was
			// down.
			shieldValue = m_DisabledShieldValue;
		}
		// The pause and refresh happen only when hp or shield may have changed.
		if (hpDamage > 0 || shieldDamage > 0 || IncreaseRatePerTurn_Health > 0 || IncreaseRatePerTurn_Shield > 0)
		{
			yield return new WaitForSeconds(0.5f);
			PvPBattle.GetSharedInstance().UpdateHitPoints(this);
		}
	}

	static int CountDown(List<Turn_Structure> _list)
	{
		int total = 0;
		// The loop runs from the end so RemoveAt does not shift entries not yet visited. An entry
		// with 1 turn adds its damage once and is removed.
		for (int i = _list.Count - 1; i >= 0; i--)
		{
			total += _list[i].damageAmount;
			_list[i].numberofturns--;
			if (_list[i].numberofturns <= 0)
			{
				_list.RemoveAt(i);
			}
		}
		return total;
	}

	static int Sum(List<Turn_Structure> _list)
	{
		int total = 0;
		for (int i = 0; i < _list.Count; i++)
		{
			total += _list[i].damageAmount;
		}
		return total;
	}
	#endregion
}
