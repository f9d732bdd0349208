/*
 * Turns score pages on a per-page countdown and can keep a recording in step with the turns. start
 * arms a one-shot timer for the current page's delay. When it fires, TimerEnded moves to the next
 * page on the main thread and arms the timer for the new page. pause stores the seconds already
 * used so that resuming runs only the rest, and page delays come from the piece's page orders,
 * picked by display mode and half-page state, with -1 meaning no delay is known.
 */
using System;
using MusicReader5_DB;
using System.Threading;
using MusicReader_Common.COMMON.UTILS;
using MusicReader5;
using MusicReader_Common.MEDIA;

namespace COMMON.VIEW.DisplayMode.Controllers
{
	public class AutomaticPageTurn
	{
		public const int Infinite = -1;
		private static AutomaticPageTurn instance_ = null;
		private bool active = false;
		private Timer timer = null;
        private Boolean paused = false;
        /// <summary>
        /// Unix seconds when the current countdown began; on resume it is back-dated by
        /// timerElapsed so the elapsed time continues from the pause.
        /// </summary>
        private long timerStarted = 0;
        /// <summary>
        /// Seconds of the current page's delay already used, stored on pause and refreshed by
        /// getRemainingSeconds while running.
        /// </summary>
        private long timerElapsed;

		public static AutomaticPageTurn instance()
		{
			if (instance_ == null)
			{
				instance_ = new AutomaticPageTurn();
            }
			return instance_;
        }

        public void start()
		{
            // active is false when the current page has no known delay, so TimerEnded and
            // pageChange do nothing until start is called again.
            active = startTimer();
            (MusicReader5.DisplayMode.currentMode() as ScrollDisplayMode)?.StartScrolling();
            if (Settings.getInt(Settings.auto_page_turn_recording_autoplay, 0) == 1)
            {
                // A paused recording is resumed where it stopped instead of being moved to the
                // current page.
                if(MusicPlayer.getInstance().getState() == "Paused")
                {
                    MusicPlayer.getInstance().playPause();
                    return;
                }
                playRecordingFromCurrentPage();
            }
        }

        public void playRecordingFromCurrentPage()
        {
            MusicPlayer.getInstance().stop();
            MusicPlayer.getInstance().setPosition(getDelayTillCurrentPlace() * 1000);
            MusicPlayer.getInstance().playPause();
        }

        /// <summary>
        /// Adds up the delays of every page before the current one, with both halves where the mode
        /// splits pages, plus the current page's first half once it is turned half. For example, in
        /// half-page mode on page 3 with earlier delays 10+5 and 8+4 the total is 27, or 33 if page
        /// 3 is turned half with a first half of 6. Any unknown delay (-1) makes the result 0, so
        /// playback starts from the beginning.
        /// </summary>
        private int getDelayTillCurrentPlace()
        {
            long piece_id = PlayListManager.getCurrentFile().piece_id;
            MusicReader5.DisplayMode currentMode = MusicReader5.DisplayMode.currentMode();
            var pageorders = PageOrder.getPageOrderList(piece_id, true);
            var delayTotal = 0;

            for (int page = 0; page < currentMode.getPageNumber() - 1; page++)
            {
                PageOrder po = pageorders[page];
                var pageDelay = getPageDelay(piece_id, po, currentMode, false);
                if (pageDelay > -1)
                {
                    delayTotal += pageDelay;
                } else
                {
                    return 0;
                }
                if(currentMode is HalfPageDisplayMode || (currentMode is OnePageDisplayMode && PageTurn.hasHalfPageTurn(po)))
                {
                    var halfPageDelay = getPageDelay(piece_id, po, currentMode, true);
					if (halfPageDelay > -1)
					{
						delayTotal += halfPageDelay;
					}
					else
					{
						return 0;
					}
                }
            }
            if(currentMode is HalfPageDisplayMode || currentMode is OnePageDisplayMode)
            {
                if (currentMode.isTurnedHalf())
                {
                    var po = pageorders[currentMode.getPageNumber() - 1];
                    var halfPageDelay = getPageDelay(piece_id, po, currentMode, false);
                    if (halfPageDelay > -1)
					{
						delayTotal += halfPageDelay;
                    } else
                    {
                        return 0;
                    }
                }
            }
            return delayTotal;
        }

        public Boolean isRunning()
		{
            return active;
		}

		public int getRemainingSeconds()
		{
			var currentPageDelay = getCurrentPageDelay();
            if (!paused)
            {
                timerElapsed = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds() - timerStarted;
            }
			// When the page has no known delay (-1), remaining is negative and the result clamps
			// to 0.
			var remaining = currentPageDelay - timerElapsed;
			return Math.Max(0, (int)remaining);
		}

        public Boolean isPaused()
        {
            return paused;
        }

		public void stop()
		{
            active = false;
            paused = false;
            ((ScrollDisplayMode)ScrollDisplayMode.instance).PauseScrolling();
            if(timer != null)
            {
            	timer.Dispose();
                timer = null;
            }
            if (Settings.getInt(Settings.auto_page_turn_recording_autoplay, 0) == 1)
            {
                MusicPlayer.getInstance().stop();
            }
        }

