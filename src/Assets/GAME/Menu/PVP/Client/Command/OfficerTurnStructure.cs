/// <summary>
/// Plain data holder for an officer's turn count, which can be set at construction, added to with
/// AddTurns, or zeroed with Reset.
/// </summary>
public class Officer_Turn_Structure {

    public bool Ability;
    public int numberofturns;
    public string AbilityCode;
    public CardsInfo.CardType CardType;
    public int Amount;

    public Officer_Turn_Structure(int turns) {
        numberofturns=turns;
    }

    public void AddTurns(int _numberofturns) {

        numberofturns += _numberofturns;

    }

    public void Reset() {
        numberofturns = 0;
    }
}
