/*
 * Keeps a 1-based window of visible items (top and bottom index) over a total count, shows a
 * summary text, and turns four picture-box buttons (first, previous, next, last) on or off.
 * Callers first call Initialize with the count, page size and start item. The buttons, MoveToItem
 * and the TotalItems setter then move the window. Each move sets pageTopItemIndex and
 * pageBottomItemIndex, then calls FixUpStats (text and StatusChanged), then FixUpNavButtons, and,
 * except in the TotalItems setter, raises PageChanged with the new range and the action. Calls
 * made off the UI thread are marshalled onto it before any control is touched.
 */
#region using

using System;
using System.ComponentModel;
using System.Windows.Forms;
using DrariFen.Utility;
using Gartelix.Client.UI.CustomControls;

#endregion

namespace DrariFen.Client.UI.UserControls
{
	/// <summary>
	/// Every paging calculation divides by itemsPerPage, so it must be nonzero before CurrentPage,
	/// TotalPages or any navigation runs; a zero page size throws DivideByZeroException.
	/// </summary>
	public class ListNavigator : UserControl, IParentUserControl, ICustomUserControl
    {
        #region Private Member Variables

        /// <summary>
        /// Keyed child controls exposed through Items; the paging arithmetic in this class never
        /// reads them.
        /// </summary>
        private CustomSortedList<IExtendedPanelKey, IChildUserControl> mItems = new CustomSortedList<IExtendedPanelKey, IChildUserControl>(null);
        /// <summary> 
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblItems;
        private System.Windows.Forms.PictureBox btnHome;
        private System.Windows.Forms.PictureBox btnPgUp;
        private System.Windows.Forms.PictureBox btnPgDown;
        private System.Windows.Forms.PictureBox btnEnd;
        private System.Windows.Forms.ToolTip toolTip;
        private int itemsPerPage;
        private int totalItems;
        /// <summary>
        /// 1-based number of the first visible item, or 0 when the list is empty.
        /// </summary>
        private int pageTopItemIndex;
        /// <summary>
        /// 1-based inclusive number of the last visible item, capped at totalItems; 0 when empty.
        /// </summary>
        private int pageBottomItemIndex;

        #endregion Private Member Variables

        #region Public Events

        /// <summary>
        /// Raised with the new top, bottom and the action that caused the move; called
        /// asynchronously when the move happens off the UI thread.
        /// </summary>
        public event PageChangedEventHandler PageChanged;

        /// <summary>
        /// Receives the same text that FixUpStats writes into lblItems.
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;

        #endregion Public Events

        #region Constructors

