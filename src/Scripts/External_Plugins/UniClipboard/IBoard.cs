/// <summary>
/// Contract with two members: SetText takes a string, GetText returns one.
/// </summary>
interface IBoard
{
    void SetText(string str);
    string GetText();
}
