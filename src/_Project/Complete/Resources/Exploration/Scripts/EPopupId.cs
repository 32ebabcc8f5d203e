// OK popups of PopUp.CreateOKpopups by what they tell: not enough resources (26), not enough dilithium (27).
public enum EPopupId
{
	INSUFFICIENT_COST_FOR_SECTOR_EXPLORATION = 26,
	INSUFFICIENT_COST_FOR_SECTOR_EXPLORATION_SPEEDUP = 27,
}
