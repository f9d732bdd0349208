// Acts on a foot-pedal button (1 to 6): issue 11 fills it. In the global namespace, the one both
// callers see (MainInterfaceScene in MusicReader5, MyAlteLorCallback in COMMON.FUNCTION).
using System;

public static class FootPedal
{
    public static void activateFootPedal(int button)
    {
        throw new NotImplementedException("issue 11: FootPedal.activateFootPedal");
    }
}
