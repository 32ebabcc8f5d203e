// Stand-in for Stan's Assets' FB_APIResult: the answer of a Facebook request (success and response text).
public class FB_APIResult
{
    public FB_APIResult(bool succeeded, string responce)
    {
        IsSucceeded = succeeded;
        this.responce = responce;
    }

    public bool IsSucceeded { get; private set; }
    public string responce { get; private set; }
}
