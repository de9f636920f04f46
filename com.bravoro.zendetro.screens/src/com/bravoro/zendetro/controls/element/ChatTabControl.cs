/*
 * Tab strip for chat pages, built on the DotNetMagic TabControl. It widens every tab by 20 px,
 * draws a close icon on the selected tab and a "New chat" link after the last tab, and turns
 * pointer input into three events plus hover feedback. Painting computes newRect and the mouse
 * handlers hit-test against it, so link clicks follow the last drawn position. Tab ImageIndex
 * doubles as state: 5 skips the close icon and hover logic, 6 keeps its tooltip, 2, 3 and 6 keep
 * their image, and 4 marks the pointer over the info area.
 */
using System;
using System.Drawing;

using Crownwood.DotNetMagic.Controls;

namespace com.bravoro.zendetro.controls.element
{
    public class ChatTabControl : Crownwood.DotNetMagic.Controls.TabControl
    {
        /// <summary>
        /// Bounds of the "New chat" link. They are written during painting and hit-tested in
        /// OnMouseDown and OnMouseMove.
        /// </summary>
        Rectangle newRect = new Rectangle();
        StringFormat format;

        public Bitmap closeBmp;
        public Bitmap closeActiveBmp;
        public Bitmap groupBmp;
        public string NewChat = "New chat";
        public string SwitchToChat = "Switch to chat with";
        public string CloseChat = "Close chat with";
        public string ActiveChat = "Active chat";
        public string ShowUserInfo = "Show user information";

        private bool newChatHover;
        private bool closeHover;

        public ChatTabControl()
        {
            try
            {
                closeBmp = com.bravoro.zendetro.util.Resources.getBmp("resources.main.close1.gif");
                groupBmp = com.bravoro.zendetro.util.Resources.getBmp("resources.main.group.gif");
                closeActiveBmp = com.bravoro.zendetro.util.Resources.getBmp("resources.main.close2.gif");
            }catch{}
                               
            format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
        }

        protected override void DrawTabText(System.Drawing.Rectangle rectTab, Crownwood.DotNetMagic.Controls.TabPage page, System.Drawing.Graphics g, bool highlightText, int xMax, int xDraw)
        {

            if (page.Selected)
            {
                // The selected tab's text gets 20 px less room, so it stops before the close icon
                // drawn below.
                xMax -= 20;                
            }

            base.DrawTabText(rectTab, page, g, highlightText, xMax, xDraw);

            if (page.Selected)
            {
                xMax += 20;
            }

            // Tabs with ImageIndex 5 get no close icon. The icon sits 3 px in from the tab's right
            // edge and 3 px down: for a tab at X 100, width 120 and a 16 px icon, it is drawn at X
            // 201.
            if (page.Selected && page.ImageIndex != 5)
            {
                Rectangle bounds = rectTab;
                bounds.Width = closeBmp.Width;
                bounds.X += rectTab.Width - closeBmp.Width - 3;
                bounds.Y += 3;
                g.DrawImageUnscaled((closeHover) ? closeActiveBmp : closeBmp, bounds);
            }

            // Only the last tab places the link: 5 px to its right, as wide as the measured text
            // plus 2 px.
            if (this.TabPages[this.TabPages.Count - 1] == page)
            {
                newRect.X = rectTab.Right + 5;
                newRect.Y = rectTab.Y + 3;
                newRect.Width = 2 + (int)g.MeasureString(NewChat, this.Font).Width;
                newRect.Height = rectTab.Height;
                DrawNewTabText(g);
            }
        }

        void DrawNewTabText(Graphics g)
        {
            // The text is drawn 2 px above the stored rectangle, and the shift is then undone so
            // hit-testing keeps the unshifted bounds.
            newRect.Y -= 2;
            // Underlined while the pointer is over the link.
            g.DrawString(NewChat, ((newChatHover) ? new Font(this.Font, FontStyle.Underline) : this.Font), Brushes.Black, newRect, format);
            newRect.Y += 2;
        }


        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // With no tabs, DrawTabText never runs, so the link is placed here at X 5 inside the
            // tab strip.
            if (this.TabPages.Count == 0)
            {
                Rectangle rc = TabsAreaRect;
                newRect.X = 5;
                newRect.Y = rc.Y + 3;
                newRect.Width = 2 + (int)e.Graphics.MeasureString(NewChat, this.Font).Width;
                newRect.Height = rc.Height;
                DrawNewTabText(e.Graphics);
            }

        }

