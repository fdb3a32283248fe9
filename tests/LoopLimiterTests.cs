using PeltaLix.Support;
using Xunit;

namespace PeltaLix.Tests {
  public class LoopLimiterTests {
    [Fact]
    public void Tick_ThrowsOnceTheCountPassesTheLimit() {
      // A limit of three allows three ticks, and the fourth throws.
      var limiter = new LoopLimiter(3);
      limiter.Tick();
      limiter.Tick();
      limiter.Tick();
      Assert.Throws<LoopLimiterException>(() => limiter.Tick());

      limiter.SetLimit(5);
      // Tick(n) counts n at once. Reaching the limit exactly is allowed, and one more throws.
      limiter.Tick(5);
      Assert.Throws<LoopLimiterException>(() => limiter.Tick(1));
    }
  }
}
