/*
 * The account's service tiers as bit flags; User.HasService tests (stored & asked) == asked, so
 * several can be held at once (a paid account after its trial has Enabled and TrialEnded).
 */
using System;

namespace FreeBusyLib.Data
{
    [Flags]
    public enum ServiceLevel
    {
        None = 0,
        ProServiceEnabled = 1,
        ProServiceTrialStarted = 2,
        ProServiceTrialEnded = 4
    }
}
