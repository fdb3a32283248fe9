using System;
using System.Diagnostics;

namespace PeltaLix.Support {
  public class LoopLimiterException : Exception {
    public LoopLimiterException() : base() { }
  }

  public struct LoopLimiter {
    public LoopLimiter(uint limit) {
    }

    public void SetLimit(uint limit) {
    }

    [Conditional("LOOPLIMITER_ENABLE")]
    public void Tick() {
    }

    [Conditional("LOOPLIMITER_ENABLE")]
    public void Tick(uint amount) {
    }

    private void TimeOut() {
      throw new LoopLimiterException();
    }
  }
}
