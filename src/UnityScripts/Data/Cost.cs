/*
 * Bundles the resource and time amounts of one purchase or upgrade into a struct. It can be built
 * from a loaded Hashtable and turned back into one with the same keys. It supports field-by-field
 * equality, addition, subtraction and comparison. Time is held internally in units 60 times those
 * of the loaded data. The constructor multiplies by 60 and GetHashtable divides by 60.
 */
using UnityEngine;
using System.Collections;

public struct Cost
{
	public int badges;
	public int cheatCost;
	public int command;
	public int crew;
	public int crewCapacity;
	public int points;
	public int power;
	public int research;
	public int stime;
	public int time;
	public int upgrademaxcount;
	public int fleetBadges;
	
	/// <summary>
	/// Every key except fleetBadges must be present and hold an integer string, or this throws.
	/// fleetBadges falls back to 0 when absent.
	/// </summary>
	public Cost(Hashtable loadData)
	{
		badges = int.Parse(loadData["badges"].ToString());
		cheatCost = int.Parse(loadData["cheatCost"].ToString());
		
		command = int.Parse(loadData["command"].ToString());
		crew = int.Parse(loadData["crew"].ToString());
		crewCapacity = int.Parse(loadData["crewCapacity"].ToString());
		points = int.Parse(loadData["points"].ToString());
		power = int.Parse(loadData["power"].ToString());
		research = int.Parse(loadData["research"].ToString());
		
		stime= int.Parse(loadData["stime"].ToString());
		time = int.Parse(loadData["time"].ToString());
		// The loaded time is scaled by 60 before it is stored. For example, 5 becomes 300.
		// GetHashtable undoes this.
		time = time * 60;
		
		upgrademaxcount = int.Parse(loadData["upgrademaxcount"].ToString());
		fleetBadges = loadData.ContainsKey("fleetBadges") ? int.Parse(loadData["fleetBadges"].ToString()) : 0;
		
	}
	
	/// <summary>
	/// Built once, with every field set to 0. It has the same value as default(Cost), so Cost.zero
	/// == new Cost() is true.
	/// </summary>
	public static readonly Cost zero = zeroCost();
	
	private static Cost zeroCost()
	{
		Cost zero = new Cost();
		
		zero.badges 		= 0;
		zero.cheatCost 	= 0;
		zero.command 		= 0;
		zero.crew 		= 0;
		zero.crewCapacity 	= 0;
		zero.points 		= 0;
		zero.power 		= 0;
		zero.research 	= 0;
		zero.stime 		= 0;
		zero.time 		= 0;
		zero.upgrademaxcount 	= 0;
		zero.fleetBadges 		= 0;
		
		return zero;
	}
	
	/// <summary>
	/// Writes each field as a string under the key the constructor reads. So new
	/// Cost(c.GetHashtable()) gives back c whenever c.time is a multiple of 60. The division is
	/// integer division: a time of 90, for instance from subtracting two costs, is written as "1"
	/// and reloads as 60.
	/// </summary>
	public Hashtable GetHashtable()
	{
		Hashtable returnValue = new Hashtable();
		returnValue.Add("badges", this.badges.ToString());
		returnValue.Add("cheatCost", this.cheatCost.ToString());
		returnValue.Add("command", this.command.ToString());
		returnValue.Add("crew", this.crew.ToString());
		returnValue.Add("crewCapacity", this.crewCapacity.ToString());
		returnValue.Add("points", this.points.ToString());
		returnValue.Add("power", this.power.ToString());
		returnValue.Add("research", this.research.ToString());
		returnValue.Add("stime", this.stime.ToString());
		returnValue.Add("time", (this.time / 60).ToString());
		returnValue.Add("upgrademaxcount", this.upgrademaxcount.ToString());
		returnValue.Add("fleetBadges", this.fleetBadges.ToString());
		
		return returnValue;
	}
	
	/// <summary>
	/// Logs every field except fleetBadges. Labels and values run together with no separators, and
	/// time appears in its multiplied form.
	/// </summary>
	public void DebugLog()
	{
		Debug.Log("badges" + badges + "cheatCost" + cheatCost + "command" + command + "crew" + crew +
			"crewCapacity" + crewCapacity + "points" + points + "power" + power + "research" + research +
			"stime" + stime + "time" + time + "upgrademaxcount" + upgrademaxcount);
	}
	
	#region comparison operator overload
	
	/// <summary>
	/// Two costs are equal only when all twelve fields match.
	/// </summary>
	public static bool operator == (Cost lhs, Cost rhs)
	{
	     if (lhs.badges == rhs.badges &&
	         lhs.cheatCost == rhs.cheatCost &&
	         lhs.command == rhs.command &&
	         lhs.crew == rhs.crew &&
	         lhs.crewCapacity == rhs.crewCapacity &&
	         lhs.points == rhs.points &&
	         lhs.power == rhs.power &&
	         lhs.research == rhs.research &&
	         lhs.stime == rhs.stime &&
	         lhs.time == rhs.time &&
	         lhs.upgrademaxcount == rhs.upgrademaxcount &&
	         lhs.fleetBadges == rhs.fleetBadges)
		{
			return true;
		}
		
		return false;
	}
	
	public static bool operator != (Cost lhs, Cost rhs)
	{
		return !(lhs == rhs);
	}
	
