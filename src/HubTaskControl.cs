/*
 * A Windows Forms row control that shows one task as columns: a completion status box (a picture
 * or a done link), title and description links, a checklist button and a time-commitment icon.
 * Construction builds the designer layout, then stores the shared resources and the task, sets
 * default images, recolors the links from the resources and fills in the title and description
 * text. A parent toggles and sizes each column through the ShowHide methods and width properties,
 * and the paint handler draws a dashed separator to the left of each visible column. Link and
 * checklist clicks are re-raised as TaskClicked and ChecklistClicked, with the control as sender.
 * When the control is resized, it grows taller to fit a wrapped description.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;
using Sage.HubService;
using Sage.Constants;
using Sage.Formatting;

namespace Sage.Windows.Forms.Controls.HubControl
{
	/// <summary>
	///  Represents a single Task item in a list control
	///  intended as a collection of various settable labels, perhaps a
	///  checkbox, and a way for you to edit the properties of any of those
	///  labels with arbitrary callbacks. Also, the control should take
	///  care of resizing, laying itself appropriately, and that sort
	///  of thing.
	/// </summary>
	///
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public sealed class HubTaskControl : UserControl
	{
	   #region Control Constructor and Related

		/// <summary>
		/// This constructor only builds the designer layout. The public constructors chain to it,
		/// so every child control exists before HubTaskCtrlInitialize sets images and text on them.
		/// </summary>
		private HubTaskControl() 
		{		
			InitializeComponent();
						
		}//constructor

		public HubTaskControl(HubResources resource, HubTask task)
			: this()
		{
			HubTaskCtrlInitialize(resource, task);
		}
		/// <summary>
		/// The formatter is stored before initialization because InitializeTask passes it to
		/// ReplaceCustomTokens. With the other constructor it stays null.
		/// </summary>
		public HubTaskControl(HubResources resource, HubTask task, IStringFormatter oStringFormatter) 
			: this()
		{
			_oStringFormatter = oStringFormatter;
			HubTaskCtrlInitialize(resource, task);
		}

		/// <summary>
		/// The order matters here: UpdateLinkColors reads _resources, and InitializeTask reads
		/// _task, so both fields are assigned first.
		/// </summary>
		void HubTaskCtrlInitialize(HubResources resource, HubTask task)
		{
			_resources = resource;
			_task = task;

			//assign default images..can be overridden outside
			_CompletionStatusPictureBox.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.CheckMark;
			_ChecklistButton.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.CheckList;
			_DurationPictureBox.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.BigCommit;

			if (_resources != null)
			{
				_BottomBorderPanel.BackColor = _resources.GridLineColor;
			}

			UpdateLinkColors();
			InitializeTask();
		}

		public void ShowHideTitle(bool bShow)
		{
			_TitleLink.Visible = bShow;
		}
		public void ShowHideDescription(bool bShow)
		{
			_DescriptionLink.Visible = bShow;
		}
		public void ShowHideStatus(bool bShow)
		{
			// Status visibility covers both the status panel and the done link, so it goes through
			// UpdateCompletionStatus(bool), which then reapplies the current task state.
			UpdateCompletionStatus(bShow);
		}
		public void ShowHideCheckList(bool bShow)
		{
			pnlChkList.Visible = bShow;
		}
		public void ShowHideCommitement(bool bShow)
		{
			if (_DurationPictureBox != null)
			{
				// Quick tasks get the small commitment icon and every other value gets the big
				// one. The image is picked again on each call, since the task may have changed.
				if (_task.TimeCommitment == TaskTimeCommitment.QuickTask)
				{
					_DurationPictureBox.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.SmallCommit;
				}
				else
				{
					_DurationPictureBox.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.BigCommit;
				}
			}
			
			pnlDuration.Visible = bShow;
		}

		/// <summary>
		/// This also disposes the HubResources passed to the constructor, so the control owns that
		/// instance, and callers must not use it after this control is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				//clean up resources assuming control holds it..
				if (_resources != null)
				{
					_resources.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HubTaskControl));
			this._ContentPanel = new System.Windows.Forms.Panel();
			this._DescriptionLink = new System.Windows.Forms.LinkLabel();
			this.pnlChkList = new System.Windows.Forms.Panel();
			this._ChecklistButton = new System.Windows.Forms.Button();
			this.pnlDuration = new System.Windows.Forms.Panel();
			this._DurationPictureBox = new System.Windows.Forms.PictureBox();
			this._TitleLink = new System.Windows.Forms.LinkLabel();
			this._DoneLink = new System.Windows.Forms.LinkLabel();
			this.pnlCheckMark = new System.Windows.Forms.Panel();
			this._CompletionStatusPictureBox = new System.Windows.Forms.PictureBox();
			this._BottomBorderPanel = new System.Windows.Forms.Panel();
			this._ContentPanel.SuspendLayout();
			this.pnlChkList.SuspendLayout();
			this.pnlDuration.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._DurationPictureBox)).BeginInit();
			this.pnlCheckMark.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._CompletionStatusPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _ContentPanel
			// 
			this._ContentPanel.BackColor = System.Drawing.Color.Transparent;
			this._ContentPanel.Controls.Add(this._DescriptionLink);
			this._ContentPanel.Controls.Add(this.pnlChkList);
			this._ContentPanel.Controls.Add(this.pnlDuration);
			this._ContentPanel.Controls.Add(this._TitleLink);
			this._ContentPanel.Controls.Add(this._DoneLink);
			this._ContentPanel.Controls.Add(this.pnlCheckMark);
			resources.ApplyResources(this._ContentPanel, "_ContentPanel");
			this._ContentPanel.Name = "_ContentPanel";
			// 
			// _DescriptionLink
			// 
			resources.ApplyResources(this._DescriptionLink, "_DescriptionLink");
			this._DescriptionLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this._DescriptionLink.Name = "_DescriptionLink";
			this._DescriptionLink.TabStop = true;
			this._DescriptionLink.VisitedLinkColor = System.Drawing.Color.FromArgb(130, 115, 100);
			this._DescriptionLink.MouseLeave += new System.EventHandler(this.OnMouseOutLink);
			this._DescriptionLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClick);
			this._DescriptionLink.MouseEnter += new System.EventHandler(this.OnMouseOverLink);
			// 
			// pnlChkList
			// 
			this.pnlChkList.Controls.Add(this._ChecklistButton);
			resources.ApplyResources(this.pnlChkList, "pnlChkList");
			this.pnlChkList.Name = "pnlChkList";
			// 
			// _ChecklistButton
			// 
			this._ChecklistButton.BackColor = System.Drawing.Color.Transparent;
			this._ChecklistButton.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this._ChecklistButton, "_ChecklistButton");
			this._ChecklistButton.ForeColor = System.Drawing.Color.Transparent;
			this._ChecklistButton.Name = "_ChecklistButton";
			this._ChecklistButton.UseVisualStyleBackColor = false;
			this._ChecklistButton.Click += new System.EventHandler(this.OnClickChecklist);
			// 
			// pnlDuration
			// 
			this.pnlDuration.Controls.Add(this._DurationPictureBox);
			resources.ApplyResources(this.pnlDuration, "pnlDuration");
			this.pnlDuration.Name = "pnlDuration";
			// 
			// _DurationPictureBox
			// 
			resources.ApplyResources(this._DurationPictureBox, "_DurationPictureBox");
			this._DurationPictureBox.Name = "_DurationPictureBox";
			this._DurationPictureBox.TabStop = false;
			// 
			// _TitleLink
			// 
			resources.ApplyResources(this._TitleLink, "_TitleLink");
			this._TitleLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this._TitleLink.Name = "_TitleLink";
			this._TitleLink.TabStop = true;
			this._TitleLink.VisitedLinkColor = System.Drawing.Color.FromArgb(130, 115, 100);
			this._TitleLink.MouseLeave += new System.EventHandler(this.OnMouseOutLink);
			this._TitleLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClick);
			this._TitleLink.MouseEnter += new System.EventHandler(this.OnMouseOverLink);
			// 
			// _DoneLink
			// 
			resources.ApplyResources(this._DoneLink, "_DoneLink");
			this._DoneLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this._DoneLink.Name = "_DoneLink";
			this._DoneLink.TabStop = true;
			this._DoneLink.VisitedLinkColor = System.Drawing.Color.FromArgb(130, 115, 100);
			this._DoneLink.MouseLeave += new System.EventHandler(this.OnMouseOutDone);
			this._DoneLink.MouseEnter += new System.EventHandler(this.OnMouseOverDone);
			// 
			// pnlCheckMark
			// 
			this.pnlCheckMark.Controls.Add(this._CompletionStatusPictureBox);
			resources.ApplyResources(this.pnlCheckMark, "pnlCheckMark");
			this.pnlCheckMark.Name = "pnlCheckMark";
			// 
			// _CompletionStatusPictureBox
			// 
			resources.ApplyResources(this._CompletionStatusPictureBox, "_CompletionStatusPictureBox");
			this._CompletionStatusPictureBox.Name = "_CompletionStatusPictureBox";
			this._CompletionStatusPictureBox.TabStop = false;
			// 
			// _BottomBorderPanel
			// 
			this._BottomBorderPanel.BackColor = System.Drawing.Color.FromArgb(158, 148, 141);
			resources.ApplyResources(this._BottomBorderPanel, "_BottomBorderPanel");
			this._BottomBorderPanel.Name = "_BottomBorderPanel";
			// 
			// HubTaskControl
			// 
			this.Controls.Add(this._ContentPanel);
			this.Controls.Add(this._BottomBorderPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "HubTaskControl";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Control_Paint);
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this._ContentPanel.ResumeLayout(false);
			this.pnlChkList.ResumeLayout(false);
			this.pnlDuration.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._DurationPictureBox)).EndInit();
			this.pnlCheckMark.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._CompletionStatusPictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel _ContentPanel;
		private System.Windows.Forms.Panel _BottomBorderPanel;
		private System.Windows.Forms.LinkLabel _TitleLink;
		private System.Windows.Forms.LinkLabel _DescriptionLink;
		private System.Windows.Forms.PictureBox _CompletionStatusPictureBox;
		private System.Windows.Forms.PictureBox _DurationPictureBox;
		private System.Windows.Forms.Button _ChecklistButton;
		private System.Windows.Forms.Panel pnlDuration;
		private System.Windows.Forms.Panel pnlChkList;
		private System.Windows.Forms.Panel pnlCheckMark;
		private System.Windows.Forms.LinkLabel _DoneLink;

		#endregion

		#region Event Handler

		/// <summary>
		/// Hovering over either the title or the description recolors both, so the two links
		/// highlight together.
		/// </summary>
		void OnMouseOverLink(object sender, EventArgs e)
		{
			_TitleLink.LinkColor = _resources.LinkHoverColor;
			_DescriptionLink.LinkColor = _resources.LinkHoverColor;
		}

		void OnMouseOutLink(object sender, EventArgs e)
		{
			_TitleLink.LinkColor = _resources.LinkDefaultColor;
			_DescriptionLink.LinkColor = _resources.LinkDefaultColor;
		}

		/// <summary>
		/// The link-click arguments are passed on unchanged, typed as plain EventArgs for
		/// TaskClicked subscribers.
		/// </summary>
		void OnLinkClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			//propogate to user control and eventually to parent
			if (TaskClicked != null)
			{
				TaskClicked(this, e);
			}
		}

		void OnMouseOverDone(object sender, EventArgs e)
		{
			_DoneLink.LinkColor = _resources.LinkHoverColor;
		}

		void OnMouseOutDone(object sender, EventArgs e)
		{
			_DoneLink.LinkColor = _resources.LinkDefaultColor;
		}

		void OnClickChecklist(object sender, EventArgs e)
		{
			//propogate to user control and eventually to parent
			if (ChecklistClicked != null)
			{
				ChecklistClicked(this, e);
			}
		}

		/// <summary>
		/// Each separator is drawn 7 px left of its column's X position and spans the full control
		/// height. For example, a column at X=120 gets a line at x=113. The status separator uses
		/// pnlCheckMark's position whether the picture panel or only the done link is visible.
		/// </summary>
		void Control_Paint(object sender, PaintEventArgs e)
		{
			int offset = 7;   //how far apart the dashed lines are from each other

			//draw dashed lines bewteen each "box"
			if (pnlCheckMark.Visible || _DoneLink.Visible)
			{
				int x = pnlCheckMark.Location.X - offset;
				e.Graphics.DrawLine(_resources.DashedLinePen, x, 0, x, this.Height);
			}
			if (_TitleLink.Visible)
			{
				int x = _TitleLink.Location.X - offset;
				e.Graphics.DrawLine(_resources.DashedLinePen, x, 0, x, this.Height);
			}
			if (_DescriptionLink.Visible)
			{
				int x = _DescriptionLink.Location.X - offset;
				e.Graphics.DrawLine(_resources.DashedLinePen, x, 0, x, this.Height);
			}
			if (pnlChkList.Visible)
			{
				int x = pnlChkList.Location.X - offset;
				e.Graphics.DrawLine(_resources.DashedLinePen, x, 0, x, this.Height);
			}
			if (pnlDuration.Visible)
			{
				int x = pnlDuration.Location.X - offset;
				e.Graphics.DrawLine(_resources.DashedLinePen, x, 0, x, this.Height);
			}
		}

		#endregion

		#region Control Properties

		public HubTask Task
		{
			get { return _task; }
			set { _task = value; }
		}

		public Sage.Constants.HubTaskState TaskState
		{
			get { return _taskState; }
			// Setting the state reapplies status visibility at once, so the status column follows
			// the new state without an extra call.
			set { _taskState = value; UpdateCompletionStatus(); }
		}

		public bool ShowDone
		{
			get { return _bShowDone; }
			set
			{
				_bShowDone = value;
				UpdateCompletionStatus();
			}
		}

		public int StatusWidth
		{
			get { return pnlCheckMark.Width; }
			set { pnlCheckMark.Width = value; }
		}

		public int TitleWidth
		{
			get { return _TitleLink.Width; }
			set { _TitleLink.Width = value; }
		}

		public int DescriptionWidth
		{
			get { return _DescriptionLink.Width; }
			set { _DescriptionLink.Width = value; }
		}
		public int CheckListWidth
		{
			get { return pnlChkList.Width; }
			set
			{
				pnlChkList.Width = value;
				//put in center
				_ChecklistButton.Location = new Point(pnlChkList.Width / 2 - _ChecklistButton.Width / 2, _ChecklistButton.Location.Y);
			}
		}
		public int DurationWidth
		{
			get { return pnlDuration.Width; }
			set { pnlDuration.Width = value; }
		}
		#endregion

		#region Private Functions

		//initialize the task with data
		void InitializeTask()
		{
			_TitleLink.Text = _task.Title;

			//format description with custom string format if any
			_DescriptionLink.Text = StringFormatHelper.ReplaceCustomTokens(_task.Description, _oStringFormatter);   
		}

		//completion status is shown by the done link and the "status" box which is blank or CheckMark
		void UpdateCompletionStatus(bool bShow)
		{
			// The chained assignment first shows or hides the whole status column. The call below
			// may then hide the done link again, depending on the task state.
			pnlCheckMark.Visible = _DoneLink.Visible = bShow;
			_bShowStatus = bShow;
			UpdateCompletionStatus();
		}
		void UpdateCompletionStatus()
		{
			// While the status column is hidden, nothing here changes, so a later call after
			// ShowHideStatus(true) applies the latest state. Done shows only the picture, waiting
			// shows the done link only if ShowDone is set, and active or any other state shows
			// neither.
			if (_bShowStatus)
			{
				//only done state shows CheckMark
				if (_taskState == Sage.Constants.HubTaskState.done)
				{
					_CompletionStatusPictureBox.Visible = true;
					_DoneLink.Visible = false;
				}
				else if (_taskState == HubTaskState.waiting)
				{
					_CompletionStatusPictureBox.Visible = false;
					_DoneLink.Visible = ShowDone;
				}
				else if (_taskState == HubTaskState.active)
				{
					_CompletionStatusPictureBox.Visible = false;
					_DoneLink.Visible = false;
				}
				else
				{
					_CompletionStatusPictureBox.Visible = false;
					_DoneLink.Visible = false;
				}
			}
		}
		//update colors to what is in the resouces so that they are consistent with the grid
		void UpdateLinkColors()
		{
			// Only direct children of _ContentPanel are visited. The title, description and done
			// links are all direct children, so all three get the resource colors.
			foreach (Control c in _ContentPanel.Controls)
			{
				LinkLabel linkLabel = c as LinkLabel;
				if (linkLabel != null)
				{
					linkLabel.ActiveLinkColor = _resources.LinkHoverColor;
					linkLabel.DisabledLinkColor = _resources.LinkDisabledColor;
					linkLabel.VisitedLinkColor = _resources.LinkDefaultColor;
					linkLabel.LinkColor = _resources.LinkDefaultColor;
				}
			}
		}
		#endregion

		#region Private data
		Sage.Windows.Forms.Controls.HubControl.HubTask _task;
		HubTaskState _taskState;
		/// <summary>
		/// Because this defaults to false, a waiting task shows no done link until ShowDone is set.
		/// </summary>
		bool _bShowDone = false;
		bool _bShowStatus = false;   //by default status not shown
		#endregion

		/// <summary>
		/// This flag is set while AdjustHeight runs, so that the SizeChanged event raised by its
		/// own Height change is ignored.
		/// </summary>
		private bool _bChangingSize = false;
		private Sage.Formatting.IStringFormatter _oStringFormatter;
		private HubResources _resources;   //resources for all of the drawing

		#region Events for user control handling, callbacks from user control through grid through trad control to form
		//propogate events to user control level to everything above
		public event EventHandler TaskClicked;
		public event EventHandler ChecklistClicked;
		#endregion
		/// <summary>
		/// Setting Height inside AdjustHeight raises SizeChanged again, and without the guard the
		/// handler would re-enter itself.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			if (_bChangingSize == true)
			{
				return;
			}

			_bChangingSize = true;	//guard against reentrancy
			AdjustHeight();
			_bChangingSize = false;
		}

		//if description is longer than one line, let's adjust the height 
		private void AdjustHeight()
		{
			//find out how long the string is which may have wrapped to another lines
			Graphics g = _DescriptionLink.CreateGraphics();
			// The label's width is passed to MeasureString so the text wraps as the label would,
			// and the returned height covers every wrapped line. The Graphics object is disposed
			// once measuring is done.
			if (g != null)
			{
				int width = _DescriptionLink.Width;
				SizeF size = g.MeasureString(_DescriptionLink.Text, _DescriptionLink.Font, width);
				// The row only grows, never shrinks: it is resized only when the wrapped
				// description is taller than the checklist button plus its vertical margins. With
				// a 16 px button, 3 px margins and text measuring 42 px, the height becomes 42
				// plus the description's vertical padding.
				if (Convert.ToInt32(size.Height) > _ChecklistButton.Height + _ChecklistButton.Margin.Vertical)
				{
					this.Height = Convert.ToInt32(size.Height) + _DescriptionLink.Padding.Vertical;
				}
				g.Dispose();
			}
		}
	}
}
