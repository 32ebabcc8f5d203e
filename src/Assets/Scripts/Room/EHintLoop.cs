/// <summary>
/// A hint loop's states, numbered 0 (None) to 3 (Completed) in declaration order.
/// </summary>
public enum EHintLoop
{
    None,
    Started,
    Running,
    Completed
}
