/*
 * Adds lock/unlock and close icons to the title of the selected tab when UseIcons is on, and turns
 * clicks on them into events. GetTabPageSpace widens every tab by 50 pixels, and DrawTabText keeps
 * 40 of them free of text. It paints the icons only when the page's Tag is a WorkSpace.
 * OnMouseMove sets two hover flags that DrawTabText reads to pick highlighted bitmaps. OnMouseDown
 * raises OnIconMouseClick or OnNewTab, and OnMouseDoubleClick raises OnTabRename. All three mouse
 * handlers hit-test against TitleRec moved 40 pixels right, so their zones agree.
 */
using System;
using System.Drawing;
using Crownwood.DotNetMagic.Controls;

using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
	public class AdvancedTabControl : TabControl
	{
		private bool _Icons=true;
		private Bitmap _lock	 = Resources.getBmp("resources.main.lock1.gif");
		private Bitmap _lockAct	 = Resources.getBmp("resources.main.lock2.gif");
		private Bitmap _unlock	 = Resources.getBmp("resources.main.unlock1.gif");
		private Bitmap _unlockAct = Resources.getBmp("resources.main.unlock2.gif");
		public Bitmap closeBmp	 = Resources.getBmp("resources.main.close1.gif");
		public Bitmap closeBmpActive = Resources.getBmp("resources.main.close2.gif");


		/// <summary>
		/// Hover flags written by the mouse handlers and read by DrawTabText; OnMouseLeave clears
		/// both so no icon stays highlighted after the pointer leaves.
		/// </summary>
		private bool mouseOverIcon=false;
		private bool mouseOverClose=false;


		public bool UseIcons
		{
			get
			{
				return _Icons;
			}
			set
			{
				_Icons=value;
			}
		}

		public Bitmap LockBmp
		{
			get{return this._lock;}
			set{}
		}

		public Bitmap UnlockBmp
		{
			get{return this._unlock;}
			set{}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			mouseOverIcon=false;
			mouseOverClose=false;
			this.Invalidate();
			base.OnMouseLeave (e);
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{

			// Any exception from hit testing is swallowed so that base.OnMouseMove still runs.
			try
			{
				TabPage page = this.TabPageFromPoint(e.Location);

				if(page!=null)
				{
					Rectangle titleRec=page.TitleRec;
					// Same 40-pixel shift as in OnMouseDown and OnMouseDoubleClick; a change here
					// has to be made in all three to keep hover and click zones equal.
					titleRec.X+=40;


					if(!page.Selected)
					{
						mouseOverIcon=false;
						mouseOverClose=false;
					}
					else
					if(e.Location.X< titleRec.X+titleRec.Width  && e.Location.X > titleRec.X+titleRec.Width-closeBmp.Width)
					{
							// The close zone is the last closeBmp.Width pixels of the shifted
							// rectangle, e.g. TitleRec X=100, Width=120 and a 16-pixel bitmap give
							// X from 245 to 259.
							mouseOverClose=true;
							mouseOverIcon=false;

					}
					else
					if(e.Location.X<titleRec.X+titleRec.Width-closeBmp.Width-7  && e.Location.X> titleRec.X+titleRec.Width-closeBmp.Width-_lock.Width-9)
					{
						// The lock zone lies left of the close zone with a gap; with 16-pixel
						// bitmaps and the numbers above it spans X from 220 to 236.
						mouseOverIcon=true;
						mouseOverClose=false;
					}
					else
					{
						mouseOverIcon    =false;
						mouseOverClose=false;
					}

					// Repaints only while over a tab; leaving the tab strip is repainted by
					// OnMouseLeave.
					this.Invalidate();
				}
				else
				{
					mouseOverIcon=false;
					mouseOverClose=false;
				}
			}
			catch
			{

			}

			base.OnMouseMove (e);
		}



		


		protected override void DrawTabText(System.Drawing.Rectangle rectTab, TabPage page, System.Drawing.Graphics g, bool highlightText, int xMax, int xDraw)
		{

			// Shortens the text area of the selected tab by 40 pixels so the title does not run
			// under the icons.
			if(_Icons && page.Selected) xMax-=40;

			
			base.DrawTabText (rectTab, page, g, highlightText, xMax, xDraw);
			if(_Icons && page.Selected) xMax+=40;

			if(_Icons && ((System.Windows.Forms.Control)page).Tag is com.bravoro.zendetro.controls.WorkSpace && page.Selected)
			{

				// The close icon sits 3 pixels in from the tab's right edge and 3 down; the lock
				// icon is placed directly to its left.
				Rectangle lockRect=rectTab;
				lockRect.Width=closeBmp.Width;
				lockRect.X=lockRect.X+rectTab.Width-closeBmp.Width-3;
				lockRect.Y+=3;


				// The close icon is drawn only for an unlocked workspace when more than one tab
				// exists, the same test OnMouseDown applies before raising a close click.
				if(!((WorkSpace)((System.Windows.Forms.Control)page).Tag).Locked && this.TabPages.Count>1)
					g.DrawImageUnscaled(mouseOverClose? this.closeBmpActive:this.closeBmp,lockRect);

				lockRect.Width=_lock.Width;
				lockRect.X-=_lock.Width;

				// Picks one of four bitmaps from the locked state and whether the pointer is over
				// the lock icon.
				g.DrawImageUnscaled(
					((WorkSpace)((System.Windows.Forms.Control)page).Tag).Locked?
					mouseOverIcon?this._lockAct:this._lock:
					mouseOverIcon?this._unlockAct:this._unlock,lockRect);
				
			}

		}

		protected override int GetTabPageSpace(Graphics g, TabPage page)
		{
			// Every tab gets 50 extra pixels while icons are on, whether or not it is selected.
			return base.GetTabPageSpace (g, page)+(_Icons ? 50:0);
		}



		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{


			// Selection is read before base.OnMouseDown, which can select the clicked tab; a click
			// on a tab that was not selected only selects it and fires no icon event.
			bool wasSelected=this.TabPageFromPoint(e.Location)!=null && this.TabPageFromPoint(e.Location).Selected;
			base.OnMouseDown (e);
			if(!this._Icons) return;
			if(this.TabPageFromPoint(e.Location)!=null && !wasSelected) return;
			if(this.TabPageFromPoint(e.Location)!=null)
			{
				Rectangle titleRec=this.TabPageFromPoint(e.Location).TitleRec;

				titleRec.X+=40;

				if(e.Location.X<titleRec.X+titleRec.Width  && e.Location.X>titleRec.X+titleRec.Width-closeBmp.Width)
				{
					// Raises 1 for the close icon; this casts the Tag to WorkSpace.
					if(OnIconMouseClick!=null && !((WorkSpace)((System.Windows.Forms.Control)this.TabPageFromPoint(e.Location)).Tag).Locked && this.TabPages.Count>1)
						OnIconMouseClick(1);
				}
				else
					if(e.Location.X<titleRec.X+titleRec.Width-closeBmp.Width-7  && e.Location.X>titleRec.X+titleRec.Width-closeBmp.Width-_lock.Width-9)
						if(OnIconMouseClick!=null)
							OnIconMouseClick(0);
				
			}
			else
			{
				// A press outside every tab raises OnNewTab.
				if(this.OnNewTab!=null)
					this.OnNewTab();
			}
		}


		protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{

			base.OnMouseDoubleClick (e);
			if(this._Icons && this.TabPageFromPoint(e.Location)!=null)
			{

				Rectangle titleRec=this.TabPageFromPoint(e.Location).TitleRec;

				titleRec.X+=40;

				// Double clicks from the lock zone's left edge to the tab's right end are ignored,
				// so clicking the icons never starts a rename.
				if(e.Location.X<titleRec.X+titleRec.Width  && e.Location.X>titleRec.X+titleRec.Width-closeBmp.Width-_lock.Width-9)
					return;

				if(this.OnTabRename!=null)
					this.OnTabRename(this.TabPageFromPoint(e.Location));
				
			}
		}

		public event IconMouseClickHandler OnIconMouseClick;
		public event TabRenameHandler      OnTabRename;
		public event NewTabHandler		OnNewTab;

	




	}
}
