using UnityEngine;
using Xunit;
using static Game;

public class BlockTests
{
    [Fact]
    public void ABoxPushedIntoAHoleTakesItsMarkAlongThenIsRemovedAndFreesIt()
    {
        Load(Level("11111001/11011001", "00000002/31000000"));
        Assert.Equal((1, 0), (Mark(1, 1), Mark(2, 1)));
        Input.axes["Horizontal"] = 1;
        RunUntil(() => Box.transform.position.y < 0.5f, 6);
        Input.axes["Horizontal"] = 0;
        Assert.Equal((0, 1), (Mark(1, 1), Mark(2, 1)));

        Run(2.5f);
        Assert.Null(Box);
        Assert.Equal(0, Mark(2, 1));
    }

    [Fact]
    public void ALiftedBoxKeepsItsMarkUntilItRestsAtItsHeight()
    {
        Load(WithABox);
        Box.transform.position = new Vector3(4, 4, 2);
        Run(0.02f);
        Assert.Equal((1, 0), (Mark(1, 1), Mark(2, 1)));
        Run(1.5f);
        Assert.Equal((0, 1), (Mark(1, 1), Mark(2, 1)));
    }
}
