/*
 * Counts loop iterations and throws LoopLimiterException once the count passes the limit. Tick
 * calls compile away unless LOOPLIMITER_ENABLE is defined, so without that symbol the limiter does
 * nothing. SetLimit sets a new limit and restarts the count.
 */
using System;
using System.Diagnostics;

namespace PeltaLix.Support {
  public class LoopLimiterException : Exception {
    public LoopLimiterException() : base() { }
  }

  public struct LoopLimiter {
    public LoopLimiter(uint limit) {
      m_limit = limit;
      m_count = 0;
    }

    public void SetLimit(uint limit) {
      m_limit = limit;
      m_count = 0;
    }

    [Conditional("LOOPLIMITER_ENABLE")]
    public void Tick() {
      if (++m_count > m_limit) TimeOut();
    }

    [Conditional("LOOPLIMITER_ENABLE")]
    public void Tick(uint amount) {
      m_count += amount;
      if (m_count > m_limit) TimeOut();
    }

    private void TimeOut() {
      throw new LoopLimiterException();
    }

    private uint m_limit;
    private ulong m_count;
  }
}
