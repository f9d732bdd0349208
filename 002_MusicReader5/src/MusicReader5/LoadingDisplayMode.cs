/*
 * Placeholder mode used before the game is initialized: it draws nothing and ignores next and
 * previous commands.
 */
using Cocos2D;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;
using System.Threading.Tasks;

namespace MusicReader5
{
	public class LoadingDisplayMode : DisplayMode
	{
		public static readonly DisplayMode instance = new LoadingDisplayMode();
		
		private LoadingDisplayMode ()
		{
		
		}
		
		public override void nextFullPage()
		{
			
		}
		public override void nextPage()
		{
			
		}
		
		public override void previousPage()
		{
			
		}
		
		public override async Task update()
		{
			
		}
		
		public override int getPageCountStep()
		{
			return 1;
		}

		/// <summary>
		/// Still clamps and records the page through the base, so a jump made while loading is
		/// kept.
		/// </summary>
		public override void toPage(int page)
		{
			base.toPage(page);
		}

		public override bool isTurnedHalf()
		{
			return false;
		}
	}
}