	/// <summary>
	/// Adds field by field, time included in its multiplied form. Nothing is clamped.
	/// </summary>
	public static Cost operator + (Cost lhs, Cost rhs)
	{
		return new Cost()
		{
			badges = lhs.badges + rhs.badges,
			cheatCost = lhs.cheatCost + rhs.cheatCost,
			command = lhs.command + rhs.command,
			crew = lhs.crew + rhs.crew,
			crewCapacity = lhs.crewCapacity + rhs.crewCapacity,
			points = lhs.points + rhs.points,
			power = lhs.power + rhs.power,
			research = lhs.research + rhs.research,
			stime = lhs.stime + rhs.stime,
			time = lhs.time + rhs.time,
			upgrademaxcount = lhs.upgrademaxcount + rhs.upgrademaxcount,
			fleetBadges = lhs.fleetBadges + rhs.fleetBadges
		};
	}
	
	/// <summary>
	/// Subtracts field by field with no clamping. For example, power 10 minus power 25 gives -15,
	/// so a result can hold negative amounts.
	/// </summary>
	public static Cost operator - (Cost lhs, Cost rhs)
	{
		return new Cost()
		{
			badges = lhs.badges - rhs.badges,
			cheatCost = lhs.cheatCost - rhs.cheatCost,
			command = lhs.command - rhs.command,
			crew = lhs.crew - rhs.crew,
			crewCapacity = lhs.crewCapacity - rhs.crewCapacity,
			points = lhs.points - rhs.points,
			power = lhs.power - rhs.power,
			research = lhs.research - rhs.research,
			stime = lhs.stime - rhs.stime,
			time = lhs.time - rhs.time,
			upgrademaxcount = lhs.upgrademaxcount - rhs.upgrademaxcount,
			fleetBadges = lhs.fleetBadges - rhs.fleetBadges
		};
	}
	
	/// <summary>
	/// True only when every one of the twelve fields is strictly greater. A cost with power 5 and
	/// all else 0 is not greater than Cost.zero, because badges 0 &gt; 0 fails. Two costs can
	/// therefore be neither &lt;, &gt; nor ==.
	/// </summary>
	public static bool operator > (Cost lhs, Cost rhs)
	{
	     if (lhs.badges > rhs.badges &&
	         lhs.cheatCost > rhs.cheatCost &&
	         lhs.command > rhs.command &&
	         lhs.crew > rhs.crew &&
	         lhs.crewCapacity > rhs.crewCapacity &&
	         lhs.points > rhs.points &&
	         lhs.power > rhs.power &&
	         lhs.research > rhs.research &&
	         lhs.stime > rhs.stime &&
	         lhs.time > rhs.time &&
	         lhs.upgrademaxcount > rhs.upgrademaxcount &&
	         lhs.fleetBadges > rhs.fleetBadges)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Strict on every field, like &gt;. One equal field makes the whole result false.
	/// </summary>
	public static bool operator < (Cost lhs, Cost rhs)
	{
	     if (lhs.badges < rhs.badges &&
	         lhs.cheatCost < rhs.cheatCost &&
	         lhs.command < rhs.command &&
	         lhs.crew < rhs.crew &&
	         lhs.crewCapacity < rhs.crewCapacity &&
	         lhs.points < rhs.points &&
	         lhs.power < rhs.power &&
	         lhs.research < rhs.research &&
	         lhs.stime < rhs.stime &&
	         lhs.time < rhs.time &&
	         lhs.upgrademaxcount < rhs.upgrademaxcount &&
	         lhs.fleetBadges < rhs.fleetBadges)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Every field must be at least the other's. For example, power 10 vs 5 passes, but crew 2 vs 3
	/// makes the result false no matter what the other fields hold.
	/// </summary>
	public static bool operator >= (Cost lhs, Cost rhs)
	{
	     if (lhs.badges >= rhs.badges &&
	         lhs.cheatCost >= rhs.cheatCost &&
	         lhs.command >= rhs.command &&
	         lhs.crew >= rhs.crew &&
	         lhs.crewCapacity >= rhs.crewCapacity &&
	         lhs.points >= rhs.points &&
	         lhs.power >= rhs.power &&
	         lhs.research >= rhs.research &&
	         lhs.stime >= rhs.stime &&
	         lhs.time >= rhs.time &&
	         lhs.upgrademaxcount >= rhs.upgrademaxcount &&
	         lhs.fleetBadges >= rhs.fleetBadges)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Mirrors &gt;= field by field. !(a &gt;= b) does not imply a &lt;= b, because fields can
	/// differ in both directions.
	/// </summary>
	public static bool operator <= (Cost lhs, Cost rhs)
	{
	     if (lhs.badges <= rhs.badges &&
	         lhs.cheatCost <= rhs.cheatCost &&
	         lhs.command <= rhs.command &&
	         lhs.crew <= rhs.crew &&
	         lhs.crewCapacity <= rhs.crewCapacity &&
	         lhs.points <= rhs.points &&
	         lhs.power <= rhs.power &&
	         lhs.research <= rhs.research &&
	         lhs.stime <= rhs.stime &&
	         lhs.time <= rhs.time &&
	         lhs.upgrademaxcount <= rhs.upgrademaxcount &&
	         lhs.fleetBadges <= rhs.fleetBadges)
		{
			return true;
		}
		
		return false;
	}

	#endregion
}
