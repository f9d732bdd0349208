/*
 * Shows the text annotations of one page of a piece as Cocos2D labels, and lets the user select,
 * drag, create and erase them by touch. setData loads the page's AnnText list, update rebuilds the
 * child labels from it, and Draw outlines the selected label. The touch handlers change the list
 * and save changes through AnnText.update. A static list of all views lets edit mode and selection
 * be switched across every view at once, with touch going either to these views or to
 * MainInterfaceScene.
 */
using System;
using System.Threading.Tasks;
using Cocos2D;
using System.Collections.Generic;
using MusicReader5_DB;

namespace MusicReader5
{
	public class TextView : CCLayer
	{
		static List<TextView> list = new List<TextView>();
		public static bool editMenuActivated = false;

		/// <summary>
		/// -1 means no data has been set; update does nothing in that case, and clear restores this
		/// value.
		/// </summary>
		private long piece_id = -1;
		private int page = -1;
		private List<AnnText> texts = new List<AnnText>();
		protected AnnText selected = null;
		/// <summary>
		/// True after a multi-finger touch; moves and the end of that gesture are passed to
		/// MainInterfaceScene.
		/// </summary>
		private bool blockSingleTouch = false;

		public static void enableEdit(bool on, bool menuActive)
		{
			editMenuActivated = menuActive;
			foreach (TextView text in list)
			{
				text.TouchEnabled = on;
			}
			MainInterfaceScene.sharedInstance.TouchEnabled = !on;
			if (!on)
				clearSelection();
			
		}
		public static bool hasEnableEdit()
		{
			foreach (TextView text in list)
			{
				if (text.TouchEnabled)
					return true;
			}
			return false;
		}
		public static void clearSelection()
		{
			// Besides dropping the selection, this rebuilds each view's labels; the returned tasks
			// are not awaited.
			foreach (TextView text in list)
			{
				text.selected = null;
				text.update();
			}
		}

		public TextView ()
		{
			this.TouchEnabled = false;
			list.Add(this);
		}
		public void setData(long piece_id, int page)
		{
			long t1 = DatabaseAccess.currentTimeMillis();
			this.piece_id = piece_id;
			this.page = page;
			// The selection is pointed at the reloaded text with the same id, or set to null if
			// none remains. Labels are not rebuilt here, so the display changes only after update.
			texts = AnnText.getCurrentTexts (piece_id, page);
			//filter selected object to return actual object
			if (selected != null)
			{
				AnnText annTextTmp = selected;
				selected = null;
				foreach (AnnText v in texts)
				{
					if (v.id == annTextTmp.id)
						selected = v;
				}
			}

			long t2 = DatabaseAccess.currentTimeMillis();
			DebugPrinter.printToConsole("Text Set Data:" + (t2 - t1).ToString());
		}

		public async Task update()
		{
			// There is no await, so the method runs to completion synchronously. The lock is
			// static and so shared by all text views. Children are replaced by a blank label,
			// followed by one label for each text whose object is not null.
			if (piece_id == -1)
				return;
			lock (updateLock)
			{
				this.RemoveAllChildren();
				this.AddChild(new CCLabel(" ", "Arial", 5));
				foreach (AnnText text in texts)
				{
					CCLabel l = text.getObject(this.ContentSize.Width, this.ContentSize.Height);
					if (l != null)
						this.AddChild(l);
				}
			}
		}

		public override void Draw()
		{
			if (selected != null)
			{
				// The outline follows the label's bounding box in layer space; if there is no
				// label, nothing is drawn.
				CCLabel layer = selected.getObject(this.ContentSize.Width, this.ContentSize.Height);
				if (layer == null)
					return;
				CCRect r = layer.BoundingBox;

				{
					CCDrawingPrimitives.Begin();
					CCDrawingPrimitives.DrawRect(r, CCColor4B.Orange);
					CCDrawingPrimitives.End();
				}
			}
		}

