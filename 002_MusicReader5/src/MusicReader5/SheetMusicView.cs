/*
 * Layer that shows one page of an MFile as a centred sprite. setData stores the file and virtual
 * page, update fetches the page sprite at the layer's size and replaces the current child, and
 * clear empties the layer. Draw fetches the page again when its texture is gone.
 */
using Cocos2D;
using COMMON;
using MusicReader_Common.COMMON.UTILS;

namespace MusicReader5
{
    public class SheetMusicView : CCLayer
    {
        private static object updateLock = new object();
        public MFile file { get; set; }
        public int vpage { get; private set; }
        /// <summary>
        /// Real page number of the virtual page as mapped by the file, or -1 without a file.
        /// </summary>
        public int page { get
            {
                if(file == null)
                {
                    return -1;
                }
                return file.vPageToPage(vpage);
            }
        }

        public SheetMusicView(): base()
        {
            TouchEnabled = false;
        }
        public void setData(MFile file, int vpage)
        {
            DebugPrinter.printToConsole("SheetMusicView SetData");
            this.vpage = vpage;
            this.file = file;
        }
        public void update()
        {
            // A vpage of -1, as set by clear, empties the layer.
            if (vpage == -1)
            {
                if (Children != null)
                {
                    RemoveAllChildren();
                }
                return;
            }
            int width = (int)ContentSize.Width;
            int height = (int)ContentSize.Height;
            PageContent content = file.getPage(vpage, width, height, true, false);
            if (content == null || content.pageSprite == null)
            {
                DebugPrinter.printToConsole("Couldn't load page sprite.");
                return;
            }
            content.pageSprite.Position = new CCPoint(width / 2, height / 2);
            content.pageSprite.Visible = true;
            lock (updateLock)
            {
				// Verwijder alle sprites als er al eentje aangemaakt is
                if (Children != null)
                {
                    RemoveAllChildren();
                }
                // A sprite can have only one parent, so it is detached from any other view before
                // it is added here.
                if (content.pageSprite.Parent != null)
                {
                    content.pageSprite.Parent.RemoveChild(content.pageSprite);
                }
                content.pageSprite.ZOrder = 0;
                AddChild(content.pageSprite);
            }
        }

        public override void Draw()
        {
            // When the shown sprite's texture is no longer defined, the page is fetched and placed
            // again.
            if(Children != null && Children.count > 0 && (Children[0] is CCSprite) && ((CCSprite)Children[0]).Texture != null && !((CCSprite)Children[0]).Texture.IsTextureDefined)
            {
               // The page preparation on another thread may dispose this page while it is rebuilt here.
               try
               {
                   update();
               }
               catch (System.Exception e)
               {
                   DebugPrinter.printToConsole("SheetMusicView Draw:" + e.Message);
               }
            }
        }

        public void clear()
        {
            if (Children != null)
            {
                RemoveAllChildren();
            }
            file = null;
            vpage = -1;
        }
    }
}
