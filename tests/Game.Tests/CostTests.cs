/*
 * Checks that a Cost read from a row of string fields compares by value and adds field by field,
 * and that GetHashtable turns its time back into the row's unit.
 */
using System.Collections;
using Xunit;

public class CostTests
{
    static Hashtable Row(int power, int time)
    {
        return new Hashtable
        {
            ["badges"] = "1", ["cheatCost"] = "2", ["command"] = "3", ["crew"] = "4", ["crewCapacity"] = "5", ["points"] = "6",
            ["power"] = power.ToString(), ["research"] = "8", ["stime"] = "9", ["time"] = time.ToString(), ["upgrademaxcount"] = "10",
        };
    }

    [Fact]
    public void ACostIsReadFromAPlistRowComparedAndAdded()
    {
        Cost a = new Cost(Row(7, 2));
        // The row's time of 2 is expected as 120, sixty times the row's value; the sum's 180 is
        // written back as "3".
        Assert.Equal(120, a.time);
        Assert.Equal(0, a.fleetBadges);
        Assert.True(a == new Cost(Row(7, 2)));
        Assert.True(a != new Cost(Row(8, 2)));
        Cost sum = a + new Cost(Row(3, 1));
        Assert.Equal(10, sum.power);
        Assert.Equal(180, sum.time);
        Assert.Equal("3", sum.GetHashtable()["time"]);
    }
}
