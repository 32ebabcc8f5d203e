// Stand-in for Stan's Assets' GPAchievement: one Google Play Games achievement and its progress in steps.
public class GPAchievement
{
    public GPAchievement(string id, int totalSteps)
    {
        this.id = id;
        this.totalSteps = totalSteps;
    }

    public string id { get; private set; }
    public int currentSteps { get; internal set; }
    public int totalSteps { get; private set; }
}