        public void pageChange() {
            if (active)
            {
                // While paused, a new page only resets the used time, so a later resume runs the
                // new page's full delay.
                if (paused)
                {
                    timerElapsed = 0;
                } else {
					startTimer();
                }
            }
        }

		private Boolean startTimer()
		{
			var currentPageDelay = getCurrentPageDelay();
			// Resuming: with a delay of 20 paused after 7 seconds, the timer is set for 13000 ms
			// and timerStarted is set 7 seconds back. A delay that is not positive falls through
			// to the checks below.
			if (paused)
			{
                paused = false;
                if (currentPageDelay > 0)
                {
                    timer = new Timer(TimerEnded, null, (currentPageDelay - timerElapsed) * 1000, Timeout.Infinite);
                    timerStarted = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds() - timerElapsed;
                    return true;
                }
            }
			// A zero delay keeps turning active but schedules no turn for this page.
			if (currentPageDelay == 0)
			{
                if(timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                return true;
			}
            if (currentPageDelay > 0)
			{
                if(timer == null)
				{
					timer = new Timer(TimerEnded, null, 1000 * currentPageDelay, Timeout.Infinite);
                } else
                {
					timer.Change(1000 * currentPageDelay, Timeout.Infinite);
                }
                timerStarted = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
                timerElapsed = 0;
                return true;
            }
            // Only a negative delay, meaning none is known, gets here; callers store this false in
            // active.
            return false;
		}

		public void pause()
		{
			((ScrollDisplayMode)ScrollDisplayMode.instance).PauseScrolling();
			if (active) {
				if (timer != null)
				{
					timer.Dispose();
                    timer = null;
				}
                paused = true;
                timerElapsed = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds() - timerStarted;
            }
            if (Settings.getInt(Settings.auto_page_turn_recording_autoplay, 0) == 1)
            {
                if(MusicPlayer.getInstance().getState() == "Playing")
                {
                    MusicPlayer.getInstance().playPause();
                }
            }
		}

		private int getCurrentPageDelay()
		{
			long piece_id = PlayListManager.getCurrentFile().piece_id;
			MusicReader5.DisplayMode currentMode = MusicReader5.DisplayMode.currentMode();
			var po = PageOrder.getPageOrder(piece_id, currentMode.getPageNumber() - 1, true);
			var halfPageActive = currentMode.isTurnedHalf();
			return getPageDelay(piece_id, po, currentMode, halfPageActive);
		}

		private int getPageDelay(long piece_id, PageOrder po, MusicReader5.DisplayMode currentMode, Boolean halfPageActive)
		{
			if (po != null)
			{
				if (currentMode is HalfPageDisplayMode)
				{
					var viewHalf = po.getPageTurn(PageTurn.view_auto_half);
					if (halfPageActive)
					{
						return viewHalf.value_int2;
					}
					else
					{
						return viewHalf.value_int1;
					}
				}
				else if (currentMode is OnePageDisplayMode)
				{
					var viewOneAuto = po.getPageTurn(PageTurn.view_auto_one);
                    var oneDefault = po.getPageTurn(PageTurn.view_one);
					// The one-page half state is read from the global setting, then from a setting
					// whose key ends in the piece id, which falls back to the global value.
					var oneHalfState = Settings.getInt(Settings.displaymode_state_int + Settings.displaymode_one.ToString(), Settings.displaymode_one_state_pagedefined);
					oneHalfState = Settings.getInt(Settings.displaymode_state_int + Settings.displaymode_one.ToString() + piece_id, oneHalfState);
                    // The second value is used when the second half is showing, when the state
                    // forces a full page, or when the state leaves it to the page and the page is
                    // marked whole; otherwise the first value is used.
                    if (halfPageActive || oneHalfState == Settings.displaymode_one_state_full || (oneHalfState == Settings.displaymode_one_state_pagedefined && oneDefault.value_int1 == PageTurn.view_one_int1_whole))
                    {
						return viewOneAuto.value_int2;
					}
                    else
                    {
						return viewOneAuto.value_int1;
					}
                }
				else
				if (currentMode is TwoPageDisplayMode)
				{
					var viewTwoAuto = po.getPageTurn(PageTurn.view_auto_two);
					return viewTwoAuto.value_int2;
				}
            }
			return -1;
        }

        public void RestartTimer(object stateInfo)
		{
			if (active)
			{
				if (timer != null)
				{
					timer.Dispose();
                    timer = null;
                }
				startTimer();
            }
		}

        public void TimerEnded(object stateInfo)
		{
			if (active)
			{
				MusicReader5.DisplayMode currentMode = MusicReader5.DisplayMode.currentMode();
                // The timer callback runs off the main thread, so the page turn and the rearming
                // are scheduled onto it.
                MusicReader5.MainThreadScheduler.schedule(() => {
				    currentMode.nextPage();
				    active = startTimer();
                });
            }
        }
	}
}
