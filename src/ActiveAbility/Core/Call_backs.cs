/// <summary>
/// A callback repeated each turn for a number of turns (card and officer abilities).
/// </summary>
public delegate void Call_backs();