		////// Touch
		public override void TouchesBegan (List<CCTouch> touches)
		{
			if (touches.Count > 1)
			{
				blockSingleTouch = true;
				return;
			}
			CCPoint startPoint = this.ConvertTouchToNodeSpace (touches [0]);
			CCRect visibleRect = getVisibleArea ();
			CCPoint testPoint = new CCPoint (startPoint.X * this.ScaleX, startPoint.Y * this.ScaleY);
			if (!visibleRect.ContainsPoint (testPoint))
				return;

			//touch out of vissible area
			if (startPoint.X < 0 || startPoint.Y < 0 || startPoint.X > this.ContentSize.Width || startPoint.Y > this.ContentSize.Height)
				return;

			// lastPoint is the reference for drag steps, and newAdded stops a text created by this
			// touch from being dragged in the same gesture.
			lastPoint = startPoint;
			selectedMoved = false;
			newAdded = false;
			// The first text whose label contains the touch becomes the only selection across all
			// views, and its editor is opened.
			foreach (AnnText text in texts)
			{
				CCLabel textObj = text.getObject (this.ContentSize.Width, this.ContentSize.Height);
				if (textObj != null && textObj.BoundingBox.ContainsPoint (startPoint))
				{
					clearSelection ();
					selected = text;
					BrowserWindow.Instance().doJavascript("showTextEdit(" + text.id + ");");
					return;
				}
			}
			// A touch on empty space deselects if something was selected. Otherwise a new text is
			// created at the normalised touch point, then saved, added, selected and the labels
			// rebuilt before the editor opens with the extra true argument.
			if (selected != null)
			{
				selected = null;
				BrowserWindow.Instance().doJavascript("hideEdit();");
			}
			else
			{
				//create new text
				AnnText t = new AnnText(piece_id, page);
				t.x = startPoint.X / this.ContentSize.Width;
				t.y = startPoint.Y / this.ContentSize.Height;
				t.update();
				t.getObject(this.ContentSize.Width, this.ContentSize.Height);
				texts.Add(t);
				newAdded = true;
				selected = t;
				update ();
				BrowserWindow.Instance().doJavascript("showTextEdit(" + t.id + ",true);");
			}
		}
		private bool selectedMoved = false;
		private bool newAdded = false;
		private CCPoint lastPoint;
		public override void TouchesMoved (List<CCTouch> touches)
		{
			if (blockSingleTouch)
			{
				MainInterfaceScene.sharedInstance.TouchesMoved(touches);
				return;
			}
			CCPoint endPoint = this.ConvertTouchToNodeSpace (touches [0]);
			CCRect visibleRect = getVisibleArea ();
			CCPoint testPoint = new CCPoint (endPoint.X * this.ScaleX, endPoint.Y * this.ScaleY);
			if (!visibleRect.ContainsPoint (testPoint))
				return;
			if ((endPoint.X < 0 || endPoint.Y < 0 || endPoint.X > this.ContentSize.Width || endPoint.Y > this.ContentSize.Height))
				return;

			if (selected != null && !newAdded)
			{
				CCLabel selectedObj = selected.getObject (this.ContentSize.Width, this.ContentSize.Height);
				// The text moves only when the previous point lay inside its label, shifting x and
				// y by the step as fractions of content size; lastPoint is updated on every move
				// either way.
				if (selectedObj != null && selectedObj.BoundingBox.ContainsPoint (lastPoint))
				{
					selected.x += (endPoint.X - lastPoint.X) / this.ContentSize.Width;
					selected.y += (endPoint.Y - lastPoint.Y) / this.ContentSize.Height;
					selectedMoved = true;
					selected.getObject (this.ContentSize.Width, this.ContentSize.Height);
				}
			}
			lastPoint = endPoint;
		}

		public override void TouchesCancelled (List<CCTouch> touches)
		{
		}

		public override void TouchesEnded (List<CCTouch> touches)
		{
			// After a multi-finger gesture the end event is forwarded, and the first touch is
			// still processed.
			if(blockSingleTouch)
			{
				MainInterfaceScene.sharedInstance.TouchesEnded(touches);
				blockSingleTouch = false;
			}
			CCPoint endPoint = this.ConvertTouchToNodeSpace (touches [0]);
			CCRect visibleRect = getVisibleArea ();
			CCPoint testPoint = new CCPoint (endPoint.X * this.ScaleX, endPoint.Y * this.ScaleY);
			if (!visibleRect.ContainsPoint (testPoint))
				return;
			//touch out of vissible area
			if (endPoint.X < 0 || endPoint.Y < 0 || endPoint.X > this.ContentSize.Width || endPoint.Y > this.ContentSize.Height)
			{
				selected = null;
				return;
			}

			if (selected != null)
			{
				 // Saves the selected text, including any drag.
				 selected.update ();
			}
		}

		public void clear()
		{
			piece_id = -1;
			page = -1;
		}

		public void eraseLine(CCPoint startPoint, CCPoint endPoint)
		{
			// The erase rectangle is the stroke's bounding box, at least 1 px in each direction.
			float minX = Math.Min(startPoint.X, endPoint.X);
			float minY = Math.Min(startPoint.Y, endPoint.Y);
			float w = Math.Max(1, Math.Abs(startPoint.X - endPoint.X));
			float h = Math.Max(1, Math.Abs(startPoint.Y - endPoint.Y));
			CCRect eraseRect = new CCRect(minX, minY, w, h);
			foreach (AnnText text in texts)
			{
				// Only the first text hit is deleted and the labels are rebuilt; returning right
				// after Remove keeps the foreach from running over the changed list.
				if (text.onScreenRect (this.ContentSize.Width, this.ContentSize.Height).IntersectsRect(eraseRect))
				{
					text.delete ();
					texts.Remove(text);
					update();
					return;
				}
			}
		}
	
		private static readonly object updateLock = new object();
	}

}
