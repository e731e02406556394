using Leap.Unity.Graphing;
using Xunit;

public class SlidingMaxTests {
  // Max is the largest of the last N values added; older ones fall off
  [Fact]
  public void maxOfTheLastValues() {
    var max = new SlidingMax(3);
    max.AddValue(9);
    max.AddValue(1);
    max.AddValue(2);
    Assert.Equal(9, max.Max);
    max.AddValue(1);
    Assert.Equal(2, max.Max);
  }
}
