/*
 * Shows the image annotations of one page of a file on a Cocos2D layer, and lets the user select,
 * drag, create and erase them by touch. setData loads the page's AnnImage list and prepares their
 * textures. Draw paints each image through an XNA SpriteBatch, cropped to the part of the layer
 * that is visible inside its parent. The touch handlers change the list and save changes through
 * AnnImage.update, and a static list of all views lets edit mode and selection be switched across
 * every view at once. CCLine adds the maths for segment crossing and line intersection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cocos2D;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using MusicReader5_DB;
using MusicReader_Common.COMMON.UTILS;

namespace MusicReader5
{
	/// <summary>
	/// A segment between two points in the same coordinate space.
	/// </summary>
	public struct CCLine
	{
		public CCPoint p1;
		public CCPoint p2;
		public CCLine (CCPoint p1, CCPoint p2)
		{
			this.p1 = p1;
			this.p2 = p2;
		}

		//calculate interection line line segment
		public bool intersects(CCLine l)
		{
			// Solves a + ua*(b - a) = c + ub*(d - c), where ua is the position along l and ub the
			// position along this segment; both lying in [0, 1] means the segments cross,
			// endpoints included. Example: this (0,0)-(2,2) and l (0,2)-(2,0) give denominator -8,
			// ua 0.5 and ub 0.5, so the result is true.
			CCPoint a = l.p1;
			CCPoint b = l.p2;
			CCPoint c = this.p1;
			CCPoint d = this.p2;

			float yDelta_a = b.Y - a.Y;
			float xDelta_a = b.X - a.X;
			float yDelta_b = d.Y - c.Y;
			float xDelta_b = d.X - c.X;

			// Zero when the segments are parallel; ua then becomes infinite, or NaN for collinear
			// segments, and NaN fails every comparison below, so both cases return false.
			float denominator = (yDelta_a * xDelta_b - xDelta_a * yDelta_b);
			float ua = (yDelta_b * (a.X - c.X) - xDelta_b * (a.Y - c.Y)) / denominator;
			if(Single.IsInfinity(ua))
				return false;

			float ub = (xDelta_a * (a.Y - c.Y) - yDelta_a * (a.X - c.X)) / -denominator;
			return ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1;
		}
		//Calculate line line intersection point
		public CCPoint IntersectionPoint(CCLine line)
		{
			// Writes each line as a*x + b*y = c and solves the pair by Cramer's rule, so the point
			// lies on the infinite lines and may fall outside both segments. Example: (0,0)-(2,2)
			// with (0,2)-(2,0) gives delta -8 and the point (1,1).
			CCPoint p1 = this.p1;
			CCPoint p2 = this.p2;
			CCPoint p3 = line.p1;
			CCPoint p4 = line.p2;
			float a1 = p2.Y - p1.Y;
			float b1 = p1.X - p2.X;
			float c1 = a1 * p1.X + b1 * p1.Y;
			float a2 = p4.Y - p3.Y;
			float b2 = p3.X - p4.X;
			float c2 = a2 * p3.X + b2 * p3.Y;
			float delta = a1 * b2 - a2 * b1;
			//lines are parallel
			if(delta == 0)
			{
				// Parallel or coincident lines have no single crossing, so the midpoint of this
				// line's first point and the other line's second point is returned rather than
				// dividing by zero.
				return new CCPoint((p1.X + p4.X) / 2, (p1.Y + p4.Y) / 2);
			}
			return new CCPoint((b2 * c1 - b1 * c2) / delta, (a1 * c2 - a2 * c1) / delta);
		}
	}

	public class SymbolsView : CCLayer
	{
		/// <summary>
		/// Every constructed view is added here so the static methods can reach all instances.
		/// </summary>
		static List<SymbolsView> list = new List<SymbolsView>();
		public static bool editMenuActivated = false;

		private MFile file = null;
		private int page = -1;
		private List<AnnImage> imgs = new List<AnnImage>();
		private List<CCSprite> symbolsSprite = new List<CCSprite>();
		/// <summary>
		/// The image that is outlined and being edited; setData swaps it for the reloaded instance
		/// with the same id.
		/// </summary>
		protected AnnImage selected = null;
		/// <summary>
		/// Set when a touch starts with several fingers; move and end events are then passed to
		/// MainInterfaceScene until the gesture ends or is cancelled.
		/// </summary>
		private bool blockSingleTouch = false;
		/// <summary>
		/// Node-space point where the current gesture started; during a drag TouchesMoved advances
		/// it so each event adds only its own step.
		/// </summary>
		private CCPoint startPoint;
		private long startTime;
		/// <summary>
		/// Image being sized by the current drag; it is not in imgs until TouchesEnded adds and
		/// saves it.
		/// </summary>
		private AnnImage newImage = null;

		public static void clearSelection()
		{
			foreach (SymbolsView symbol in list)
			{
				symbol.selected = null;
			}
		}
		/// <summary>
		/// Touch input goes either to these views or to MainInterfaceScene, never to both, and
		/// turning editing off also drops every selection.
		/// </summary>
		public static void enableEdit(bool on, bool menuActive)
		{
			editMenuActivated = menuActive;
			foreach (SymbolsView symbol in list)
			{
				symbol.TouchEnabled = on;
			}
			MainInterfaceScene.sharedInstance.TouchEnabled = !on;
			if (!on)
				clearSelection();

		}
		public static bool hasEnableEdit()
		{
			foreach (SymbolsView symbol in list)
			{
				if (symbol.TouchEnabled)
					return true;
			}
			return false;
		}
		public SymbolsView ()
		{
			this.TouchEnabled = false;
			list.Add(this);
		}
		public async Task setData(MFile file, int page)
		{
			// Textures are prepared one after another before the method completes; any exception
			// is logged and swallowed, so awaiting this does not throw.
			try
			{
				long t1 = DatabaseAccess.currentTimeMillis();
				this.file = file;
				this.page = page;
				imgs = file.getAnnImages(page);

				long t2 = DatabaseAccess.currentTimeMillis();
				foreach (AnnImage img in imgs)
				{
					await img.prepareTextureAsync();
				}
				long t3 = DatabaseAccess.currentTimeMillis();

				//filter selected object to return actual object
				if (selected != null)
				{
					// imgs now holds new objects, so the selection is matched by id, and it ends
					// up null if no image keeps that id.
					AnnImage annImageTmp = selected;
					selected = null;
					foreach (AnnImage v in imgs)
					{
						if (v.id == annImageTmp.id)
							selected = v;
					}
				}
				long t4 = DatabaseAccess.currentTimeMillis();
				DebugPrinter.printToConsole ("Symbol Set Data:" + (t2 - t1).ToString () + "-" + (t3 - t2).ToString () + "-" + (t4 - t3).ToString ());
				
			}
			catch (Exception e)
			{
				DebugPrinter.printToConsole ("Symbol Set Data Error:" + e.Message);
			}
		}

		public override void Draw()
		{
			// rLayerRelative is the part of this layer that lies inside its parent, measured from
			// the layer's own lower-left corner; images outside it are skipped and images partly
			// inside are cropped to it.
			CCRect r = WorldBoundingBox;
			CCRect r2 = this.Parent.WorldBoundingBox;
			CCRect rLayer = r.Intersection(r2);
			CCRect rLayerRelative = new CCRect(Math.Abs(r.MinX - rLayer.MinX), Math.Abs(r.MinY - rLayer.MinY), rLayer.Size.Width, rLayer.Size.Height);
			var graphicsDevice = CCDrawManager.GraphicsDevice;
			// SpriteBatch Begin and End change the device's blend, depth-stencil, rasterizer and
			// sampler states, so they are saved here and restored after End for the Cocos2D
			// drawing that follows.
			var oldBlendState = graphicsDevice.BlendState;
			var oldDepthStencilState = graphicsDevice.DepthStencilState;
			var oldRasterizerState = graphicsDevice.RasterizerState;
			var oldSamplerState = graphicsDevice.SamplerStates[0];
			SpriteBatch sb = new SpriteBatch(CCDrawManager.GraphicsDevice);

			sb.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			for (int i = 0; i < imgs.Count; i++)
			{
				CCRect rImg = imgs[i].onScreenRect(this.ContentSizeInPixels.Width, this.ContentSizeInPixels.Height);
				CCRect rImgRelative = new CCRect(rImg.Origin.X, rImg.Origin.Y, rImg.Size.Width, rImg.Size.Height);
				Microsoft.Xna.Framework.Rectangle rImgScreen = new Microsoft.Xna.Framework.Rectangle(0, 0, (int)rImg.Size.Width, (int)rImg.Size.Height);
				int iScreenX = (int)(r.Origin.X + rImg.LowerLeft.X);
				// Cocos2D has y pointing up and XNA screen rectangles have y pointing down;
				// because r.MaxY - r.Size.Height equals r.MinY, this is the viewport height minus
				// (layer bottom + image top).
				int iScreenY = (int)(CCDrawManager.GraphicsDevice.PresentationParameters.Bounds.Height - r.MaxY + r.Size.Height - rImg.UpperRight.Y);

				Microsoft.Xna.Framework.Rectangle rImgScreenRelative = new Microsoft.Xna.Framework.Rectangle(iScreenX, iScreenY, (int)rImg.Size.Width, (int)rImg.Size.Height);


				if (rLayerRelative.IntersectsRect(rImgRelative))
				{
					
					var t = imgs[i].getTextureAsync();
					// Blocks the draw call until the texture task finishes.
					t.Wait();
					if (t.Result != null)
					{
						CCRect intersectRect = rLayerRelative.Intersection(rImgRelative);
						// The source offset inside the image is measured from its left and top
						// edges, because texture rows run from top to bottom.
						Microsoft.Xna.Framework.Rectangle rIntersectTexture = new Microsoft.Xna.Framework.Rectangle((int)intersectRect.MinX - (int)rImgRelative.MinX, (int)rImgRelative.MaxY - (int)intersectRect.MaxY,
							(int)intersectRect.Size.Width, (int)intersectRect.Size.Height);
						// Scales the displayed crop to texture pixels. Example: an image shown 100
						// px wide with a 400 px wide texture and a crop starting 25 px in gives a
						// source x of 25 * 400 / 100 = 100.
						float fx = rIntersectTexture.X * t.Result.Width / rImgRelative.Size.Width;
						float fy = rIntersectTexture.Y * t.Result.Height / rImgRelative.Size.Height;
						float fw = rIntersectTexture.Width * t.Result.Width / rImgRelative.Size.Width;
						float fh = rIntersectTexture.Height * t.Result.Height / rImgRelative.Size.Height;
						Microsoft.Xna.Framework.Rectangle rTexture = new Microsoft.Xna.Framework.Rectangle((int)fx, (int)fy, (int)fw, (int)fh);

						int iScreenXText = (int)(r.Origin.X + intersectRect.LowerLeft.X);
						int iScreenYText = (int)(CCDrawManager.GraphicsDevice.PresentationParameters.Bounds.Height - r.MaxY + r.Size.Height - intersectRect.UpperRight.Y);

						Microsoft.Xna.Framework.Rectangle rImgScreenRelativeIntersect = new Microsoft.Xna.Framework.Rectangle(iScreenXText, iScreenYText, (int)intersectRect.Size.Width, (int)intersectRect.Size.Height);
						if (t.Result != null)
						{
							sb.Draw(t.Result, rImgScreenRelativeIntersect, rTexture, Color.White);
						}

						
					}
					
				}
				
			}


			// The image being created is drawn whole, without cropping, and only while its centre
			// lies in the visible area.
			if (newImage != null)
			{
				CCRect rImg = newImage.onScreenRect(this.ContentSizeInPixels.Width, this.ContentSizeInPixels.Height);
				Microsoft.Xna.Framework.Rectangle rImgScreen = new Microsoft.Xna.Framework.Rectangle(0, 0, (int)rImg.Size.Width, (int)rImg.Size.Height);
				int iScreenX = (int)(r.Origin.X + rImg.LowerLeft.X);
				int iScreenY = (int)(CCDrawManager.GraphicsDevice.PresentationParameters.Bounds.Height - r.MaxY + r.Size.Height - rImg.UpperRight.Y);
				Microsoft.Xna.Framework.Rectangle rImgScreenRelative = new Microsoft.Xna.Framework.Rectangle(iScreenX, iScreenY, (int)rImg.Size.Width, (int)rImg.Size.Height);

				if (rLayerRelative.ContainsPoint(rImg.Center))
				{
					var t = newImage.getTextureAsync();
					t.Wait();
					if (t.Result != null)
						sb.Draw(t.Result, null, rImgScreenRelative);
				}
				
			}

			sb.End();
			sb.Dispose();
			graphicsDevice.BlendState = oldBlendState;
			graphicsDevice.DepthStencilState = oldDepthStencilState;
			graphicsDevice.RasterizerState = oldRasterizerState;
			graphicsDevice.SamplerStates[0] = oldSamplerState;

			// The orange selection outline is drawn with Cocos2D primitives after the XNA states
			// have been restored.
			if (selected != null)
			{
				CCRect rText = selected.onScreenRect(this.ContentSize.Width, this.ContentSize.Height);

				{
					CCDrawingPrimitives.Begin();
					CCDrawingPrimitives.DrawRect(new CCRect(rText.Origin.X, rText.Origin.Y, rText.Size.Width, rText.Size.Height), CCColor4B.Orange);
					CCDrawingPrimitives.End();
				}
			}
			base.Draw();
		}

		////// Touch
		public override async void TouchesBegan (List<CCTouch> touches)
		{
			// A multi-finger touch is left to MainInterfaceScene, and blockSingleTouch routes the
			// rest of that gesture there.
			if (touches.Count > 1)
			{
				this.blockSingleTouch = true;
				return;
			}
			startPoint = this.ConvertTouchToNodeSpace (touches [0]);
			CCRect visibleRect = getVisibleArea ();
			// The point scaled by this layer's scale must lie in getVisibleArea, and the unscaled
			// point must lie within the content bounds below; a touch failing either test is
			// ignored.
			CCPoint testPoint = new CCPoint (startPoint.X * this.ScaleX, startPoint.Y * this.ScaleY);
			if (!visibleRect.ContainsPoint (testPoint))
				return;

			//touch out of vissible area
			if (startPoint.X < 0 || startPoint.Y < 0 || startPoint.X > this.ContentSize.Width || startPoint.Y > this.ContentSize.Height)
				return;

				// Touching the image that is already selected keeps it selected, so TouchesMoved
				// can drag it.
				if (selected != null)
				{
				
					CCRect r = selected.onScreenRect(this.ContentSize.Width, this.ContentSize.Height);
					//if click inside selected image, dont update selected and dont add new
					if (r.ContainsPoint(startPoint))
						return;
				
				}
			// The first image in list order whose rectangle holds the touch wins. Selection is
			// cleared in every view first, so only one image is outlined, and the browser UI is
			// given its id.
			foreach (AnnImage img in imgs)
			{
				CCRect r = img.onScreenRect (this.ContentSize.Width, this.ContentSize.Height);

				if (r.ContainsPoint (startPoint))
				{
					SymbolsView.clearSelection ();
					selected = img;
					BrowserWindow.Instance ().doJavascript ("showSymbolEdit(" + img.id + ");");
					return;
				}
			}

			// A touch on empty space deselects when something was selected. When nothing was
			// selected, it starts a new zero-size image at the touch, stored as a fraction of
			// content size; for example, x 200 on an 800-wide layer gives 0.25.
			if (selected != null)
			{
				selected = null;
				BrowserWindow.Instance ().doJavascript ("hideEdit();");
			}
			else
			{
				startTime = DatabaseAccess.currentTimeMillis();
				newImage = new AnnImage(file.piece_id, page);
				// file_id is read from the annotation_symbol_id_long setting, and defaults to 0.
				newImage.file_id = Settings.getLong(Settings.annotation_symbol_id_long, 0);
				newImage.x = startPoint.X / this.ContentSize.Width;
				newImage.y = startPoint.Y / this.ContentSize.Height;
				newImage.h = 0;
				newImage.w = 0;
			}
		}
		public override void TouchesMoved (List<CCTouch> touches)
		{
			if (blockSingleTouch)
			{
				MainInterfaceScene.sharedInstance.TouchesMoved(touches);
				return;
			}
			CCPoint endPoint = this.ConvertTouchToNodeSpace(touches[0]);
			CCRect visibleRect = getVisibleArea();
			CCPoint testPoint = new CCPoint(endPoint.X * this.ScaleX, endPoint.Y * this.ScaleY);
			if (!visibleRect.ContainsPoint(testPoint))
				return;
			if ((endPoint.X < 0 || endPoint.Y < 0 || endPoint.X > this.ContentSize.Width || endPoint.Y > this.ContentSize.Height))
				return;

			//touch out of vissible area
			if (selected != null)
			{
				// Dragging applies only if the gesture started inside the selected image. The step
				// is normalised, so a 40 px move on an 800-wide layer adds 0.05 to x.
				if (selected.onScreenRect (this.ContentSize.Width, this.ContentSize.Height).ContainsPoint (startPoint))
				{
					selected.x += (endPoint.X - startPoint.X) / this.ContentSize.Width;
					selected.y += (endPoint.Y - startPoint.Y) / this.ContentSize.Height;
					startPoint = endPoint;
					return;
				}
			}
			// Otherwise the new image is stretched to the rectangle between startPoint and the
			// finger.
			if (newImage != null)
			{
				resizeNewImage(endPoint);
			}
		}

		public override void TouchesCancelled (List<CCTouch> touches)
		{
			blockSingleTouch = false;
		}

		public override void TouchesEnded (List<CCTouch> touches)
		{
			// After a multi-finger gesture the end event is forwarded, and the first touch is
			// still processed below.
			if (blockSingleTouch)
			{
				MainInterfaceScene.sharedInstance.TouchesEnded(touches);
				blockSingleTouch = false;
			}
			CCPoint endPoint = this.ConvertTouchToNodeSpace(touches[0]);
			CCRect visibleRect = getVisibleArea();
			CCPoint testPoint = new CCPoint(endPoint.X * this.ScaleX, endPoint.Y * this.ScaleY);
			if (!visibleRect.ContainsPoint(testPoint))
				return;
			//touch out of vissible area
			if (endPoint.X < 0 || endPoint.Y < 0 || endPoint.X > this.ContentSize.Width || endPoint.Y > this.ContentSize.Height)
			{
				// Lifting the finger outside the content drops the selection without notifying the
				// browser.
				selected = null;
				return;
			}

			if (selected != null)
			{
				// Saves the dragged image and reopens its editor with its id.
				selected.update();
				BrowserWindow.Instance().doJavascript("showSymbolEdit(" + selected.id + ");");
			}

			if (newImage == null)
				return;

			CCRect r  = resizeNewImage(endPoint);


			int annMode = Settings.getInt(Settings.annotation_mode_int, Settings.annotation_mode_pencil);
			// A press of at most 1000 ms, or a drag whose width plus height is 5 px or less,
			// counts as a tap. The image is then placed at the lift point and sized from the
			// thickness setting for the current annotation mode, not from the dragged rectangle.
			if ( (DatabaseAccess.currentTimeMillis() - startTime <= 1000) || !(r.Size.Height + r.Size.Width > 5))  // Make one size image based on file annotation thickness
			{
				var t = newImage.getTextureAsync();
				t.Wait();
				var txt = t.Result;

				// Doubling the default thickness gives 0.016. The texture's larger side, relative
				// to content size, is set to that fraction, and the other side keeps the aspect
				// ratio. Example: a 50x100 texture on a 1000x1000 layer gives ratios 0.05 and 0.1,
				// so h becomes 0.016 and w becomes 0.008.
				double size = 2 * Settings.getDouble(Settings.annotation_thickness_double + annMode, 0.008);
				double hwRatio = txt.Height / this.ContentSize.Height;
				double whRatio = txt.Width / this.ContentSize.Width;
				if(hwRatio > whRatio)
				{
					whRatio = size * whRatio / hwRatio;
					hwRatio = size;
				}
				else
				{
					hwRatio = size * hwRatio / whRatio;
					whRatio = size;
				}


				newImage.x = endPoint.X / this.ContentSize.Width;
				newImage.y = endPoint.Y / this.ContentSize.Height;
				newImage.h = hwRatio;
				newImage.w = whRatio;
			}
			// The new image joins the list, is saved and becomes the selection before its editor
			// is opened.
			imgs.Add(newImage);
			newImage.update();
			selected = newImage;
			newImage = null;
			BrowserWindow.Instance().doJavascript("showSymbolEdit(" + selected.id + ");");
		}

		public void eraseLine(CCPoint startPoint, CCPoint endPoint)
		{
			// The erase rectangle is the stroke's bounding box moved back by one pixel and at
			// least 2 px on each side, so a stroke made of a single point still covers 1 px around
			// it.
			float minX = Math.Min(startPoint.X, endPoint.X)-1;
			float minY = Math.Min(startPoint.Y, endPoint.Y)-1;
			float w = Math.Max(2, Math.Abs(startPoint.X - endPoint.X));
			float h = Math.Max(2, Math.Abs(startPoint.Y - endPoint.Y));
			CCRect eraseRect = new CCRect(minX, minY, w, h);
			foreach (AnnImage img in imgs)
			{
				// Only the first image hit is deleted. Returning right after Remove also stops the
				// foreach from continuing over a changed list, which would throw.
				if (img.onScreenRect(this.ContentSize.Width, this.ContentSize.Height).IntersectsRect(eraseRect))
				{
					img.delete();
					imgs.Remove(img);
					return;
				}
			}
		}

		private CCRect resizeNewImage(CCPoint newPoint)
		{
			// Stores the drag rectangle's centre and size as fractions of content size; for
			// example, start (100,100) and point (300,200) on 1000x1000 give x 0.2, y 0.15, w 0.2
			// and h 0.1. The pixel rectangle is returned for the tap-size test.
			float f1 = Math.Min(startPoint.Y, newPoint.Y);
			float f0 = Math.Min(startPoint.X, newPoint.X);
			float h = Math.Abs(startPoint.Y - newPoint.Y);
			float w = Math.Abs(startPoint.X - newPoint.X);
			CCRect r = new CCRect(f0, f1, w, h);
			newImage.x = r.Center.X / this.ContentSize.Width;
			newImage.y = r.Center.Y / this.ContentSize.Height;
			newImage.h = r.Size.Height / this.ContentSize.Height;
			newImage.w = r.Size.Width / this.ContentSize.Width;
			return r;
		}

		public void clear()
		{
			// Forgets the file and the page, but leaves imgs and the selection as they are.
			file = null;
			page = -1;
		}

		private static readonly object updateLock = new object();
	}



}