        protected override int GetTabPageSpace(Graphics g, TabPage page)
        {
            // Matches the 20 px that DrawTabText keeps free for the close icon.
            return base.GetTabPageSpace(g, page) + 20;
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Selection is captured before the base call, which may select the clicked tab,
            // because the info area responds only on a tab that was already selected. Over empty
            // strip, sel stays true.
            bool sel = true;
            TabPage tab = TabPageFromPoint(e.Location);
            if (tab != null)
            {
                sel = tab.Selected;
            }
            base.OnMouseDown(e);

            // A click on the link raises only the new-chat event.
            if (newRect.Contains(e.Location) && newChatClick != null)
            {
                newChatClick(this, e);
                return;
            }

            
            tab = TabPageFromPoint(e.Location);
            if (tab == null)
                return;

                        
            // Hit areas come from TitleRec shifted 20 px right. With TitleRec at X 100, width 80
            // and a 16 px icon, the close area is X 185 to 199 whether or not the tab is selected.
            // After the 40 px step back, the info area is X 81 to 99.
            Rectangle rc = tab.TitleRec;
            rc.X += 20; 

            if (e.Location.X < rc.X + rc.Width)
            {
                if (e.Location.X > rc.X + rc.Width - closeBmp.Width)
                {
                    if (closePageClick != null)
                    {
                        closePageClick(this, e);
                    }
                }
            }

            rc.X -= 40;
            if (sel)
            {
                if (e.Location.X > rc.X)
                {
                    if (e.Location.X < rc.X + 20)
                    {
                        if (showInfoClick != null)
                        {
                            showInfoClick(this, e);
                        }
                    }
                }
            }
           
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears both hover flags and returns any tab showing image 4 to image 0, so no hover
            // state outlasts the pointer.
            newChatHover = false;
            closeHover = false;

            for (int i = 0; i < TabPages.Count; i++)
            {
                if (TabPages[i].ImageIndex == 4)
                {
                    TabPages[i].ImageIndex = 0;
                }
            }

            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            bool refr = false;
            // The cursor is set on every move, but the link only requests a repaint when its hover
            // state changes.
            if (newRect.Contains(e.Location))
            {
                this.Cursor = System.Windows.Forms.Cursors.Hand;
                if (!newChatHover)
                {
                    newChatHover = true;
                    refr = true;
                }
            }
            else
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
                if (newChatHover)
                {
                    newChatHover = false;
                    refr = true;
                }
            }

            TabPage tab = TabPageFromPoint(e.Location);
            if (tab != null)
            {
                Rectangle r = tab.TitleRec;
                r.X += 20; 

                // Tabs with ImageIndex 5 end handling here, before the repaint and base call
                // below.
                if (tab.ImageIndex == 5)
                    return;

                if (!tab.Selected)
                {
                    closeHover = false;
                    // Tabs at ImageIndex 6 keep whatever tooltip they have. Other tabs get a
                    // tooltip for the region under the pointer, using the same close area as
                    // OnMouseDown.
                    if (tab.ImageIndex != 6)
                    {
                        tab.ToolTip = SwitchToChat + " " + tab.Title;
                    }
                }
                else
                {
                    if (e.Location.X < r.X + r.Width)
                    {
                        if (e.Location.X > r.X + r.Width - closeBmp.Width)
                        {
                            closeHover = true;
                            if (tab.ImageIndex != 6)
                            {
                                tab.ToolTip = CloseChat + " " + tab.Title;
                            }
                        }
                        else
                        {
                            closeHover = false;
                            if (tab.ImageIndex != 6)
                            {
                                tab.ToolTip = ActiveChat;
                            }
                        }
                    }
                    else
                    {
                        closeHover = false;
                        if (tab.ImageIndex != 6)
                        {
                            tab.ToolTip = ActiveChat;
                        }
                    }
                }



                // Tabs not at image 2, 3 or 6 show image 4 while the pointer is in the 20 px info
                // area left of TitleRec and image 0 anywhere else.
                if (tab.ImageIndex != 6 && tab.ImageIndex != 2 && tab.ImageIndex != 3)
                {
                    r.X -= 40;
                    if (e.Location.X > r.X)
                    {
                        if (e.Location.X < r.X + 20)
                        {
                            tab.ImageIndex = 4;
                            tab.ToolTip = ShowUserInfo;
                        }
                        else
                        {
                            tab.ImageIndex = 0;
                        }
                    }
                    else
                    {
                        tab.ImageIndex = 0;
                    }
                }
                // A pointer over any tab triggers a repaint, since image, tooltip or close hover
                // may have changed.
                refr = true;


            }
            else
            {
                closeHover = false;
                refr = true;
            }


            if (refr)
            {
                Invalidate();
            }
            
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Backing delegates for the three public events; OnMouseDown checks each for null and
        /// passes it the MouseEventArgs.
        /// </summary>
        EventHandler newChatClick;
        EventHandler closePageClick;
        EventHandler showInfoClick;
        public event EventHandler OnNewChatClick
        {
            add { newChatClick += value; }
            remove { newChatClick -= value; }
        }
        public event EventHandler OnClosePageClick
        {
            add { closePageClick += value; }
            remove { closePageClick -= value; }
        }
        public event EventHandler OnShowInfoClick
        {
            add { showInfoClick += value; }
            remove { showInfoClick -= value; }
        }

    }

}