        public ListNavigator()
        {
            // Controls must exist before the styles are set, because the styles govern how they
            // repaint.
            InitializeComponent();
            //Required to prevent flickering
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        #endregion

        #region Auto-Generated Codes

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.lblItems = new System.Windows.Forms.Label();
            this.btnHome = new System.Windows.Forms.PictureBox();
            this.btnPgUp = new System.Windows.Forms.PictureBox();
            this.btnPgDown = new System.Windows.Forms.PictureBox();
            this.btnEnd = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.btnHome)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPgUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPgDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnd)).BeginInit();
            this.SuspendLayout();
            // 
            // lblItems
            // 
            this.lblItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblItems.AutoSize = true;
            this.lblItems.BackColor = System.Drawing.Color.Transparent;
            this.lblItems.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblItems.Location = new System.Drawing.Point(8, 5);
            this.lblItems.Name = "lblItems";
            this.lblItems.Size = new System.Drawing.Size(118, 15);
            this.lblItems.TabIndex = 2;
            this.lblItems.Text = "Items {0} to {1} of {2}";
            this.lblItems.Visible = false;
            // 
            // btnHome
            // 
            this.btnHome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHome.Image = Resource.first_normal;
            this.btnHome.Location = new System.Drawing.Point(589, 2);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(21, 21);
            this.btnHome.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnHome.TabIndex = 3;
            this.btnHome.TabStop = false;
            this.btnHome.MouseLeave += new System.EventHandler(this.btnHome_MouseLeave);
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            this.btnHome.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnHome_MouseDown);
            this.btnHome.MouseHover += new System.EventHandler(this.btnHome_MouseHover);
            this.btnHome.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnHome_MouseUp);
            this.btnHome.MouseEnter += new System.EventHandler(this.btnHome_MouseEnter);
            // 
            // btnPgUp
            // 
            this.btnPgUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPgUp.BackColor = System.Drawing.Color.Transparent;
            this.btnPgUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPgUp.Image = Resource.previous_normal;
            this.btnPgUp.Location = new System.Drawing.Point(611, 2);
            this.btnPgUp.Name = "btnPgUp";
            this.btnPgUp.Size = new System.Drawing.Size(21, 21);
            this.btnPgUp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnPgUp.TabIndex = 4;
            this.btnPgUp.TabStop = false;
            this.btnPgUp.MouseLeave += new System.EventHandler(this.btnPgUp_MouseLeave);
            this.btnPgUp.Click += new System.EventHandler(this.btnPgUp_Click);
            this.btnPgUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPgUp_MouseDown);
            this.btnPgUp.MouseHover += new System.EventHandler(this.btnPgUp_MouseHover);
            this.btnPgUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPgUp_MouseUp);
            this.btnPgUp.MouseEnter += new System.EventHandler(this.btnPgUp_MouseEnter);
            // 
            // btnPgDown
            // 
            this.btnPgDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPgDown.BackColor = System.Drawing.Color.Transparent;
            this.btnPgDown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPgDown.Image = Resource.next_normal;
            this.btnPgDown.Location = new System.Drawing.Point(633, 2);
            this.btnPgDown.Name = "btnPgDown";
            this.btnPgDown.Size = new System.Drawing.Size(21, 21);
            this.btnPgDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnPgDown.TabIndex = 5;
            this.btnPgDown.TabStop = false;
            this.btnPgDown.MouseLeave += new System.EventHandler(this.btnPgDown_MouseLeave);
            this.btnPgDown.Click += new System.EventHandler(this.btnPgDown_Click);
            this.btnPgDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPgDown_MouseDown);
            this.btnPgDown.MouseHover += new System.EventHandler(this.btnPgDown_MouseHover);
            this.btnPgDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnPgDown_MouseUp);
            this.btnPgDown.MouseEnter += new System.EventHandler(this.btnPgDown_MouseEnter);
            // 
            // btnEnd
            // 
            this.btnEnd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEnd.BackColor = System.Drawing.Color.Transparent;
            this.btnEnd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEnd.Image = Resource.last_normal;
            this.btnEnd.Location = new System.Drawing.Point(655, 2);
            this.btnEnd.Name = "btnEnd";
            this.btnEnd.Size = new System.Drawing.Size(21, 21);
            this.btnEnd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnEnd.TabIndex = 6;
            this.btnEnd.TabStop = false;
            this.btnEnd.MouseLeave += new System.EventHandler(this.btnEnd_MouseLeave);
            this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
            this.btnEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnEnd_MouseDown);
            this.btnEnd.MouseHover += new System.EventHandler(this.btnEnd_MouseHover);
            this.btnEnd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnEnd_MouseUp);
            this.btnEnd.MouseEnter += new System.EventHandler(this.btnEnd_MouseEnter);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 1000;
            this.toolTip.AutoPopDelay = 10000;
            this.toolTip.InitialDelay = 1000;
            this.toolTip.ReshowDelay = 1000;
            // 
            // ListNavigator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Resource.background;
            this.Controls.Add(this.btnEnd);
            this.Controls.Add(this.btnPgDown);
            this.Controls.Add(this.btnPgUp);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.lblItems);
            this.Name = "ListNavigator";
            this.Size = new System.Drawing.Size(686, 25);
            ((System.ComponentModel.ISupportInitialize)(this.btnHome)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPgUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPgDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

        #endregion Auto-Generated Codes

        #region Public Properties

        public int ItemsPerPage
        {
            get
            {

                return itemsPerPage;
            }
            set
            {
                // Only stores the value; the window, text and buttons are not recomputed until the
                // next Initialize, navigation or TotalItems change.
                itemsPerPage = value;
            }
        }

        public int TotalItems
        {
            get
            {
                return totalItems;
            }
            set
            {
                totalItems = value;
                // totalItems is assigned first so that IsAtLastPage and IsPageFull see the new
                // count. With 10 per page, top item 21 and a new total of 25, page 3 is the last
                // page and is not full, so the bottom index becomes 25. The label, StatusChanged
                // and the buttons follow here; PageChanged is not raised.
                if (IsAtLastPage && !IsPageFull(CurrentPage))  //Last page is not full
                    pageBottomItemIndex = totalItems;
                else if (pageTopItemIndex != 0 && IsPageFull(CurrentPage))
                    pageBottomItemIndex = pageTopItemIndex + itemsPerPage - 1;
                FixUpStats();
                FixUpNavButtons();

            }
        }

        public int PageTopItemIndex
        {
            get
            {
                return pageTopItemIndex;
            }
        }

        public int PageBottomItemIndex
        {
            get
            {
                return pageBottomItemIndex;
            }
        }

        public int CurrentPage
        {
            get
            {
                // Ceiling of top / itemsPerPage: top 21 with 10 per page gives 21 % 10 = 1, so 2 +
                // 1 = page 3; top 0 gives page 0.
                int page = (pageTopItemIndex % itemsPerPage == 0) ? pageTopItemIndex / itemsPerPage : (pageTopItemIndex / itemsPerPage) + 1;
                return page;
            }
        }

        public int TotalPages
        {
            get
            {
                  // Ceiling of totalItems / itemsPerPage: 25 items at 10 per page gives 3 pages; 0
                  // items gives 0, which equals CurrentPage 0 for an empty list.
                  return (totalItems % itemsPerPage != 0) ? (totalItems / itemsPerPage) + 1 : (totalItems / itemsPerPage);
            }
        }

        public CustomSortedList<IExtendedPanelKey, IChildUserControl> Items
        {
            get
            {
                return mItems;
            }
        }
 
        #endregion Public Properties

        #region Public Methods

        public void Initialize(int totalItems, int itemsPerPage, int startItemIndex)
        {
            // Must be called before the buttons are used, since it is the only place itemsPerPage
            // and totalItems are both set together and PageChanged reports Initialize.
            DBG.INFO("INITIALIZE_NAVIGATOR: totalitems=" + totalItems.ToString());
            this.totalItems = totalItems;
            this.itemsPerPage = itemsPerPage;
            this.pageTopItemIndex = startItemIndex;
            if (totalItems != 0)
            {
                // A start at or beyond the total falls back to item 1. With 25 items and 10 per
                // page, start 21 gives top 21; start 30 gives top 1.
                pageTopItemIndex = (startItemIndex < totalItems) ? startItemIndex : 1;
                // Bottom is a full page from top, capped at the total: top 21 gives 30, capped to
                // 25.
                pageBottomItemIndex = ((pageTopItemIndex + itemsPerPage - 1) > totalItems) ? totalItems : pageTopItemIndex + itemsPerPage - 1;
            }
            else
            {
                pageBottomItemIndex = 0;
                pageTopItemIndex = 0;
            }
            FixUpStats();
            FixUpNavButtons();
            RaisePageChangedEvent(pageTopItemIndex, pageBottomItemIndex, ListNavigatorAction.Initialize);
        }

        public void MoveToItem(int newIndex)
        {
            // Snaps an arbitrary item to the start of its page: item 17 at 10 per page lies on
            // page 2, so top becomes 11 and bottom 20, or the total if fewer than 20 items exist.
            int page = (newIndex % itemsPerPage == 0) ? newIndex / itemsPerPage : (newIndex / itemsPerPage) + 1;
            pageTopItemIndex = (page - 1) * itemsPerPage + 1;
            pageBottomItemIndex = (page * itemsPerPage <= totalItems) ? page * itemsPerPage : totalItems;
            FixUpStats();
            FixUpNavButtons();
            RaisePageChangedEvent(pageTopItemIndex, pageBottomItemIndex, ListNavigatorAction.MoveToItem);
        }

        public bool IsPageFull(int p)
        {
            // Page p is full when its last slot p * itemsPerPage exists: page 3 at 10 per page
            // needs 30 items, so with 25 it is not full.
            int pageBottomItemIndexMax = p * itemsPerPage;
            return pageBottomItemIndexMax <= totalItems;
        }

        public bool IsAtLastPage
        {
            get
            {
                // For an empty list both sides are 0, so this is true; FixUpNavButtons tests the
                // empty case before reading it.
                return TotalPages == CurrentPage;
            }
        }

        public bool IsAtFirstPage
        {
            get
            {
                return CurrentPage == 1;
            }
        }

        #endregion Public Methods
        
        #region Private Methods

        private void RaisePageChangedEvent(int lowerIndex, int upperIndex,ListNavigatorAction action)
        {
            ListNavigatorPageChangedEventArgs args = new ListNavigatorPageChangedEventArgs(lowerIndex, upperIndex, action);
            DoPageChanged(args);
        }

        private void DoPageChanged(ListNavigatorPageChangedEventArgs args)
        {
            // PageChanged subscribers run on the UI thread; off it, BeginInvoke queues the call
            // and returns before the handlers have run.
            MethodInvoker action = null;

            if (InvokeRequired)
            {
                if (action == null)
                    action = delegate()
                    {
                        if (PageChanged != null)
                            PageChanged(args);
                    };
                BeginInvoke(action);
            }
            else
            {
                if (PageChanged != null)
                    PageChanged(args);
            }
        }

        private void FixUpStats()
        {
            MethodInvoker action = null;

            if (InvokeRequired)
            {
                if (action == null)
                    action = delegate()
                    {
                        FixUpStats();
                    };
                // Invoke blocks until the UI thread has updated the text, so the label and
                // StatusChanged are current when FixUpStats returns, unlike the queued button and
                // PageChanged updates.
                Invoke(action);
            }
            else
            {
                if (totalItems != 0)
                {
                    // When everything fits on one page, only a count is shown, with a leading
                    // space and singular for one item; otherwise the range, for example "Items
                    // 11-20 of 25".
                    if (totalItems <= itemsPerPage)
                    {
                        if (totalItems != 1)
                        {
                            lblItems.Text = string.Format(" {0} items", totalItems);
                        }
                        else
                        {
                            lblItems.Text = string.Format(" {0} item", totalItems);
                        }
                    }
                    else
                    {

                        lblItems.Text = string.Format("Items {0}-{1} of {2}", pageTopItemIndex, pageBottomItemIndex, totalItems);
                    }
                }
                else
                {
                    lblItems.Text = "No items to display.";
                }
                // lblItems is created hidden in InitializeComponent, and the same text is passed
                // to StatusChanged subscribers.
                if (StatusChanged != null)
                    StatusChanged(lblItems.Text);
            }
        }


        private void FixUpNavButtons()
        {
            MethodInvoker action = null;
            if (InvokeRequired)
            {
                if (action == null)
                    action = delegate()
                    {
                        FixUpNavButtons();
                    };
                BeginInvoke(action);
            }
            else
            {
                if (totalItems != 0)
                {
                    // Last page is tested before first page, so a list with a single page
                    // (CurrentPage 1 equals TotalPages 1) takes this branch, leaving Home and
                    // Previous enabled. Disabled buttons show their *_hover image, which the mouse
                    // handlers leave alone while a button is disabled.
                    if (IsAtLastPage)
                    {
                        btnEnd.Enabled = false;
                        btnEnd.Image = Resource.last_hover;
                        btnPgDown.Enabled = false;
                        btnPgDown.Image = Resource.next_hover;
                        btnPgUp.Enabled = true;
                        btnPgUp.Image = Resource.previous_normal;
                        btnHome.Enabled = true;
                        btnHome.Image = Resource.first_normal;
                    }
                    else if (IsAtFirstPage)
                    {
                        btnEnd.Enabled = true;
                        btnEnd.Image = Resource.last_normal;
                        btnPgDown.Enabled = true;
                        btnPgDown.Image = Resource.next_normal;
                        btnPgUp.Enabled = false;
                        btnPgUp.Image = Resource.previous_hover;
                        btnHome.Enabled = false;
                        btnHome.Image = Resource.first_hover;
                    }
                    else
                    {
                        btnEnd.Enabled = true;
                        btnEnd.Image = Resource.last_normal;
                        btnPgDown.Enabled = true;
                        btnPgDown.Image = Resource.next_normal;
                        btnPgUp.Enabled = true;
                        btnPgUp.Image = Resource.previous_normal;
                        btnHome.Enabled = true;
                        btnHome.Image = Resource.first_normal;
                    }
                }
                else
                {
                    // With no items every button is disabled and shows its *_hover image.
                    btnEnd.Enabled = false;
                    btnEnd.Image = Resource.last_hover;
                    btnPgDown.Enabled = false;
                    btnPgDown.Image = Resource.next_hover;
                    btnPgUp.Enabled = false;
                    btnPgUp.Image = Resource.previous_hover;
                    btnHome.Enabled = false;
                    btnHome.Image = Resource.first_hover;
                }

            }
        }

        #region Event Handlers

        private void btnHome_Click(object sender, EventArgs e)
        {
            pageTopItemIndex = 1;
            // Bottom is one full page, or the total when fewer items exist: 7 items at 10 per page
            // gives 1-7.
            pageBottomItemIndex = (totalItems >= itemsPerPage) ? pageTopItemIndex + itemsPerPage - 1 : totalItems;
            FixUpStats();
            FixUpNavButtons();
            RaisePageChangedEvent(pageTopItemIndex, pageBottomItemIndex, ListNavigatorAction.Home);
        }

        private void btnPgUp_Click(object sender, EventArgs e)
        {
            // One page back from the current top: top 21 at 10 per page gives 11, so the window is
            // 11-20. A negative or zero result, such as top 5 giving -5, clamps to item 1 and the
            // first page.
            int pTopMax = pageTopItemIndex - itemsPerPage;
            pageTopItemIndex = (pTopMax > 0) ? pTopMax : 1;
            pageBottomItemIndex = (pTopMax > 0) ? pTopMax + itemsPerPage - 1 : ((totalItems >= itemsPerPage) ? pageTopItemIndex + itemsPerPage - 1 : totalItems);
            FixUpStats();
            FixUpNavButtons();
            RaisePageChangedEvent(pageTopItemIndex, pageBottomItemIndex, ListNavigatorAction.PageUp);
        }

        private void btnPgDown_Click(object sender, EventArgs e)
        {
            int pTopMax = pageTopItemIndex + itemsPerPage;
            // Top only advances when the next page's first item exists; otherwise it stays put.
            // From top 11 with 25 items and 10 per page, the new top is 21 and bottom 30 is capped
            // to 25.
            if (pTopMax <= totalItems )
            {
                pageTopItemIndex = pTopMax;
            }
            // Bottom is computed from pTopMax even when top did not advance, and the cap to
            // totalItems keeps it in range: from top 21, pTopMax 31 gives 40, capped to 25.
            pageBottomItemIndex = pTopMax + itemsPerPage - 1 <= totalItems ? pTopMax + itemsPerPage - 1 : totalItems;
            FixUpStats();
            FixUpNavButtons();
            RaisePageChangedEvent(pageTopItemIndex, pageBottomItemIndex, ListNavigatorAction.PageDown);
        }

        private void btnEnd_Click(object sender, EventArgs e)
        {
            // Remainder of items on the last page: 25 items at 10 per page gives 5, so top is 21;
            // 30 items gives 0, so the last full page starts at 21.
            int mode = totalItems % itemsPerPage;
            pageTopItemIndex = (mode == 0) ? totalItems - itemsPerPage + 1 : totalItems - mode + 1;
            pageBottomItemIndex = totalItems;
            FixUpStats();
            FixUpNavButtons();
            RaisePageChangedEvent(pageTopItemIndex, pageBottomItemIndex, ListNavigatorAction.End);
        }

        #region Button hover States

        /// <summary>
        /// Hover images cycle normal on enter and leave, click on mouse down, and hover on mouse
        /// up, and change only while a button is enabled, so a disabled button keeps the image
        /// FixUpNavButtons gave it.
        /// </summary>
        private void btnHome_MouseEnter(object sender, EventArgs e)
        {
            if (btnHome.Enabled)
                btnHome.Image = Resource.first_hover;    
        }

        private void btnHome_MouseLeave(object sender, EventArgs e)
        {
            if(btnHome.Enabled)
                btnHome.Image = Resource.first_normal;
        }

        private void btnHome_MouseDown(object sender, MouseEventArgs e)
        {
            if (btnHome.Enabled)
                btnHome.Image = Resource.first_click;
        }

        private void btnHome_MouseUp(object sender, MouseEventArgs e)
        {
            if (btnHome.Enabled)
                btnHome.Image = Resource.first_hover;
        }

        private void btnPgUp_MouseDown(object sender, MouseEventArgs e)
        {
            if(btnPgUp.Enabled)
                btnPgUp.Image = Resource.previous_click;
        }

        private void btnPgUp_MouseEnter(object sender, EventArgs e)
        {
            if (btnPgUp.Enabled)
                btnPgUp.Image = Resource.previous_hover;
        }

        private void btnPgUp_MouseLeave(object sender, EventArgs e)
        {
            if (btnPgUp.Enabled)
                btnPgUp.Image = Resource.previous_normal;
        }

        private void btnPgUp_MouseUp(object sender, MouseEventArgs e)
        {
            if (btnPgUp.Enabled)
                btnPgUp.Image = Resource.previous_hover;
        }

        private void btnPgDown_MouseUp(object sender, MouseEventArgs e)
        {
            if (btnPgDown.Enabled)
                btnPgDown.Image = Resource.next_hover;
        }

        private void btnPgDown_MouseLeave(object sender, EventArgs e)
        {
            if (btnPgDown.Enabled)
                btnPgDown.Image = Resource.next_normal;
        }

        private void btnPgDown_MouseEnter(object sender, EventArgs e)
        {
            if (btnPgDown.Enabled)
                btnPgDown.Image = Resource.next_hover;
        }

        private void btnPgDown_MouseDown(object sender, MouseEventArgs e)
        {
            if (btnPgDown.Enabled)
                btnPgDown.Image = Resource.next_click;
        }

        private void btnEnd_MouseDown(object sender, MouseEventArgs e)
        {
            if (btnEnd.Enabled)
                btnEnd.Image = Resource.last_click;
        }

        private void btnEnd_MouseEnter(object sender, EventArgs e)
        {
            if (btnEnd.Enabled)
                btnEnd.Image = Resource.last_hover;
        }

        private void btnEnd_MouseLeave(object sender, EventArgs e)
        {
            if (btnEnd.Enabled)
                btnEnd.Image = Resource.last_normal;
        }

        private void btnEnd_MouseUp(object sender, MouseEventArgs e)
        {
            if (btnEnd.Enabled)
                btnEnd.Image = Resource.last_hover;
        }

        #endregion Button hover States

        #region Tooltips

        /// <summary>
        /// Each hover registers the tooltip text again for the button; the delays come from the
        /// ToolTip settings in InitializeComponent.
        /// </summary>
        private void btnHome_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnHome, "First page");
        }

        private void btnPgUp_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnPgUp, "Previous page");
        }

        private void btnPgDown_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnPgDown, "Next page");
        }

        private void btnEnd_MouseHover(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btnEnd, "Last page");
        }

        #endregion Tooltips


        #endregion Event Handlers

        #endregion Private Methods


        #region Selection and Hover

        public void SetSelection()
        {
        }

        public void RemoveSelection()
        {
        }

        public void SetHover()
        {
        }

        public void RemoveHover()
        {
        }

        #endregion Selection and Hover
    }
}
