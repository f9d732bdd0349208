/*
 * Draws freehand annotation strokes over one sheet-music page and lets the user add or erase them
 * by touch. The touch handlers build AnnStroke objects from points normalized to 0..1 of the
 * content size and call updateRenderTargets. That method groups the page's strokes by color alpha,
 * samples each stroke's control points as cubic Bézier curves, widens the samples into a triangle
 * bar, and renders each alpha group fully opaque into its own off-screen RenderTarget2D. Draw then
 * composites those targets in ascending alpha order, each faded by its own alpha, and adds an
 * optional metronome beat bar and a half-page fill. setData only stores identifiers, so update
 * must run before strokes appear, and a static list of instances lets enableEdit switch touch
 * input on every view at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Cocos2D;
using Microsoft.Xna.Framework;
using MusicReader5_DB;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Input;

namespace MusicReader5
{
    /// <summary>
    /// A CCLayer clipped by scissor to its own bounds. Touch input is off until enableEdit turns it
    /// on, and every instance registers itself in the static list when constructed.
    /// </summary>
    public class DrawingsView : CCLayer
    {
        /// <summary>
        /// -1 means no piece is loaded; update then shows an empty page, and every touch handler
        /// returns early.
        /// </summary>
        private long piece_id = -1;

        /// <summary>
        /// Page key used to load strokes and to create new ones. A negative value makes update show
        /// an empty page.
        /// </summary>
        private int ann_page = -1;
        /// <summary>
        /// Separate from ann_page. It is used for PageOrder lookups at page_number - 1 and is
        /// compared with the display mode's page number when deciding whether to draw the
        /// metronome.
        /// </summary>
        private int page_number = -1;
        /// <summary>
        /// -1 means the revision is not yet known. TouchesBegan then loads strokes before creating
        /// a new revision. setData resets it whenever the piece or page changes.
        /// </summary>
        private int currentRevisionNumber = -1;

        //visible part is non-rotated and is the part that appears in the App.
        //display mode mode (one-page vs. two-page) may change the size of the visible part
        private Dictionary<int, RenderTarget2D> renderTargets = new Dictionary<int, RenderTarget2D>();
        /// <summary>
        /// For each alpha key, holds the total control-point count last rendered into that key's
        /// target. When both the count and the target size are unchanged, updateRenderTargets skips
        /// redrawing that target.
        /// </summary>
        private Dictionary<int, int> pointCountDictionary = new Dictionary<int, int>();


        /// <summary>
        /// Strokes shown on the current page, in the order getCurrentStrokes returns them. The
        /// field is null until the first update, which Draw treats the same as an empty list.
        /// </summary>
        private List<AnnStroke> lines;
        /// <summary>
        /// Stroke being drawn by the active pen touch. It is also contained in lines, so
        /// updateRenderTargets renders it live while the finger moves.
        /// </summary>
        private AnnStroke currentStroke = null;
        /// <summary>
        /// Previous touch position in node space. CCPoint.Zero serves as the "unset" marker and is
        /// restored on touch end or cancel, so a real touch at exactly (0,0) is treated as unset.
        /// </summary>
        private CCPoint lastPoint = new CCPoint();

        private SymbolsView symbolsView;
        private TextView textView;

        /// <summary>
        /// Set when a touch sequence starts with two or more fingers. Until TouchesEnded clears it,
        /// moves and the end event go to MainInterfaceScene instead of drawing.
        /// </summary>
        private bool blockSingleTouch;
        /// <summary>
        /// Parse cache for color strings, so each distinct string goes through CCColor4B.Parse only
        /// once per view.
        /// </summary>
        Dictionary<string, CCColor4B> cachedColors = new Dictionary<string, CCColor4B>();

        /// <summary>
        /// DatabaseAccess time in ms of this view's last single-finger touch-down. It drives the
        /// 3000 ms new-revision gap, getLastTouchedView and the small-stroke filter window.
        /// </summary>
        private long last_touch_down;
        /// <summary>
        /// End of the window, in DatabaseAccess ms, during which endStroke deletes tiny strokes. It
        /// is set from filterFirstSmall in TouchesEnded.
        /// </summary>
        private long filter_small_till;

        /// <summary>
        /// Eraser width in pixels, taken from settings at each eraser touch-down. eraseLine removes
        /// points that lie within half this width of the finger's path.
        /// </summary>
        double lineWidth = 20;
        /// <summary>
        /// Applies to every registered view, not just one. Touch is set to AllAtOnce and switched
        /// on or off for all of them, and the main scene's touch is set to the opposite, so either
        /// the annotation layers or the main scene receive touches. editMenuActivated is true only
        /// when both flags are true.
        /// </summary>
        public static void enableEdit(Boolean on, Boolean menuActive = false)
        {
            editMenuActivated = (on && menuActive);
            foreach (DrawingsView dv in list)
            {
                dv.TouchMode = CCTouchMode.AllAtOnce;
                dv.TouchEnabled = on;
            }

            MainInterfaceScene.sharedInstance.TouchEnabled = !on;
        }

        /// <summary>
        /// Returns true as soon as any registered view has touch enabled, and false for an empty
        /// list.
        /// </summary>
        public static Boolean hasEnableEdit()
        {
            foreach (DrawingsView dv in list)
            {
                if (dv.TouchEnabled)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the attached view (Parent not null) with the largest last_touch_down. Views never
        /// touched keep 0, so they never beat the starting value of last_touch_ms.
        /// </summary>
        public static DrawingsView getLastTouchedView()
        {
            DrawingsView result = null;
            long last_touch_ms = 0;
            foreach (DrawingsView dv in list)
            {
                if (last_touch_ms < dv.last_touch_down && dv.Parent != null)
                {
                    last_touch_ms = dv.last_touch_down;
                    result = dv;
                }
            }
            // When no attached view has been touched yet, falls back to the first attached view in
            // registration order, or null if none is attached.
            if (result == null)
            {
                foreach (DrawingsView dv in list)
                {
                    if (dv.Parent != null)
                    {
                        return dv;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Every constructed view is added here, and nothing in this class removes one. The static
        /// helpers above iterate the whole list.
        /// </summary>
        private static List<DrawingsView> list = new List<DrawingsView>();
        /// <summary>
        /// Set by enableEdit to on &amp;&amp; menuActive.
        /// </summary>
        public static bool editMenuActivated = false;
        /// <summary>
        /// One-shot flag. The next TouchesEnded in pen mode consumes it and opens a 500 ms
        /// small-stroke filter window.
        /// </summary>
        public static bool filterFirstSmall = false;
        /// <summary>
        /// Annotation mode read from settings at touch-down. It stays fixed for the moves and end
        /// of the same touch.
        /// </summary>
        private int mode;

        /// <summary>
        /// BoundsWithScissor clips everything this layer draws to its bounds. Touch starts disabled
        /// until enableEdit is called.
        /// </summary>
        public DrawingsView(SymbolsView symbolsView, TextView textView)
            : base(CCClipMode.BoundsWithScissor)
        {
            this.symbolsView = symbolsView;
            this.textView = textView;
            this.TouchEnabled = false;

            list.Add(this);
        }

        /// <summary>
        /// Only stores the identifiers; strokes are loaded by update. Changing the piece or page
        /// sets the static cleanUpRevisions flag and marks the revision unknown (-1), so the next
        /// touch-down reloads strokes before creating a revision.
        /// </summary>
        public void setData(long piece_id, int page, int page_number)
        {
            if (this.page_number != page_number || this.piece_id != piece_id)
            {
                MusicReader5_DB.AnnStroke.cleanUpRevisions = true;
                currentRevisionNumber = -1;
            }


            DebugPrinter.printToConsole("DrawingsView SetData");
            this.piece_id = piece_id;

            this.ann_page = page;
            this.page_number = page_number;
        }

        public int getPage()
        {
            return this.ann_page;
        }

        /// <summary>
        /// Reloads strokes for the current page and re-renders the targets. Any exception is logged
        /// and swallowed, so a failure leaves the previous targets on screen.
        /// </summary>
        public void update()
        {
            try
            {
                double ms;
                
                ms = DrawingsView.GetCurrentMilli();
                
                // With no piece or page, lines becomes empty, so updateRenderTargets disposes
                // every alpha target.
                if (piece_id == -1 || ann_page < 0)
                {
                    lines = new List<AnnStroke>();

                    updateRenderTargets();
                    return;
                }

                updateStrokes();

                double ms2;
                ms2 = DrawingsView.GetCurrentMilli();

                DebugPrinter.printToConsole("DrawingView Update():" + (ms2 - ms));

                updateRenderTargets();
            }
            catch (Exception ex)
            {
                DebugPrinter.printToConsole("Error Update DrawingView" + ex.Message);
            }
        }

        /// <summary>
        /// The page's revision is taken from the first returned stroke. With no strokes it falls
        /// back to 1.
        /// </summary>
        private void updateStrokes()
        {
            lines = AnnStroke.getCurrentStrokes(piece_id, ann_page);
            currentRevisionNumber = 1;

            if (lines.Count > 0)
            {
                currentRevisionNumber = lines[0].revision;
            }
        }

        /// <summary>
        /// Rebuilds the off-screen targets from lines, one target per distinct alpha value. Stroke
        /// geometry is cached on each AnnStroke, and a target is redrawn only when its size or
        /// total point count changes. The caller's render targets and scissor rectangle are
        /// restored at the end whenever any target was drawn into.
        /// </summary>
        private void updateRenderTargets()
        {
            // Fixed at 1 here, so the divisions by scaling below and in getNewRenderTarget2D leave
            // coordinates and sizes unchanged.
            scaling = 1;
            // Number of samples per Bézier piece; each 4-point piece yields about 17 vertices.
            int segments = 16;

            

            // Strokes grouped by the alpha byte of their parsed color. For example, an alpha 128
            // highlighter and an alpha 255 pen end up in two separate groups and two separate
            // targets.
            Dictionary<int, List<AnnStroke>> listByAlpha = new Dictionary<int, List<AnnStroke>>();
            CCColor4B color = CCColor4B.Red;

            foreach (AnnStroke stroke in lines)
            {

                if (!cachedColors.TryGetValue(stroke.color, out color))
                {
                    color = CCColor4B.Parse(stroke.color);
                    cachedColors.Add(stroke.color, color);
                }



                // Only alpha decides the group; strokes of different RGB values with the same
                // alpha share a target.
                int key = color.A;


                List <AnnStroke > sameAlphaList = null;
                if (!listByAlpha.TryGetValue(key, out sameAlphaList))
                {
                    sameAlphaList = new List<AnnStroke>();
                    listByAlpha.Add(key, sameAlphaList);
                }
                sameAlphaList.Add(stroke);
            }

            bool fillRenderTagetWithBlack = false;
            // Saved before anything is drawn so the caller's render targets and scissor rectangle
            // can be restored after drawing into the off-screen targets.
            RenderTargetBinding[] originalRenderTargets = CCDrawManager.GraphicsDevice.GetRenderTargets();
            Microsoft.Xna.Framework.Rectangle originalScissorsRect = CCDrawManager.GraphicsDevice.ScissorRectangle;
            Microsoft.Xna.Framework.Rectangle scissorsRect = CCDrawManager.GraphicsDevice.ScissorRectangle;
            scissorsRect.Y = CCDrawManager.GraphicsDevice.PresentationParameters.Bounds.Height - scissorsRect.Y - scissorsRect.Height;

            //Remove outdated rendertargets
            List<int> removeKeys = new List<int>();
            // Targets for alpha values no longer present among the strokes are disposed. Their
            // pointCountDictionary entries stay in place.
            foreach (var k in renderTargets.Keys)
            {
                if (!listByAlpha.ContainsKey(k))
                {
                    removeKeys.Add(k);
                }
            }

            foreach (var key in removeKeys)
            {
                RenderTarget2D rt = null;
                renderTargets.TryGetValue(key, out rt);
                renderTargets.Remove(key);
                if (rt != null)
                {
                    rt.Dispose();
                }
            }


            //Create new rendertargets if necessary
            foreach (int key in listByAlpha.Keys)
            {
                List<AnnStroke> sameAlphaList = null;
                if (listByAlpha.TryGetValue(key, out sameAlphaList))
                {
                    List<VertexPositionColor> allVerticesList = new List<VertexPositionColor>();
                    int totalPointsCount = 0;

                    // Reversing the group and then inserting each stroke's vertices at index 0
                    // restores the original stroke order in allVerticesList. For strokes A, B, C
                    // the reversed order is C, B, A, and prepending each gives A, B, C.
                    sameAlphaList.Reverse();
                    foreach (AnnStroke stroke in sameAlphaList)
                    {
                        List<VertexPositionColor> verticesList = null;

                        // Control points are normalized to 0..1 of the content size;
                        // getParalelLines converts them to pixels later.
                        List<CCPoint> realControlPoints = stroke.getPoints();
                        totalPointsCount += realControlPoints.Count;

                        if (!cachedColors.TryGetValue(stroke.color, out color))
                        {
                            color = CCColor4B.Parse(stroke.color);
                            cachedColors.Add(stroke.color, color);
                        }

                        //All strokes where the alpha value is not 255(1.0) need to be rendered as a whole (not together with other strokes)
                        //Else there would be cut off areas where the strokes overlap.
                        //So set one strokes alpha value to 255(1.0) with the alpha value of the complete rendertarget to this value
                        //And remove the color calculation for display
                        color = new CCColor4B(color.R, color.G, color.B, 255);


                        // Stroke thickness is stored as a fraction of content height. For example,
                        // height 1000 and thickness 0.005 give 5 px.
                        float thickness = (float)(ContentSize.Height * stroke.thickness);
                        // Reuses geometry built on an earlier pass. endStroke and eraseLine clear
                        // this cache through cleanCache, and a failed draw clears it through
                        // setVerticesListCache(null).
                        if (stroke.getVerticesListCache() != null)
                        {
                            verticesList = stroke.getVerticesListCache();
                        }
                        else
                        {


                            // A stroke with fewer than two points cannot form a bar. The stroke
                            // still being drawn is skipped and kept; any other such stroke is
                            // deleted and dropped from lines.
                            if (realControlPoints.Count < 2)
                            {
                                if (stroke.Equals(currentStroke)){
                                    continue;
                                }
                                else {
                                    stroke.delete();
                                    lines.Remove(stroke);
                                    continue;
                                }
                            }

                            // Capacity estimate only: up to segments samples per control point.
                            List<CCPoint> points = new List<CCPoint>(realControlPoints.Count * segments);


                            int pointCount = realControlPoints.Count;
                            int lastConsideredPoint = 0;


                            // Control points form chained cubic pieces sharing endpoints: 0-3,
                            // 3-6, 6-9, and so on. With 7 points, i = 0 draws 0-3 and i = 3 draws
                            // 3-6. With 5 points only 0-3 is drawn and point 4 is appended
                            // straight by the tail loop. With 3 points no piece is drawn at all,
                            // and all three points are joined as straight lines.
                            for (int i = 0; i < pointCount - 3; i += 3)
                            {
                                List<Vector3> vertices = createCubicBezier((Vector3)realControlPoints[i], (Vector3)realControlPoints[i + 1], (Vector3)realControlPoints[i + 2], (Vector3)realControlPoints[i + 3], segments);
                                // When another piece follows (i + 6 < pointCount), the last sample
                                // is dropped because the next piece starts on that same point,
                                // which avoids a duplicate vertex.
                                if (i + 6 < pointCount)
                                {
                                    vertices.RemoveAt(vertices.Count - 1);
                                }
                                foreach (Vector3 vertex in vertices)
                                {
                                    points.Add(new CCPoint((float)(vertex.X / scaling), (float)(vertex.Y / scaling)));
                                }
                                // Marks the first control point not already covered, so the tail
                                // loop starts after the last full piece.
                                lastConsideredPoint = i + 4;
                            }

                            // Leftover control points beyond the last full 4-point piece are used
                            // directly as straight polyline vertices.
                            for (int i = lastConsideredPoint; i < pointCount; i++)
                            {
                                points.Add(new CCPoint( (float)( realControlPoints[i].X / scaling), (float)( realControlPoints[i].Y / scaling)));
                            }

                            
                            // Half-width of the bar in pixels. For example, thickness 5 gives
                            // ceil(4 / 2) = 2, so the edges sit 2 px on either side of the centre
                            // line.
                            float offSet = (float)Math.Ceiling((thickness - 1) / 2.0);
                            List<Vector3>[] ps_lines = getParalelLines(points, offSet); //get paralel lines to create a bar of width=thickness 
                            
                            List<Vector3> p1_lines = ps_lines[0];
                            List<Vector3> p2_lines = ps_lines[1];
                            verticesList = new List<VertexPositionColor>(p1_lines.Count * 3);
                            // Builds the triangles between the two offset edges using the color
                            // forced to alpha 255. The result is cached on the stroke for later
                            // passes.
                            FillBetweenLines(verticesList, p1_lines, p2_lines, color);
                            stroke.setVerticesListCache(verticesList);
                        }


                        // Geometry with fewer than three vertices forms no triangle and is left
                        // out.
                        if (verticesList.Count > 2)
                        {
                            allVerticesList.InsertRange(0, verticesList);
                        }
                    }

                    #region Init to correct rendering target

                    RenderTarget2D stencilRendering = null;
                    renderTargets.TryGetValue(key, out stencilRendering);


                    // The needed size is the full content size. A size change, for example after
                    // the display mode resizes the view, forces a new target.
                    CCSize neededSize = getRenderingTargetSize();
                    int neededWidth = (int)neededSize.Width;
                    int neededHeight = (int)neededSize.Height;

                    // An existing target of the wrong size is disposed and replaced. With the
                    // right size, a matching total point count means the content is already
                    // current. When the key is missing from pointCountDictionary, TryGetValue sets
                    // count to 0.
                    if (stencilRendering != null)
                    {
                        if (stencilRendering.Width != neededWidth || stencilRendering.Height != neededHeight)
                        {
                            renderTargets.Remove(key);
                            if (stencilRendering != null)
                            {
                                stencilRendering.Dispose();
                            }
                            stencilRendering = null;
                        }
                        else
                        {
                            int count = -1;
                            pointCountDictionary.TryGetValue(key, out count);
                            if (totalPointsCount == count)
                            {
                                continue; // no re-rendering is neccessary
                            }
                        }
                    }
                    if (stencilRendering == null)
                    {
                        stencilRendering = getNewRenderTarget2D((int)this.ContentSize.Width, (int)this.ContentSize.Height, RenderTargetUsage.PreserveContents);
                        renderTargets.Add(key, stencilRendering);
                    }


                    // The count is recorded before drawing, so it describes what this pass renders
                    // into the target.
                    pointCountDictionary.Remove(key);
                    pointCountDictionary.Add(key, totalPointsCount);


                    // Switches the device to this group's target and clears it to transparent. The
                    // flag makes the method restore the caller's targets at the end.
                    if (stencilRendering != null)
                    {
                        CCDrawManager.GraphicsDevice.SetRenderTarget(stencilRendering);
                        fillRenderTagetWithBlack = true;
                        CCDrawManager.GraphicsDevice.Clear(Color.Transparent);
                    }

                    #endregion
                    #region Draw Strokes to Rendertarget

                    bool renderEffectCreationSuccessfull = false;
                    try
                    {
                        // Vertex coordinates are pixels within the content size. The orthographic
                        // projection maps 0..viewport width and height onto the target, with y
                        // pointing up, and the triangle count is the vertex count / 3.
                        VertexPositionColor[] vertices = allVerticesList.ToArray();
                        BasicEffect basicEffect = new BasicEffect(CCDrawManager.GraphicsDevice);
                        basicEffect.VertexColorEnabled = true; 
                        basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, CCDrawManager.GraphicsDevice.Viewport.Width, 0, CCDrawManager.GraphicsDevice.Viewport.Height, 0, 1);
                        basicEffect.View = Matrix.Identity;
                        basicEffect.World = Matrix.Identity;
                        foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            basicEffect.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length / 3);
                        }
                        renderEffectCreationSuccessfull = true;
                    }
                    catch (Exception ex)
                    {

                        DebugPrinter.printToConsole("Error in DrawingView:" + ex.Message);
                    }
                    // If drawing threw, every stroke's vertex cache is dropped so the next pass
                    // rebuilds all geometry from control points.
                    if (!renderEffectCreationSuccessfull)
                    {
                        //we need to redraw the lines when PC goes into idle again
                        foreach (AnnStroke stroke in lines)
                        {
                            stroke.setVerticesListCache(null);
                        }

                    }
                }

                    #endregion
            }   

            // Runs on every pass, but only draws into the device when the metronome target has to
            // be created or resized.
            bool metronome = createMetronomeRenderTarget();

            // Both the alpha targets and the metronome target redirect the device, so either one
            // requires restoring the saved targets and scissor rectangle.
            if (fillRenderTagetWithBlack || metronome)
            {
                CCDrawManager.GraphicsDevice.SetRenderTargets(originalRenderTargets);
                CCDrawManager.GraphicsDevice.ScissorRectangle = originalScissorsRect;
            }


        }

        /// <summary>
        /// Composites the cached targets onto the screen: an optional half-page fill first, then
        /// the alpha layers, then the metronome bar, before base.Draw draws the children. It draws
        /// nothing of its own when there are no strokes and no on-screen beat.
        /// </summary>
        public override void Draw()
        {
            DisplayMode mode = DisplayMode.currentMode();

            // In half-page mode, fills part of the page with the scene's fill color. The split
            // height comes from the page's view_half turn value: the second half fills from the
            // split up to the top, the first half from the bottom up to the split.
            if (mode is HalfPageDisplayMode)
            {
                CCRect fillRect = MainInterfaceScene.sharedInstance.fillArea;
                if (!fillRect.Equals(CCRect.Zero))
                {
                    PageOrder po = PageOrder.getPageOrder(piece_id, page_number - 1, true);

                    // For example, value_double1 = 0.4 gives percent = 0.6, so the split lies at
                    // 60% of the content height, measured from the bottom.
                    double percent = 1 - po.getPageTurn(PageTurn.view_half).value_double1;

                    CCColor4B color = MainInterfaceScene.sharedInstance.fillColor;

                    CCPoint upperRight = new CCPoint(ContentSize.Width, (float)(percent * ContentSize.Height));
                    if (((HalfPageDisplayMode)mode).secondHalf)
                    {

                        CCPoint lowerLeft = new CCPoint(0, ContentSize.Height);
                        CCDrawingPrimitives.Begin();
                        CCDrawingPrimitives.DrawSolidRect(upperRight, lowerLeft, color);
                        CCDrawingPrimitives.End();
                    }
                    else
                    {
                        CCPoint lowerLeft = new CCPoint(0, 0);
                        CCDrawingPrimitives.Begin();
                        CCDrawingPrimitives.DrawSolidRect(upperRight, lowerLeft, color);
                        CCDrawingPrimitives.End();
                    }
                }
            }


            // With no strokes the method returns early unless the metronome beat is shown. In that
            // case base.Draw is skipped as well.
            if (lines == null  || lines.Count == 0)
            {
                if (!MusicReader_Common.MEDIA.Metronome.onScreenBeat())
                {
                    return;
                }
            }


            // Converts world boxes from Cocos coordinates (origin bottom-left) to device
            // coordinates (origin top-left) by subtracting MaxY from the back-buffer height. The
            // visible region is the overlap of this view's box with its parent's box.
            CCRect renderingTargetRect = new CCRect((int)WorldBoundingBox.MinX, CCDrawManager.GraphicsDevice.PresentationParameters.Bounds.Height - (int)WorldBoundingBox.MaxY, (int)WorldBoundingBox.Size.Width, (int)WorldBoundingBox.Size.Height);
            CCRect renderingSurfaceRect = new CCRect((int)this.Parent.WorldBoundingBox.MinX, CCDrawManager.GraphicsDevice.PresentationParameters.Bounds.Height - (int)this.Parent.WorldBoundingBox.MaxY, (int)this.Parent.WorldBoundingBox.Size.Width, (int)this.Parent.WorldBoundingBox.Size.Height);
            CCRect onScreenRect = renderingTargetRect.Intersection(renderingSurfaceRect);
            Microsoft.Xna.Framework.Rectangle renderingRect = new Microsoft.Xna.Framework.Rectangle((int)onScreenRect.MinX, (int)onScreenRect.MinY, (int)onScreenRect.Size.Width, (int)onScreenRect.Size.Height);

            if (this.renderTargets.Count > 0 || MusicReader_Common.MEDIA.Metronome.onScreenBeat())
            {
                GraphicsDevice device = CCDrawManager.GraphicsDevice;
                //Backup the original GraphicsDeviceStates
                BlendState origianlBlendState = device.BlendState;
                DepthStencilState originalDepthStencilState = device.DepthStencilState;
                RasterizerState originalRasterizerState = device.RasterizerState;
                SamplerState orignalSamplerState = device.SamplerStates[0];


                SpriteBatch spriteBatch = CCDrawManager.spriteBatch;

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);

                // Sorting the keys draws lower-alpha layers first, so fully opaque strokes (255)
                // end up on top.
                int[] intValues = renderTargets.Keys.ToArray();
                Array.Sort(intValues);
                foreach (var v in intValues)
                {
                    RenderTarget2D stencilRendering = null;

                    if (renderTargets.TryGetValue(v, out stencilRendering))
                    {


                        // The whole target is faded by its group's alpha. Strokes inside were
                        // drawn opaque, so overlapping strokes of one group do not darken where
                        // they cross.
                        float visibleAlpha = (float)v / 255f;

                        // Maps the on-screen part back into target pixels. For example, with an
                        // 800 px target, a view 800 px wide at x 100 and a parent clip starting at
                        // x 300, xpos = 800 * 200 / 800 = 200 and the width becomes 600.
                        float xpos = (int)(stencilRendering.Width * (onScreenRect.MinX - renderingTargetRect.MinX) / renderingTargetRect.Size.Width);
                        float ypos = (int)(stencilRendering.Height * (onScreenRect.MinY - renderingTargetRect.MinY) / renderingTargetRect.Size.Height);
                        float neededWidth = (int)(stencilRendering.Width * onScreenRect.Size.Width / renderingTargetRect.Size.Width);
                        float neededHeight = (int)(stencilRendering.Height * onScreenRect.Size.Height / renderingTargetRect.Size.Height);
                        Rectangle sourceRectangle = new Rectangle((int)xpos, (int)ypos, (int)neededWidth, (int)neededHeight);

                        //Draw!
                        spriteBatch.Draw(
                        stencilRendering,
                        renderingRect, //where it is drawn
                        sourceRectangle, //inner content
                        Microsoft.Xna.Framework.Color.White * visibleAlpha); //no color,  no rotation

                    }
                }
                // Draws a slice of the metronome bar for the current beat. With beats 4, beatNr 3
                // and width 800, the slice starts at x = 400 and is 200 px wide.
                if (MusicReader_Common.MEDIA.Metronome.onScreenBeat())
                {
                    int beats = MusicReader_Common.MEDIA.Metronome.getBeats();
                    int beatNr = MusicReader_Common.MEDIA.Metronome.getBeatNr();


                    int height = metronomeRenderTarget.Height;
                    int width = metronomeRenderTarget.Width;

                    Rectangle sourceRectangle = new Rectangle((beatNr-1) * width/beats, (int)onScreenRect.MinY, width/beats, height);

                    // In half-page mode the bar's y depends on the half being shown. For the
                    // second half it is the browser window's height when the display menu is
                    // active and 0 otherwise; for the first half it is the top of the on-screen
                    // rectangle.
                    if (mode.GetType() == typeof(HalfPageDisplayMode))
                    {
                        if (((HalfPageDisplayMode)mode).secondHalf)
                        {
                            if (BrowserWindow.Instance().isMode(COMMON.UI.AbstractBrowserWindow.display_menu))
                            {
                                sourceRectangle = new Rectangle((beatNr - 1) * width / beats, (int)BrowserWindow.Instance().getLocation(true).Size.Height, width / beats, height);
                            }
                            else
                            {
                                sourceRectangle = new Rectangle((beatNr - 1) * width / beats, 0, width / beats, height);
                            }
                        }
                        else
                        {
                            sourceRectangle = new Rectangle((beatNr - 1) * width / beats, (int)onScreenRect.MinY, width / beats, height);
                        }
                    }

                    

                    // The bar is skipped only in one-page mode, when the page is half-turned and
                    // this view shows the mode's current page.
                    if (!(mode.GetType() == typeof(OnePageDisplayMode) && ((OnePageDisplayMode)mode).halfTurned() == true && page_number == mode.getPageNumber()))
                    {
                        // The horizontal position adds the view's scaled left edge, the beat slice
                        // offset and the crop margin computed in createMetronomeRenderTarget. The
                        // source always starts at 0, because the target holds one solid color.
                        spriteBatch.Draw(
                        metronomeRenderTarget,
                        new Microsoft.Xna.Framework.Vector2(this.Scale * onScreenRect.MinX + sourceRectangle.X + metromeLeftMargin, sourceRectangle.Y),
                        new Rectangle(0, 0, sourceRectangle.Width, sourceRectangle.Height),
                        Color.White* 0.3137255f ); //no color,  no rotation
                    }
                    
                }



                spriteBatch.End();
                // Restores the device states saved before the SpriteBatch pass.
                device.BlendState = origianlBlendState;
                device.DepthStencilState = originalDepthStencilState;
                device.RasterizerState = originalRasterizerState;
                device.SamplerStates[0] = orignalSamplerState;
            }

            base.Draw();
        }

        private Microsoft.Xna.Framework.Rectangle convertToOnScreenArea(Microsoft.Xna.Framework.Rectangle inner, Microsoft.Xna.Framework.Rectangle scissorsArea)
        {
            int offset = 15;
            CCRect visibleRect = this.WorldBoundingBox;

            int x1f = Math.Max(scissorsArea.X, (int)visibleRect.Origin.X + inner.X - offset);
            int x2f = Math.Min((scissorsArea.X + scissorsArea.Width), (int)visibleRect.Origin.X + inner.X + inner.Width + offset);
            int y1f = Math.Max(scissorsArea.Y, (int)visibleRect.Origin.Y + inner.Y - offset);
            int y2f = Math.Min((scissorsArea.Y + scissorsArea.Height), (int)visibleRect.Origin.Y + inner.Y + inner.Height + offset);

            return new Microsoft.Xna.Framework.Rectangle((int)(x1f * Scale), (int)(y1f * Scale), (int)((x2f - x1f) * Scale), (int)((y2f - y1f) * Scale));

        }

        /// <summary>
        /// Target size is the unscaled content size in points, truncated to int by callers.
        /// </summary>
        private CCSize getRenderingTargetSize()
        {
            return new CCSize(ContentSize.Width, ContentSize.Height);
        }

      

        /// <summary>
        /// Divides by scaling (currently 1). The target uses the back buffer's format and no depth
        /// buffer, and RenderTargetUsage is passed through from the caller.
        /// </summary>
        private RenderTarget2D getNewRenderTarget2D(int w, int h, RenderTargetUsage usage)
        {
            int neededWidth = (int)(w / scaling);
            int neededHeight = (int)(h / scaling);

            return new RenderTarget2D(CCDrawManager.GraphicsDevice, neededWidth,
                             neededHeight, false,
                             CCDrawManager.GraphicsDevice.PresentationParameters.BackBufferFormat,
                             DepthFormat.None, 0, usage);
        }

        /// <summary>
        /// Rounds to the nearer power of two, with ties going up. For example, 5 gives 4 because 8
        /// - 5 = 3 exceeds 5 - 4 = 1, and 6 gives 8. Zero gives 1.
        /// </summary>
        public int RoundToNextPowerOfTwo(int a)
        {
            int next = CeilToNextPowerOfTwo(a);
            int prev = next >> 1;
            if (next - a > a - prev)
                return prev;

            return next;
        }

            /// <summary>
            /// Halves n until it reaches 1, doubling res each time, so res becomes the highest
            /// power of two not above number. When number is not itself that power, it doubles once
            /// more. For example, 5 gives 4 and then 8, and 8 stays 8. Zero and negative numbers
            /// return 2, and 1 returns 1.
            /// </summary>
            public int CeilToNextPowerOfTwo(int number)
        {
            int n = number;

            int res = 1;
            while (n > 1)
            {
                n >>= 1;
                res <<= 1;
            }

            //Check if number is power of two
            if (res != number)
                res <<= 1;

            return res;
        }

        /// <summary>
        /// Samples one cubic Bézier piece at t = 0, 1/segments, 2/segments, and so on. Only X and Y
        /// are evaluated and Z is set to 0. Because t accumulates a float step, rounding decides
        /// whether the sample at exactly t = 1 is included.
        /// </summary>
        public static List<Vector3> createCubicBezier(Vector3 origin, Vector3 control1, Vector3 control2, Vector3 destination, int segments)
        {
            List<Vector3> vertices = new List<Vector3>(segments + 1);
            float ax = origin.X;
            float bx = control1.X;
            float cx = control2.X;
            float dx = destination.X;

            float ay = origin.Y;
            float by = control1.Y;
            float cy = control2.Y;
            float dy = destination.Y;

            float step = 1.0f / segments;
            for (float t = 0; t <= 1; t += step)
            {
                //The weight is _included in cubicBezier!!
                float x = CCSplineMath.CubicBezier(ax, bx, cx, dx, t);
                float y = CCSplineMath.CubicBezier(ay, by, cy, dy, t);

                vertices.Add(new Vector3(x, y, 0));
            }
            return vertices;
        }


        /// <summary>
        /// Squared 2D distance, with Z ignored. It avoids a square root when only comparisons are
        /// needed.
        /// </summary>
        public static float DistancePOW2(Vector3 p1, Vector3 p2)
        {
            return ((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Returns two edge polylines offset by offsetPixels on either side of the stroke. The
        /// input points are normalized and are scaled to pixels by the content size first. Each
        /// segment yields a perpendicular pair at its start point, and the last segment adds one
        /// more pair at the end point, so n points give n entries per edge.
        /// </summary>
        public List<Vector3>[] getParalelLines(List<CCPoint> linePoints_all, float offsetPixels)
        {
            List<CCLine> result = new List<CCLine>();
            int len = linePoints_all.Count;
            for (int i = 1; i < len; i++)
            {
                CCPoint p1 = linePoints_all[i - 1];
                CCPoint p2 = linePoints_all[i];

                float p1_x = (float)(p1.X * ContentSize.Width);
                float p2_x = (float)(p2.X * ContentSize.Width);
                float p1_y = (float)(p1.Y * ContentSize.Height);
                float p2_y = (float)(p2.Y * ContentSize.Height);

                float deltax_y = p1_y - p2_y;

                float oppositeFixed = p1_x - p2_x;
                float oppositeChangeable = p2_y - p1_y;

                float hypotenuse = (float)Math.Sqrt(oppositeFixed * oppositeFixed + deltax_y * deltax_y);

                // The unit normal of segment p1-p2 is (p2y - p1y, p1x - p2x) / length. For a
                // horizontal segment from (0,0) to (10,0) with offset 2 this gives delta (0, -2),
                // so the edge points are (0,-2) and (0,2).
                float deltax_neu = offsetPixels * oppositeChangeable / hypotenuse;
                float deltay_neu = offsetPixels * oppositeFixed / hypotenuse; //air-border * sin(90 - angle);

                result.Add(new CCLine(new CCPoint(p1_x + deltax_neu, p1_y + deltay_neu), new CCPoint(p1_x - deltax_neu, p1_y - deltay_neu)));
                if (i == len - 1)
                {
                    result.Add(new CCLine(new CCPoint(p2_x + deltax_neu, p2_y + deltay_neu), new CCPoint(p2_x - deltax_neu, p2_y - deltay_neu)));
                }

            }

            // list1 collects the "+delta" side and list2 the "-delta" side, matching the order of
            // the CCLine endpoints.
            List<Vector3>[] resultVertexArrays = new List<Vector3>[2];
            resultVertexArrays[0] = new List<Vector3>(linePoints_all.Count * 2);
            resultVertexArrays[1] = new List<Vector3>(linePoints_all.Count * 2);
            List<Vector3> list1 = resultVertexArrays[0];
            List<Vector3> list2 = resultVertexArrays[1];


            int resultCount = result.Count;
            for (int i = 0; i < resultCount; i++)
            {
                CCLine line = result[i];
                list1.Add(new Vector3(line.p1.X, line.p1.Y, 0.0f));
                list2.Add(new Vector3(line.p2.X, line.p2.Y, 0.0f));
            }

            return resultVertexArrays;
        }
        /// <summary>
        /// Writes both segments as lines Ax + By = C and solves for the crossing with Cramer's
        /// rule. A zero determinant (parallel or collinear lines) returns false.
        /// </summary>
        public static bool doLinesIntersect(CCPoint ps1, CCPoint pe1, CCPoint ps2, CCPoint pe2)
        {

            float A1 = pe1.Y - ps1.Y;
            float B1 = ps1.X - pe1.X;
            float C1 = A1 * ps1.X + B1 * ps1.Y;


            float A2 = pe2.Y - ps2.Y;
            float B2 = ps2.X - pe2.X;
            float C2 = A2 * ps2.X + B2 * ps2.Y;

            float det = A1 * B2 - A2 * B1;
            if (det == 0)
            {
                //reasonly Parallel
                return false;
            }
            float cutx = (B2 * C1 - B1 * C2) / det;
            float cuty = (A1 * C2 - A2 * C1) / det;
            // The crossing must lie strictly inside both segments' bounding boxes. Because the
            // comparisons are strict, a crossing exactly at an endpoint returns false, and so does
            // any segment that is horizontal or vertical, where min equals max.
            if (cutx < Math.Max(ps1.X, pe1.X) && cutx > Math.Min(ps1.X, pe1.X) && cuty < Math.Max(ps1.Y, pe1.Y) && cuty > Math.Min(ps1.Y, pe1.Y) && cutx < Math.Max(ps2.X, pe2.X) && cutx > Math.Min(ps2.X, pe2.X) && cuty < Math.Max(ps2.Y, pe2.Y) && cuty > Math.Min(ps2.Y, pe2.Y))
            {
                //if cuttingpoint lies on both edges
                return true;
            }
            return false;

        }

        /// <summary>
        /// Distance from a point to a segment, not to an infinite line. param is the projection
        /// onto l1-l2, clamped to the ends: below 0 uses l1 and above 1 uses l2. For point (5,5) on
        /// segment (0,0)-(10,0), param = 0.5, the foot is (5,0) and the result is 5.
        /// </summary>
        public static double DistanceFromPointToLine(CCPoint point, CCPoint l1, CCPoint l2)
        {
            //http://www.codeproject.com/Tips/84226/Distance-From-a-Point-to-a-Line
            float x = point.X - l1.X;
            float y = point.Y - l1.Y;
            float dx = l2.X - l1.X;
            float dy = l2.Y - l1.Y;
            float dot = x * dx + y * dy;
            float len_sq = dx * dx + dy * dy;
            float param = dot / len_sq;

            float xx, yy;

            // A zero-length segment is treated as the single point l1, which avoids relying on
            // param from a division by zero.
            if (param < 0 || (l1.X == l2.X && l1.Y == l2.Y))
            {
                xx = l1.X;
                yy = l1.Y;
            }
            else if (param > 1)
            {
                xx = l2.X;
                yy = l2.Y;
            }
            else
            {
                xx = l1.X + param * dx;
                yy = l1.Y + param * dy;
            }

            float distX = point.X - xx;
            float distY = point.Y - yy;
            distX = distX * distX;
            distY = distY * distY;
            double dist = Math.Sqrt((double)(distX + distY));
            return dist;
        }

        /// <summary>
        /// Interleaves the two edges into a strip (a0, b0, a1, b1, ...) and emits every three
        /// consecutive vertices as one triangle. Two points per edge give four strip vertices and
        /// the triangles (0,1,2) and (1,2,3). Exceptions are logged and leave verticesList
        /// partially filled.
        /// </summary>
        public static void FillBetweenLines(List<VertexPositionColor> verticesList, List<Vector3> line1, List<Vector3> line2, CCColor4B color)
        {
            //Convert the two lines to tThree Sides per Point and use this to create to convenient Triangle Lists
            try
            {
                // When the edges differ in length, the shorter one repeats its last vertex, so the
                // strip stays paired.
                int len = Math.Max(line1.Count, line2.Count);
                List<VertexPositionColor> verticesList_tmp = new List<VertexPositionColor>(len * 2);
                for (int i = 0; i < len; i++)
                {
                    //vertex_per_drawing
                    if (i < line1.Count)
                    {
                        verticesList_tmp.Add(new VertexPositionColor(line1[i], color));
                    }
                    else
                    {
                        verticesList_tmp.Add(new VertexPositionColor(line1[line1.Count - 1], color));
                    }
                    if (i < line2.Count)
                    {
                        verticesList_tmp.Add(new VertexPositionColor(line2[i], color));
                    }
                    else
                    {
                        verticesList_tmp.Add(new VertexPositionColor(line2[line2.Count - 1], color));
                    }

                }
                for (int i = 0; i < verticesList_tmp.Count - 2; i++)
                {
                    verticesList.Add(verticesList_tmp[i]);
                    verticesList.Add(verticesList_tmp[i + 1]);
                    verticesList.Add(verticesList_tmp[i + 2]);
                }
            }
            catch (Exception ex)
            {
                DebugPrinter.printToConsole("Error in DrawingView:" + ex.Message);
            }
        }
        /// <summary>
        /// Full 3D Euclidean distance, including Z.
        /// </summary>
        public static double Distance(Vector3 a, Vector3 b)
        {
            Vector3 substract = new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
            return Math.Sqrt(substract.X * substract.X + substract.Y * substract.Y + substract.Z * substract.Z);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, as a double; used only for timing logs here.
        /// </summary>
        public static double GetCurrentMilli()
        {
            DateTime Jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan javaSpan = DateTime.UtcNow - Jan1970;
            return javaSpan.TotalMilliseconds;
        }

        /// <summary>
        /// A single-finger touch inside the visible area and the content bounds starts an eraser
        /// pass or a new pen stroke. Two or more fingers are handed to the main scene instead.
        /// Touches are ignored while no piece is loaded.
        /// </summary>
        public override void TouchesBegan(List<CCTouch> touches)
        {
            long ms = DatabaseAccess.currentTimeMillis();


            if (piece_id == -1)
            {
                return;
            }
            // The full set of current touches replaces the event's list when it is non-empty, so
            // the finger-count checks below see every finger on screen.
            List<CCTouch> allTouches = CCApplication.SharedApplication.getCurrentTouches();
            if (allTouches.Count > 0)
            {
                touches = allTouches;
            }

            if (allTouches.Count == 1)
            {
                CCPoint p = ConvertTouchToNodeSpace(touches[0]);
                CCRect visibleArea = getVisibleArea();
                CCPoint on_screen_p = new CCPoint(p.X * ScaleX, p.Y * ScaleY);
                // The node-space point is multiplied by the scale before the visible-area test,
                // while the content-bounds test uses the unscaled point.
                if (!visibleArea.ContainsPoint(on_screen_p))
                {
                    return;
                }
                if (p.X < 0 || p.Y < 0 || p.X > this.ContentSize.Width || p.Y > this.ContentSize.Height)
                {
                    return;
                }

                // A previous stroke with at least two points is finished here. One with fewer
                // points stays current and is handled by endStroke in the pen branch.
                if (currentStroke != null && currentStroke.getPoints().Count > 1)
                {
                    currentStroke.update();
                    currentStroke = null;
                }

                //begin new annotation-session
                if (DatabaseAccess.currentTimeMillis() - this.last_touch_down > 3000){
                    if (currentRevisionNumber < 0){
                            updateStrokes();
                    }
                    AnnStroke.createNewRevision(piece_id, ann_page, currentRevisionNumber);
                    updateStrokes();
                }

                this.last_touch_down = DatabaseAccess.currentTimeMillis();


                // 3 and 4 neither draw nor erase here. Any mode but the eraser's starts a pen
                // stroke.
                this.mode = MusicReader_Common.COMMON.UTILS.Settings.getInt(MusicReader_Common.COMMON.UTILS.Settings.annotation_mode_int, MusicReader_Common.COMMON.UTILS.Settings.annotation_mode_pencil);

                // The eraser width is a fraction of content height read from settings, with a
                // default of 0.016. For example, height 1000 gives a 16 px width, so points within
                // 8 px of the finger's path are erased.
                if(this.mode == MusicReader_Common.COMMON.UTILS.Settings.annotation_mode_eraser){
                    
                    double thickness = MusicReader_Common.COMMON.UTILS.Settings.getDouble(MusicReader_Common.COMMON.UTILS.Settings.annotation_thickness_double + mode, 0.016);

                    this.lineWidth = ContentSize.Height * thickness;
                }
                else if (this.mode != 3 && this.mode != 4)
                {
                    // Any leftover stroke is finished before starting a new one. The new stroke
                    // takes the current revision and is added to lines right away, so it renders
                    // live.
                    this.endStroke();
                    if (currentStroke == null)
                    {
                        currentStroke = new AnnStroke(this.piece_id, ann_page, currentRevisionNumber, true);
                        lines.Add(currentStroke);
                    }
                    // Points are stored normalized: x / width and y / height.
                    currentStroke.addPoint((p.X / this.ContentSize.Width), (p.Y / this.ContentSize.Height));
                }
                lastPoint = p;
            }

            // A multi-finger touch blocks drawing until TouchesEnded and forwards the event to the
            // main scene.
            if (touches.Count > 1)
            {
                blockSingleTouch = true;
                MainInterfaceScene.sharedInstance.TouchesBegan(touches);
            }

            long ms2 = DatabaseAccess.currentTimeMillis();

            DebugPrinter.printToConsole("Touch Begin:" + (ms2 - ms));
        }

        /// <summary>
        /// Extends the current pen stroke, or erases along the segment from the last point to the
        /// new one. Targets are re-rendered on every move.
        /// </summary>
        public override void TouchesMoved(List<CCTouch> touches)
        {

            if (piece_id == -1)
            {
                return;
            }

            long ms1 = DatabaseAccess.currentTimeMillis();

            // While a multi-finger gesture is active, every move goes to the main scene.
            if (blockSingleTouch)
            {
                MainInterfaceScene.sharedInstance.TouchesMoved(touches);
                return;
            }

            if (touches.Count == 1)
            {
                CCPoint p = ConvertTouchToNodeSpace(touches[0]);
                // After a reset, the first move starts its segment at itself, so the erased
                // segment has zero length.
                if (lastPoint.Equals(CCPoint.Zero))
                {
                    lastPoint = p;
                }
                CCPoint on_screen_p = new CCPoint(p.X * ScaleX, p.Y * ScaleY);
                if (!getVisibleArea().ContainsPoint(on_screen_p))
                {
                    return;
                }

                // The same finger segment erases from this view's strokes, the text view and the
                // symbols view.
                if (this.mode == MusicReader_Common.COMMON.UTILS.Settings.annotation_mode_eraser) //Erase Mode
                {
                    eraseLine(lastPoint, p);
                    textView.eraseLine(lastPoint, p);
                    symbolsView.eraseLine(lastPoint, p);
                    updateRenderTargets();
                }
                else if (this.mode != 3 && this.mode != 4)
                {
                    // A move without a stroke started by TouchesBegan (for example, one that began
                    // outside the visible area) is ignored.
                    if (currentStroke == null)
                    {
                        return;
                    }
                    currentStroke.addPoint((p.X / this.ContentSize.Width), (p.Y / this.ContentSize.Height));
                    updateRenderTargets();
                }
                lastPoint = p;
            }

            long ms3 = DatabaseAccess.currentTimeMillis();
        }

        /// <summary>
        /// Clears the gesture block and the last point. It finishes any current stroke through
        /// update without the small-stroke filter of endStroke, then re-renders.
        /// </summary>
        public override void TouchesCancelled(List<CCTouch> touches)
        {
            blockSingleTouch = false;
            lastPoint = CCPoint.Zero;

            if (piece_id == -1)
            {
                return;
            }
            if (currentStroke != null)
            {
                currentStroke.update();
            }
            currentStroke = null;

            updateRenderTargets();
            DebugPrinter.printToConsole("TouchCancelled:" + mode);
        }

        /// <summary>
        /// Forwards the end of a multi-finger gesture to the main scene first. For pen strokes, it
        /// logs the point rate and finishes the stroke through endStroke.
        /// </summary>
        public override void TouchesEnded(List<CCTouch> touches)
        {

            if (blockSingleTouch)
            {
                MainInterfaceScene.sharedInstance.TouchesEnded(touches);
                blockSingleTouch = false;
            }

            DebugPrinter.printToConsole("TouchEnded:" + mode + "-" + page_number);

            lastPoint = CCPoint.Zero;

            if (piece_id == -1)
            {
                return;
            }

            long ms = DatabaseAccess.currentTimeMillis();
            // Only pen modes finish a stroke here; the eraser and modes 3 and 4 have none.
            if (mode != MusicReader_Common.COMMON.UTILS.Settings.annotation_mode_eraser && this.mode != 3 && mode != 4)
            {
                if (currentStroke == null)
                {
                    return;
                }


                // Consumes the one-shot flag: strokes ending within 500 ms of this touch-down can
                // be discarded as too small.
                if (filterFirstSmall)
                {
                    filterFirstSmall = false;
                    filter_small_till = this.last_touch_down + 500;
                }
                
                //Printing Debug-Info
                long last_stroke_millis = DatabaseAccess.currentTimeMillis() - last_touch_down;
                List<CCPoint> points = currentStroke.getPoints();

                // The rate divides by the stroke duration in ms. A touch under 1 ms is counted as
                // 1 ms.
                DebugPrinter.printToConsole("Point Rate:" + points.Count + "/" + last_stroke_millis + " =" + ((1000 * points.Count) / Math.Max(1L, last_stroke_millis)));
                this.endStroke();
            }

            MainThreadScheduler.schedule(() => { });
            long ms2 = DatabaseAccess.currentTimeMillis();
            DebugPrinter.printToConsole("Touch Ended:" + (ms2 - ms));
        }

        /// <summary>
        /// Finishes currentStroke: it calls update, drops the vertex cache and re-renders. A tiny
        /// stroke inside the filter window is deleted instead of kept. length is the largest
        /// distance between any two points, in normalized units, found by checking all pairs.
        /// </summary>
        private void endStroke()
        {
            if (currentStroke != null)
            {

                List<CCPoint> points = currentStroke.getPoints();
                double length = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    for (int j = 0; j < points.Count; j++)
                    {
                        CCPoint p1 = points[j];
                        length = Math.Max(length, Math.Pow(points[i].DistanceSQ(ref p1), .5));
                    }
                }

                currentStroke.update();
                currentStroke.cleanCache(); //Remove vertice cache to save memory


                //remove very small strokes && don't remove strokes if in pen mode
                if (DatabaseAccess.currentTimeMillis() < filter_small_till && length < 0.005)
                {
                    // For example, a tap whose points all lie within 0.005 of each other, ending
                    // before filter_small_till, is deleted and removed from lines.
                    currentStroke.delete();
                    lines.Remove(currentStroke);
                }

                currentStroke = null;
                updateRenderTargets();
            }
        }

        /// <summary>
        /// Resets to "no piece" and runs update, which empties lines and disposes every alpha
        /// target.
        /// </summary>
        public void clear()
        {
            piece_id = -1;
            ann_page = -1;
            page_number = -1;
            this.update();
        }

        /// <summary>
        /// Erases along the finger segment ps-pe, given in node-space pixels. A hit on a point
        /// deletes that point and splits the stroke there: the earlier points stay in the original
        /// stroke, and the later ones move into a new stroke with the same color, thickness and
        /// revision. Scanning then continues on the new stroke, and lines is replaced by the
        /// resulting list.
        /// </summary>
        private void eraseLine(CCPoint ps, CCPoint pe)
        {
            double ms1 = DrawingsView.GetCurrentMilli();


            int currentId = -1;
            // Works on a copy, so strokes can be removed or added while lines is being iterated.
            List<AnnStroke> remainingStrokes = new List<AnnStroke>(lines.ToArray());
            foreach (AnnStroke stroke in lines)
            {
                // Remembers the revision of the last stroke scanned, for the placeholder stroke
                // created below.
                currentId = stroke.revision;
                AnnStroke curLine = stroke;

                List<CCPoint> curLineControlPoints_orig = curLine.getPoints();
                for (int i = 0; i < curLineControlPoints_orig.Count; i++)
                {
                    CCPoint p = curLineControlPoints_orig[i];
                    CCPoint lineControlPoint = AnnStroke.convertCCPointToAbsolute(p, ContentSize.Width, this.ContentSize.Height);

                    CCPoint lineControlPoint_2;

                    // The last point has no successor. CCPoint.Zero marks "none", and the checks
                    // that use the next point skip it.
                    if (i + 1 >= curLineControlPoints_orig.Count)
                    {
                        lineControlPoint_2 = CCPoint.Zero;
                    }
                    else
                    {
                        lineControlPoint_2 = AnnStroke.convertCCPointToAbsolute(curLineControlPoints_orig[i + 1], ContentSize.Width, this.ContentSize.Height);
                    }


                    // A point is hit when it, or the next point, lies within half the eraser width
                    // of the finger segment, or when the stroke segment to the next point crosses
                    // the finger segment.
                    if (DistanceFromPointToLine(lineControlPoint, ps, pe) < (lineWidth / 2) || (lineControlPoint_2 != CCPoint.Zero && DistanceFromPointToLine(lineControlPoint_2, ps, pe) < (lineWidth / 2)) || (lineControlPoint_2 != CCPoint.Zero && doLinesIntersect(lineControlPoint, lineControlPoint_2, ps, pe)))
                    { // LINE OR CIRCULAR ERASER
                        ms1 = DrawingsView.GetCurrentMilli();
                        curLine.deletePoint(p);

                        //Stroke A AnnStroke ---> this same stroke-object (insertOrUpdate) B Copy of first part; AnnStroke(B)
                        AnnStroke newStroke = new AnnStroke();
                        // The new stroke copies the original's properties, including its revision,
                        // so both parts stay in the same revision.
                        newStroke.piece_id = this.piece_id;
                        newStroke.page = ann_page;
                        newStroke.color = curLine.color;
                        newStroke.thickness = curLine.thickness;
                        newStroke.revision = curLine.revision;
                        newStroke.current = 1;

                        List<CCPoint> curLineControlPoints = new List<CCPoint>();
                        long newID = newStroke.id;
                        // The counter stays at i + 1. Each pass moves the point at that index into
                        // the new stroke and removes it from the list, so the next point shifts
                        // into the same index, and the loop ends once the list is down to i + 1
                        // entries.
                        for (int j = i + 1; j < curLineControlPoints_orig.Count; j--, j++)
                        {
                            CCPoint pOld = curLineControlPoints_orig[j];
                            CCPoint insertedP = newStroke.addPoint(pOld.X, pOld.Y);
                            //Delete points from originalStroke
                            curLine.deletePoint(pOld);
                            curLineControlPoints.Add(insertedP);
                            curLineControlPoints_orig.Remove(pOld);

                        }
                        double ms2_1 = DrawingsView.GetCurrentMilli();
                        // A remaining first part with fewer than two points is deleted. Otherwise
                        // it is saved through update and its vertex cache is dropped.
                        if (curLine.getPoints().Count < 2)
                        {
                            curLine.delete();
                            remainingStrokes.Remove(curLine);
                        }
                        else
                        {
                            curLine.update();
                            curLine.cleanCache(); //Remove vertice cache to save memory
                        }

                        // The second part is inserted only when it has at least two points.
                        if (newStroke.getPoints().Count > 1)
                        {
                            newStroke.insert();
                            remainingStrokes.Add(newStroke);
                        }

                        // Scanning continues on the new stroke's points, so further hits on the
                        // same finger segment split it again.
                        curLineControlPoints_orig = curLineControlPoints;
                        curLine = newStroke;
                        i = 0;

                        double ms2_2 = DrawingsView.GetCurrentMilli();
                    }

                }
            }

            //Update Drawing and DB

            double ms3 = DrawingsView.GetCurrentMilli();

            lines = remainingStrokes;
            // When erasing leaves no strokes, a two-point stroke at (-1,-1) is saved under the
            // last revision seen. Touches only produce coordinates from 0 to 1, so (-1,-1) lies
            // outside the page. Because updateStrokes takes the revision from the first stroke,
            // the page's revision survives the next reload.
            if (lines.Count == 0)
            {
                AnnStroke newStroke = new AnnStroke(piece_id, ann_page, currentId, true);
                newStroke.addPoint(-1, -1);
                newStroke.addPoint(-1, -1);
                lines.Add(newStroke);
                newStroke.update();
            }
            double ms4 = DrawingsView.GetCurrentMilli();
            
        }


        /// <summary>
        /// Solid bar that Draw slices into one piece per beat.
        /// </summary>
        private RenderTarget2D metronomeRenderTarget;
        /// <summary>
        /// Left crop offset of the page in pixels, added to the bar's x position in Draw.
        /// </summary>
        private int metromeLeftMargin;
        private float scaling=1;
        /// <summary>
        /// Creates the metronome bar only when it is missing or its size changed. It returns true
        /// when it redirected the device, so the caller restores the render targets. Its height is
        /// 1/20 of the content height, and its width is the page's crop_w fraction of the content
        /// width.
        /// </summary>
        private bool createMetronomeRenderTarget()
        {
            bool renderingTargetChanged = false;
            PageOrder po = PageOrder.getPageOrder(piece_id, page_number - 1, true);
            int height = (int)(ContentSize.Height/ 20);
            int width = (int) (ContentSize.Width * po.crop_w);
            metromeLeftMargin = (int)(ContentSize.Width * po.crop_x);

           if (metronomeRenderTarget == null || metronomeRenderTarget.Width != width || metronomeRenderTarget.Height != height){
                this.metronomeRenderTarget = getNewRenderTarget2D(width, height, RenderTargetUsage.PreserveContents);

                CCDrawManager.GraphicsDevice.SetRenderTarget(metronomeRenderTarget);

                // The scissor is narrowed to the new target so the bar fills it.
                // updateRenderTargets restores the saved rectangle afterwards.
                CCDrawManager.GraphicsDevice.ScissorRectangle = new Microsoft.Xna.Framework.Rectangle(0, 0, width, height);

                renderingTargetChanged = true;
                

                // Seven vertices are listed, but Count / 3 gives 2 in integer division, so only
                // the first six are drawn. They form two triangles that cover the whole rectangle
                // in opaque blue.
                List<VertexPositionColor> verticsList = new List<VertexPositionColor>();
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(0, 0, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(width, 0, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(width, height, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(0, 0, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(0, height, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(width, height, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));
                verticsList.Add(new VertexPositionColor(new Microsoft.Xna.Framework.Vector3(0, 0, 0), new Microsoft.Xna.Framework.Color(0, 0, 255, 255)));

                
                BasicEffect basicEffect = new BasicEffect(CCDrawManager.GraphicsDevice);
                basicEffect.VertexColorEnabled = true;
                basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, CCDrawManager.GraphicsDevice.Viewport.Width, 0, CCDrawManager.GraphicsDevice.Viewport.Height, 0, 1);
                basicEffect.View = Matrix.Identity;
                basicEffect.World = Matrix.Identity;
                foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();

                    basicEffect.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, verticsList.ToArray(), 0, verticsList.Count / 3);
                }
            }
            return renderingTargetChanged;
        }
    }
}
