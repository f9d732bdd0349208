/*
 * Serves as the main reading layer, holding three page views and turning keys, taps, swipes,
 * mouse-wheel scrolls and two-finger pinches into page turns, zooming, panning or crop changes. A
 * single shared instance is attached lazily to a shared scene. TouchesBegan, TouchesMoved and
 * TouchesEnded share the flags zoomed, wasZoomed, swipeDetected and hadMultipleTouches, so a
 * finger lifted after a pinch or swipe is not also read as a tap. In single-page, unturned display
 * mode a pinch edits the page crop; otherwise it scales and moves the views, and zoomEnd restores
 * scale 1 at the origin. Floating buttons for saving, reverting or editing the crop call zoomEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using MusicReader_Common.COMMON.UTILS;

namespace MusicReader5
{
	using Cocos2D;
    using COMMON.COMMON;
    using COMMON.FUNCTION;
    using COMMON.UI;
    using COMMON.VIEW.Elements;
    using System.Diagnostics;
    using Microsoft.Xna.Framework;

    public class MainInterfaceScene: CCLayerColor
	{
        /// <summary>
        /// The three page views, stacked with ZOrder 0, 1 and 2 and hidden when built; other code
        /// decides which ones are shown.
        /// </summary>
        public readonly MusicPageView[] views;

        /// <summary>
        /// Where a single-finger touch began, in view coordinates; TouchesMoved compares against it
        /// to detect a swipe.
        /// </summary>
        private CCPoint touchBegan=new CCPoint(0, 0);
        /// <summary>
        /// Set once more than one finger is down and cleared in TouchesEnded, so a leftover single
        /// finger after a pinch neither pans nor swipes.
        /// </summary>
        private bool blockSingleTouch;
        /// <summary>
        /// zoomed means a zoom or crop gesture is in progress; wasZoomed stays true after it until
        /// every finger is lifted, so that release is not taken as a tap.
        /// </summary>
        private bool zoomed;
        private bool wasZoomed;
        /// <summary>
        /// Last mouse-wheel total that Draw has seen; -1 means no reading has been taken yet.
        /// </summary>
        private int scrollValue=-1;
        private bool swipeDetected=false;
        private CCLayerButton cropSave;
        private CCLayerButton zoomRevert;
        private CCLayerButton editCrop;

        /// <summary>
        /// Measures the time between accepted foot-pedal keys; it is created on the first key press
        /// that gets that far.
        /// </summary>
        private Stopwatch stopwatch;
        private static readonly CCScene sharedScene = new CCScene();
        public static readonly MainInterfaceScene sharedInstance = new MainInterfaceScene();
        /// <summary>
        /// On first access adds the shared instance to the shared scene; later calls see a child
        /// and return the scene without adding it again.
        /// </summary>
        public static CCScene Scene
        {
            get
            {
                if (sharedScene.ChildrenCount > 0){
                    return sharedScene;

                }
                sharedScene.AddChild(sharedInstance);
                return sharedScene;
            }
        }

        /// <summary>
        /// Draw fills this rectangle with fillColor while it is not zero-sized; a border is drawn
        /// only when borderWidth is above 0 and borderColor is not white.
        /// </summary>
        public CCRect fillArea = CCRect.Zero;
        public CCColor4B fillColor = CCColor4B.Blue;
        public CCColor4B borderColor = CCColor4B.White;
        public int borderWidth=0;


        /// <summary>
        /// Holds a scheduled wheel zoom until it has run; while it is not null, Draw starts no
        /// further wheel zoom.
        /// </summary>
        private Action zoomTask;
        /// <summary>
        /// Crop size when the current crop pinch began; zero means none has been recorded, and
        /// isCropMode resets it whenever crop mode or zoom is off.
        /// </summary>
        private CCRect startCrop = CCRect.Zero;

        public MainInterfaceScene()
        {

            views=new[]{new MusicPageView(), new MusicPageView(), new MusicPageView()};
            views[0].ZOrder = 0;
            views[1].ZOrder = 1;
            views[2].ZOrder = 2;

            this.AddChild(views[0]);
            this.AddChild(views[1]);
            this.AddChild(views[2]);
            views[0].Visible = false;
            views[1].Visible = false;
            views[2].Visible = false;
            this.KeyboardEnabled = true;
            this.KeyboardMode = CCKeyboardMode.KEY_ALL;
            this.TouchMode = CCTouchMode.AllAtOnce;
            this.TouchEnabled = true;
            this.Color = CCColor3B.White;
            this.Opacity = 255;
            this.Visible = true;

            // The save button ends the zoom and keeps the crop change; the revert button ends it
            // and discards the change.
            cropSave = new CCLayerButton();
            configureButtonLayout(cropSave, "/images/png_icons/save.png", () =>
            {
                zoomEnd(true);
                wasZoomed = false;
            });

            zoomRevert = new CCLayerButton();
            configureButtonLayout(zoomRevert, "/images/png_icons/revert.png", () =>
            {
                zoomEnd(false);
                wasZoomed = false;
            });
            // Ends the zoom without saving, then opens the crop screen in the middle display of
            // the browser window.
            editCrop = new CCLayerButton();
            configureButtonLayout(editCrop, "/images/png_icons/edit.png", () =>
            {
                zoomEnd(false);
                wasZoomed = false;
                 BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_middle, "crop/screen.htm");
            });
        }

        /// <summary>
        /// Gives every zoom button the same semi-transparent background, its icon and click action;
        /// ZOrder 4000 puts it above the page views.
        /// </summary>
        private void configureButtonLayout(CCLayerButton button, string icon_file, Action action)
        {
            CCColor3B background = new CCColor3B(43,54,84);
            button.ForegroundColor = CCColor3B.White;
            button.Color = background;
            button.Opacity = 155;
            button.Visible = true;
            button.ZOrder = 4000;
            button.IconPath = icon_file;
            button.Action = action;
        }

        /// <summary>
        /// Puts the zoom buttons in a row along the top edge; each side is one fifteenth of the
        /// larger screen dimension. With 1920×1080, m is 128, ys is 952, and from a centre of 960
        /// the buttons sit at x 742.4 (revert), 896 (edit) and 1049.6 (save).
        /// </summary>
        public void enableZoomMenu()
        {
            int m = (int) Math.Max(ContentSize.Height, ContentSize.Width) / 15;
            float ys=this.ContentSize.Height-m;
            // The save button appears only in crop mode; each Parent check keeps a button from
            // being added twice.
            if(isCropMode() && cropSave.Parent==null)
            {
               
                cropSave.ChangeWidthAndHeight(m, m);
                cropSave.PositionX = (float)(contentArea().Size.Width / 2.0 + 0.7 * m);
                cropSave.PositionY = ys;
                this.AddChild(cropSave);
                
            }
            if (editCrop.Parent == null)
            {
                editCrop.ChangeWidthAndHeight(m, m);
                editCrop.PositionX = (float)(contentArea().Size.Width / 2.0 - 0.5 * m);
                editCrop.PositionY = ys;
                this.AddChild(editCrop);

            }
            if (zoomRevert.Parent == null)
            {
                zoomRevert.ChangeWidthAndHeight(m, m);
                    zoomRevert.PositionX = (float)(contentArea().Size.Width / 2.0 - 1.7 * m);
                    zoomRevert.PositionY = ys;
                    this.AddChild(zoomRevert);

            }
        }

        /// <summary>
        /// Uses whether the revert button is attached to decide if the menu is showing, then
        /// removes all three buttons together.
        /// </summary>
        public void hideZoomMenu()
        {
            if (zoomRevert.Parent != null)
            {
                cropSave.RemoveFromParent();
                zoomRevert.RemoveFromParent();
                editCrop.RemoveFromParent();
            }
        }

        public override void Draw()
        {
            base.Draw();

            //DISPLAY CROP
            if (!fillArea.Equals(CCRect.Zero))
            {
                CCDrawingPrimitives.Begin();
                CCDrawingPrimitives.DrawSolidRect(fillArea.UpperRight, fillArea.LowerLeft, fillColor);
                if (borderWidth > 0 && !borderColor.Equals(CCColor4B.White))
                {
                    CCDrawingPrimitives.DrawSolidRect(new CCPoint(fillArea.LowerLeft.X, fillArea.UpperRight.Y),
                        new CCPoint(fillArea.UpperRight.X, fillArea.UpperRight.Y - borderWidth), borderColor);
                    CCDrawingPrimitives.DrawSolidRect(new CCPoint(fillArea.LowerLeft.X, fillArea.LowerLeft.Y + borderWidth),
                        new CCPoint(fillArea.UpperRight.X, fillArea.LowerLeft.Y), borderColor);
                }
                CCDrawingPrimitives.End();
            }


            //Check for scroll event and handle zoom
            int scrollValue = Microsoft.Xna.Framework.Input.Mouse.GetState().ScrollWheelValue;
            if (scrollValue != this.scrollValue && zoomTask == null)
            {
                // The first reading only records the baseline, because there is no earlier total
                // to subtract.
                if (this.scrollValue != -1)
                {
                    //Handle mouse zoom
                    int zoomIncrement = scrollValue - this.scrollValue;
                    float zoom = zoomIncrement / 3;
                    Microsoft.Xna.Framework.Point point = Microsoft.Xna.Framework.Input.Mouse.GetState().Position;
                    // Scrolling back is handled only while already zoomed; a negative step at
                    // normal size is ignored.
                    if (zoomed || zoom > 0)
                    {
                        // The zoom runs on the main thread between a pause and a resume of the
                        // app, then clears zoomTask so the next wheel step can be handled.
                        zoomTask = () =>
                        {
                            AppControl.pause();
                            processZoom(zoom,
                            new CCPoint(point.X, this.ContentSize.Height - point.Y)
                            );
                            AppControl.resumeFor(AppControl.resumeTime);
                            zoomTask = null;
                        };

                        MainThreadScheduler.schedule(zoomTask);
                    }

                }    
                else{
                        AppControl.resumeFor(AppControl.resumeTime);
                    }
                this.scrollValue = scrollValue;
            }
        }

        /// <summary>
        /// Returns the screen area not covered by the browser menu: full width, starting at y 0,
        /// with the menu height taken off the top when the menu is shown, or when it is closing
        /// while still on top. If an exception is thrown it is logged and a zero rectangle is
        /// returned.
        /// </summary>
        public CCRect contentArea()
        {
            try
            {
                CCSize size = this.ContentSize;
                int y = 0;
                float height = size.Height;
                if (BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_menu))
                {
                    height -= BrowserWindow.Instance().getLocation(true).Size.Height;
                }
                else if (BrowserWindow.Instance().isCloseDisplayMode(AbstractBrowserWindow.display_menu))
                {
                    if (BrowserWindow.Instance().isVisibleOnTop())
                    {
                        height -= BrowserWindow.Instance().getLocation(AbstractBrowserWindow.display_menu, true).Size.Height;
                    }
                }
               
                return new CCRect(0, y, size.Width, height);
            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("contentArea:" + e.Message);
            }
            return default(CCRect);
        }

        /// <summary>
        /// Set on the first accepted press and cleared only in KeyReleased, so held-key repeats are
        /// ignored until the key is let go.
        /// </summary>
        private bool keyPressed = false;
        public override void KeyPressed(Keys key)
        {
            base.KeyPressed(key);

            if (keyPressed)
            {
                DebugPrinter.printToConsole("KEY PRESS BLOCKED1");
                return;
            }
            // Keys are ignored while the browser window is on top or a text view is being edited,
            // so typing does not turn pages.
            if (BrowserWindow.Instance().isVisibleOnTop()|| TextView.hasEnableEdit())
            {
                DebugPrinter.printToConsole("KEY PRESS BLOCKED2");
                return;
            }
            keyPressed = true;
            DebugPrinter.printToConsole("Key Pressed:" + key.ToString());
            
            // Escape and Back both open the menu, and the key then still goes to the handlers
            // below.
            if (key == Keys.Escape)
            {
                BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, null);
            }
            if (key == Keys.Back)
            {
                BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, null);
            }


            //Keyboard event handler
            if (ActionListener.keyboardEventReceived(key))
            {
                return;
            }

            // Milliseconds since the last accepted pedal key; it stays at MaxValue when there is
            // no running stopwatch, so the first press always passes.
            long blockTime = long.MaxValue;
            if (stopwatch == null)
            {
                stopwatch = new Stopwatch();
            }else if (stopwatch.IsRunning)
            {
                blockTime = stopwatch.ElapsedMilliseconds;
            }

            //Footpedal event handler
            int blockingTime = Settings.getInt(Settings.pedals_block_time_int, 300);
            // Debounce: with the default 300 ms, a key 200 ms after the last accepted one is
            // dropped and the stopwatch keeps running, so the next key is still timed from the
            // accepted one.
            if (blockTime > blockingTime)//Minimum time between events
            {
                stopwatch.Stop();
                // With 2 pedals, Left and Right join Up and Down as buttons 1 and 3; with any
                // other count, Left and Right become buttons 2 and 4.
                int pedalsMode = Settings.getInt(Settings.pedals_count_int, 2);

                int button = 0;
                if (key == Keys.PageUp || key == Keys.Up || (key == Keys.Left && pedalsMode == 2))
                {
                    button = 1;
                }
                else if (key == Keys.PageDown || key == Keys.Down || (key == Keys.Right && pedalsMode == 2))
                {
                    button = 3;
                }
                else if (key == Keys.Left)
                {
                    button = 2;
                }
                else if (key == Keys.Right)
                {
                    button = 4;
                }else if (key == Keys.Space)
                {
                    button = 5;

                }else if (key == Keys.Enter)
                {
                    button = 6;
                }

                if (button > 0)
                {
                    FootPedal.activateFootPedal(button);
                }
                
                // Restarting here means any key that passes the debounce restarts the timing, even
                // one that maps to no button.
                stopwatch.Reset();
                stopwatch.Start();
            }
        }

        public override void KeyReleased(Keys key)
        {
            DebugPrinter.printToConsole("Key Released:" + key.ToString());
            keyPressed = false;
        }

        private bool hadMultipleTouches = false;
        private bool zoomDisabled = false;
        public override void TouchesBegan(List<CCTouch> touches)
        {
            // Uses the application's current touches when it has any, because the list passed in
            // can be incomplete; the count decides between tap, swipe and pinch.
            AppControl.resumeFor(AppControl.resumeTime);
            //Corrects the touches array in case of iOS
            List<CCTouch> newTouches = CCApplication.SharedApplication.getCurrentTouches();

            if (newTouches.Count > 0)
            {
                touches = newTouches;
            }

            if (touches.Count > 1)
            {
                blockSingleTouch = true;
            }

            if (touches.Count > 2)
            {
                DebugPrinter.printToConsole("more than 3 touches");
            }

            if (touches.Count == 1)
            {
                // The swipe start point is recorded only for a single finger; a second finger sets
                // hadMultipleTouches, which stops swipes and taps for this gesture.
                touchBegan = touches[0].LocationInView;
            }
            hadMultipleTouches = touches.Count>1;
            swipeDetected = false;
            // The zoom-disabled setting is read again at each gesture start, so a settings change
            // applies to the next touch.
            zoomDisabled = Settings.getInt(Settings.zoom_disabled_int, 0) == 1;
            AppControl.resumeFor(AppControl.resumeTime);
        }
        public override void TouchesMoved(List<CCTouch> touches)
        {
            AppControl.resumeFor(AppControl.resumeTime);
            //Corrects the touches array in case of iOS
            List<CCTouch> newTouches = CCApplication.SharedApplication.getCurrentTouches();

            if (newTouches.Count > 0)
            {
                touches = newTouches;
            }

            if (touches.Count == 1)
            {
                if (blockSingleTouch)
                {
                    return;
                }

                // While zoomed, one finger edits instead of turning pages. In crop mode it moves
                // the crop of the visible view it started on; otherwise it pans every view by the
                // finger's movement.
                if (zoomed)
                {
                    CCTouch touch = touches[0];
                    foreach (MusicPageView pageView in views)
                    {
                        if (isCropMode())
                        {
                            float deltaY = touch.Location.Y - touch.PreviousLocation.Y;
                            float deltaX = touch.Location.X - touch.PreviousLocation.X;
                            if (pageView.Visible)
                            {
                                CCRect bounds = pageView.BoundingBox;
                                if (bounds.ContainsPoint(touch.PreviousLocation))
                                {
                                    pageView.moveCrop(deltaX, deltaY);
                                }
                            }
                        }
                        else
                        {
                            float viewPosY = pageView.Position.Y + (touch.Location.Y - touch.PreviousLocation.Y);
                            float viewPosX = pageView.Position.X + (touch.Location.X - touch.PreviousLocation.X);
                            pageView.SetPosition(viewPosX, viewPosY);
                        }
                    }
                }
                else
                {
                    CCPoint touchPos = touches[0].LocationInView;
                    float xDiff = touchPos.X - touchBegan.X;
                    float yDiff = touchPos.Y - touchBegan.Y;
                    // A swipe must travel a tenth of the larger screen dimension, e.g. 192 points
                    // on 1920×1080. It counts only once per gesture and only if one axis is more
                    // than twice the other.
                    float tolerance = Math.Max(ContentSize.Width, ContentSize.Height) / 10f;
                    if (!swipeDetected && CCPoint.Distance(touchPos, touchBegan) > tolerance && !hadMultipleTouches)
                    {
                        // Example: xDiff -250 and yDiff 100 give 125 > 100, a horizontal swipe to
                        // the left, so the next page. A 200/150 diagonal fails both tests, so no
                        // page turns and detection continues.
                        if (Math.Abs(xDiff) / 2 > Math.Abs(yDiff))
                        {
                            if (xDiff > 0)
                            {
                                DisplayMode.currentMode().previousPage();
                            }
                            else
                            {
                                DisplayMode.currentMode().nextPage();
                            }
                            swipeDetected = true;
                        }
                        else if (Math.Abs(yDiff) / 2 > Math.Abs(xDiff))
                        {
                            if (yDiff > 0)
                            {
                                DisplayMode.currentMode().previousPage();
                            }
                            else
                            {
                                DisplayMode.currentMode().nextPage();
                            }
                            swipeDetected = true;
                        }
                    }
                }
            }

            // Pinch: the zoom amount is the change in distance between the two fingers since the
            // last event, and the zoom centres on the midpoint between them.
            if (touches.Count == 2 && !zoomDisabled)
            {

                CCTouch firstTouch = touches[0];
                CCTouch secondTouch = touches[1];

                CCPoint point1 = this.ConvertToNodeSpace(firstTouch.Location);
                CCPoint point2 = this.ConvertToNodeSpace(secondTouch.Location);

                CCPoint prePoint1 = this.ConvertToNodeSpace(firstTouch.PreviousLocation);
                CCPoint prePoint2 = this.ConvertToNodeSpace(secondTouch.PreviousLocation);

                // new
                float ccDistance = (float) Math.Sqrt(Math.Pow((point1.X - point2.X), 2) + Math.Pow((point1.Y - point2.Y), 2));

                //old
                float ccDistance_Old = (float) Math.Sqrt(Math.Pow((prePoint1.X - prePoint2.X), 2) +
                                                   Math.Pow((prePoint1.Y - prePoint2.Y), 2));
                //change from old to new
                float dis = (ccDistance - ccDistance_Old);

                CCPoint center = new CCPoint((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
                processZoom(dis,center);
            }
        }

        /// <summary>
        /// Applies one zoom step to the visible page views. distanceDelta is multiplied by 0.001,
        /// so a 200-point pinch adds 0.2 to the scale. Growing toward scale 1 or back to the
        /// starting crop ends the zoom and returns at once, leaving any remaining views unchanged
        /// for this step.
        /// </summary>
        private void processZoom(float distanceDelta, CCPoint pinchCenter)
        {
            
            zoomDisabled = Settings.getInt(Settings.zoom_disabled_int, 0) == 1;
            if (zoomDisabled)
            {
                return;
            }
            DebugPrinter.printToConsole("processZoom");
            float factor = 0.001f;
            foreach (MusicPageView pageView in views)
            {
                // isCropMode is called while zoomed is still false at the start of a pinch, so it
                // clears startCrop and the first step records a new starting crop.
                if (isCropMode())
                {
                    if (pageView.Visible && pageView.BoundingBox.ContainsPoint(pinchCenter))
                    {
                        if (startCrop.Equals(CCRect.Zero))
                        {
                            pageView.setClippingMode(CCClipMode.None);
                            startCrop = pageView.getCurrentCrop();
                        }
                        pageView.changeCrop(distanceDelta, factor, pinchCenter);
                        zoomed = true;
                        wasZoomed = true;

                        CCRect currCrop = pageView.getCurrentCrop();
                        // Shrinking the crop back to at least 99% of its starting size in both
                        // dimensions ends the zoom without saving. Example: start 800×600, current
                        // 795×596, and 795 ≥ 792 and 596 ≥ 594, so the zoom ends.
                        if(currCrop.Size.Width >= startCrop.Size.Width* 0.99 && currCrop.Size.Height >= startCrop.Size.Height* 0.99)
                        {
                            zoomed = false;
                            MainThreadScheduler.schedule(() => zoomEnd(false));
                            return;

                        }
                    }
                }
                else
                {
                    if (pageView.Visible)
                    {
                        DebugPrinter.printToConsole("Old Scale:" + pageView.Scale.ToString() + "-" + pageView.Scale.ToString());
                        float newScale = pageView.Scale + distanceDelta * factor;
                        // Only scales above 1 are allowed; reaching 1 or below resets instead of
                        // shrinking the page.
                        if (newScale > 1)
                        {
                            // Moves the view so the pinch point stays in place. From scale 1 to
                            // 1.2, with the view at x 0, 1000 wide and the pinch at x 700, deltaX
                            // is 0.2 × (700 − 0 − 500) = 40, so the view moves to x −40.
                            float angle = newScale / pageView.Scale;
                            float deltaX = (angle - 1) * (pinchCenter.X - pageView.Position.X - pageView.ContentSize.Width / 2);
                            float deltaY = (angle - 1) * (pinchCenter.Y - pageView.Position.Y - pageView.ContentSize.Height / 2);
                            float positionX = pageView.Position.X - deltaX;
                            float positionY = pageView.Position.Y - deltaY;
                            pageView.Scale = newScale;
                            pageView.Position = new CCPoint(positionX, positionY);
                            zoomed = true;
                            wasZoomed = true;
                            DebugPrinter.printToConsole("New Scale:" + pageView.Scale.ToString());
                            DebugPrinter.printToConsole("New Size:" + pageView.ContentSizeInPixels.ToString());
                        }
                        else
                        {
                            MainThreadScheduler.schedule(() => zoomEnd(false));
                            return;
                        }


                    }

                }

            }
        }

        /// <summary>
        /// Leaves zoom mode. In crop mode, views[0]'s crop is confirmed only when saveChanges is
        /// true in one-page mode and is undone otherwise. Every view is then reset to scale 1 at
        /// the origin, and the display mode redraws the pages.
        /// </summary>
        public void zoomEnd(bool saveChanges)
        {
            zoomed = false;
            if (isCropMode())
            {
                if(saveChanges && DisplayMode.currentMode() is OnePageDisplayMode)
                {
                    views[0].confirmCrop();

                }
                else
                {
                    views[0].undoCrop();

                }
                
            }


            foreach (MusicPageView pageView in views)
            {
                CCNode view = pageView;
                view.Scale = 1;
                view.Position = new CCPoint(0, 0);
            }
            DisplayMode.currentMode().update();
        }

        public bool isZoomed()
        {
            return zoomed;
        }
        public override void TouchesCancelled(List<CCTouch> touches)
        {
        }

        /// <summary>
        /// Handles a lift as a tap only if no zoom, swipe, multi-finger gesture or drawing edit
        /// happened in this gesture. A tap in the top band as tall as the menu opens the menu;
        /// otherwise it follows a bookmark link or turns the page.
        /// </summary>
        public override void TouchesEnded(List<CCTouch> touches)
        {

            // While the browser window is on top, the method returns here and none of the gesture
            // flags below are cleared.
            if (BrowserWindow.Instance().isVisibleOnTop())
            {

                return;
            }
            DebugPrinter.printToConsole("Touch Ended");
            blockSingleTouch = false;
            DebugPrinter.printToConsole("Move Ended:" + touches.Count.ToString());
            base.TouchesEnded(touches);
            bool editMode = DrawingsView.hasEnableEdit();
            if (!zoomed && !wasZoomed && !swipeDetected && !hadMultipleTouches && !editMode)
            {
                DebugPrinter.printToConsole("Touch Ended1:" + touches[0].Location.ToString() + "-" + touches[0].LocationInView.ToString());
                float menuHeight = BrowserWindow.Instance().getLocation(true).Size.Height;
                // ContentSize.Height minus the touch's Y gives the distance from the top edge,
                // compared with the menu height.
                if (!BrowserWindow.Instance().isMode(AbstractBrowserWindow.display_menu) && ((this.ContentSize.Height - touches[0].Location.Y) < menuHeight))
                {
                    BrowserWindow.Instance().changeDisplayMode(AbstractBrowserWindow.display_menu, null);
                }
                else
                {
                    bool bookMarkTapped = false;
                    // The first view that handles the tap as a bookmark link stops the search, and
                    // then no page is turned.
                    foreach (MusicPageView musicpage in this.views)
                    {
                        if (musicpage.followBookmarkLink(touches[0]))
                        {
                            bookMarkTapped = true;
                            break;
                        }
                    }
                    if (!bookMarkTapped)
                    {
                        DebugPrinter.printToConsole("Touch Ended2:" + touches[0].Location.X.ToString() + "-" + this.ContentSize.ToString() + "-" + this.ContentSizeInPixels.ToString());
                        // A tap on the left half goes back a page and the right half goes forward.
                        // The comparison uses the point width, not the pixel width.
                        if (touches[0].Location.X < this.ContentSize.Width / 2)
                            DisplayMode.currentMode().previousPage();
                        else
                            DisplayMode.currentMode().nextPage();

                    }
                }
            }
            swipeDetected = false;
            // wasZoomed and hadMultipleTouches are cleared only after the last finger is up, so
            // lifting the fingers of a pinch one at a time cannot become a tap.
            if (CCApplication.SharedApplication.getCurrentTouches().Count == 0)
            {
                if (!zoomed)
                {
                    wasZoomed = false;
                }
                hadMultipleTouches = false;
              
            }
        }

        /// <summary>
        /// Keeps the crops of the first two views across a display-mode update by reading them
        /// first and setting them again after the update completes.
        /// </summary>
        private async void reloadView()
        {
            CCRect crop1 = views[0].getCurrentCrop();
            CCRect crop2 = views[1].getCurrentCrop();
            await DisplayMode.currentMode().update();
            views[0].setCrop(crop1);
            views[1].setCrop(crop2);
        }

        /// <summary>
        /// True only in one-page display mode when the page is not half turned. As a side effect,
        /// startCrop is cleared whenever crop mode is off or no zoom is in progress, so each pinch
        /// measures from its own starting crop.
        /// </summary>
        private bool isCropMode()
        {
            DisplayMode mode = DisplayMode.currentMode();
            bool res = mode is OnePageDisplayMode && !((OnePageDisplayMode)mode).halfTurned();
            if (!res || !zoomed)
            {
                startCrop = CCRect.Zero;
                
            }
            return res;
        }
    }
}
