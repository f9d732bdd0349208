/*
 * Transparent touch layer over a page that reports taps, with its piece id and page, to the
 * browser UI. All instances are kept in a static list, so enableEdit can turn touch on for every
 * one of them while turning the main scene's touch off, and the reverse.
 */
using System.Collections.Generic;
using Cocos2D;
using COMMON;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5_DB;
using System.Threading.Tasks;
using System.Globalization;

namespace MusicReader5
{
    public class SettingView : CCLayer
    {
        private static List<SettingView> list = new List<SettingView>();
        private static object updateLock = new object();

        /// <summary>
        /// -1 means no data; setData fills these fields and clear resets them.
        /// </summary>
        private long piece_id = -1;
        private int page = -1;

        public SettingView() : base()
        {
            TouchEnabled = false;
            list.Add(this);
        }



        public static void enableEdit(bool on)
        {
            foreach(SettingView sv in list)
            {
                sv.TouchEnabled = on;
            }
            MainInterfaceScene.sharedInstance.TouchEnabled = !on;
        }
        public static bool hasEnableEdit()
        {
            foreach (SettingView sv in list)
            {
                if (sv.TouchEnabled)
                {
                    return true;
                }
            }
            return false;
        }

        public void setData(long piece_id, int page)
        {
            this.piece_id = piece_id;
            this.page = page;
        }

        public async Task update()
        {
            if(piece_id == -1)
            {
                return;
            }
            lock(updateLock)
            {
              
            }
        }

        public override void TouchesBegan(List<CCTouch> touches)
        {
        
                CCPoint location = ConvertTouchToNodeSpace(touches[0]);
                // Touches outside the layer are ignored. A tap at (150, 300) on a 300 by 600 layer
                // is sent as 0.5, 0.5, and invariant culture keeps the decimal point valid in
                // JavaScript.
                if (location.X < 0 || location.Y < 0 || location.X > ContentSize.Width || location.Y > ContentSize.Height)
                {
                    return;
                }
                double relativeX = location.X / ContentSize.Width;
                double relativeY = location.Y / ContentSize.Height;
                BrowserWindow.Instance().doJavascript("settingScreenTouched(" + piece_id + ", " + page + ", " + relativeX.ToString(CultureInfo.InvariantCulture) + ", " + relativeY.ToString(CultureInfo.InvariantCulture) + ");");
           
        }


        public void clear()
        {
            piece_id = -1;
            page = -1;
        }
    }
}
