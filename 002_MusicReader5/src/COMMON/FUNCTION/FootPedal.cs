using MusicReader_Common.COMMON.UTILS;
using MusicReader5;

namespace COMMON.FUNCTION
{
    /// <summary>
    /// Acts on a foot-pedal button (1 to 6) by running a page-navigation action on the main thread.
    /// </summary>
    public static class FootPedal
    {
        /// <summary>
        /// Buttons as MainInterfaceScene.KeyPressed numbers the keys: 1 up, 2 left, 3 down, 4 right,
        /// 5 space, 6 enter. With two pedals left and right turn back and forth like up and down;
        /// with more they go to the first and the last page. Space turns like down, enter makes a
        /// full turn (past a half turn).
        /// </summary>
        private static MyAction actionFor(int button)
        {
            bool twoPedals = Settings.getInt(Settings.pedals_count_int, 2) == 2;
            switch (button)
            {
                case 1:
                    return Actions.PagePrevious;
                case 2:
                    return twoPedals ? Actions.PagePrevious : Actions.PageFirst;
                case 3:
                case 5:
                    return Actions.PageNext;
                case 4:
                    return twoPedals ? Actions.PageNext : Actions.PageLast;
                case 6:
                    return Actions.PageNextFullTurn;
            }
            return null;
        }

        public static void activateFootPedal(int button)
        {
            MyAction action = actionFor(button);
            DebugPrinter.printToConsole("Foot Pedal " + button + ": " + (action == null ? "none" : action.name));
            if (action != null)
            {
                MainThreadScheduler.schedule(action.action);
            }
        }
    }
}
