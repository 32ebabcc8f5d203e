/// <summary>
/// Holds one turn's damage amount, card code and turn count; SetNumberOfTurns overwrites the count
/// given at construction.
/// </summary>
public class Turn_Structure
{
	public int damageAmount;
	public string cardCode;
	public int numberofturns;
	public CardsInfo _card;
	public ShipsInfo _OpponentShip;
	public Turn_Structure(int damage, string code, int turns)
	{
		damageAmount = damage;
		cardCode = code;
		numberofturns = turns;
	}
	public void SetNumberOfTurns(int a)
	{
		numberofturns = a;
	}
}
