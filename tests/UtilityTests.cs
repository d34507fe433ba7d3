/*
 * Checks each ease curve's endpoints and shape at sample points, and that Shuffle only reorders
 * the list.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void EaseCurvesRunFromZeroToOneWithTheirShape()
    {
        foreach (Utility.EaseType type in new[] { Utility.EaseType.None, Utility.EaseType.In, Utility.EaseType.InOut })
        {
            Assert.Equal(0, Utility.Ease(0, type));
            Assert.Equal(1, Utility.Ease(1, type));
        }
        Assert.Equal(0.25f, Utility.Ease(0.25f, Utility.EaseType.None));
        // In squares t: 0.5 × 0.5 = 0.25.
        Assert.Equal(0.25f, Utility.Ease(0.5f, Utility.EaseType.In));
        // 0.0625 × (3 − 0.5) = 0.15625, below the linear value of 0.25.
        Assert.True(Utility.Ease(0.25f, Utility.EaseType.InOut) < 0.25f);
        Assert.Equal(0.5f, Utility.Ease(0.5f, Utility.EaseType.InOut));
        Assert.True(Utility.Ease(0.75f, Utility.EaseType.InOut) > 0.75f);
    }

    [Fact]
    public void ShuffleKeepsEveryItem()
    {
        List<int> list = Enumerable.Range(0, 50).ToList();
        Utility.Shuffle<int>(list);
        // Sorting the shuffled list gives back 0 to 49, which proves Shuffle lost and duplicated
        // nothing.
        Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(i => i));
    }
}
