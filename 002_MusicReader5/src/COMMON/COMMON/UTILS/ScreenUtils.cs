/*
 * Answers two-screen layout questions from two private flags. disableTwoScreen gates
 * hasTwoPortaitScreens and fillTwoScreens, while usesTwoScreens needs twoScreenEnabled together
 * with fillsTwoScreens.
 */
using System;
using System.Threading.Tasks;

namespace COMMON.COMMON.UTILS
{
    class ScreenUtils
    {
        static Boolean disableTwoScreen = false;
        static bool twoScreenEnabled = false;
        public static bool hasTwoPortaitScreens()
        {
            return !disableTwoScreen && false;
        }

        public async static Task fillTwoScreens()
        {
            if(!disableTwoScreen)
            {
                
            }
        }

        public static bool usesTwoScreens()
        {
            return twoScreenEnabled && fillsTwoScreens();
        }

        static bool fillsTwoScreens()
        {
            return false;
        }


    }
}
