using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Sage.Windows.Forms.Controls.HubControl
{
	/// <summary>
	/// Used to manage resources for the entire application.
	/// </summary>
	public class HubResources: IDisposable
	{
		/// <summary>
		/// The pen for drawing the dashed line
		/// </summary>
		private Pen _dashedLinePen;
		/// <summary>
		/// The color for the grid
		/// </summary>
		private Color _gridLineColor;
		/// <summary>
		/// The default link color
		/// </summary>
		private Color _defaultLinkColor;
		/// <summary>
		/// The hover link color
		/// </summary>
		private Color _hoverLinkColor;
		/// <summary>
		/// The disabled link color
		/// </summary>
		private Color _disabledLinkColor;
		/// <summary>
		/// The foreground color
		/// </summary>
		private Color _foreColor;
		/// <summary>
		/// The header background color
		/// </summary>
		private Color _headerBackgroundColor;
		/// <summary>
		/// The header foreground color
		/// </summary>
		private Color _headerForeColor;
		/// <summary>
		/// The list of items to dispose
		/// </summary>
		private ArrayList _itemsToDispose = new ArrayList();

		/// <summary>
		/// Initializes a new instance of the HubResources class
		/// </summary>
		public HubResources()
		{
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~HubResources()
		{
			// The finalizer passes false, so the tracked items are skipped here. Only an explicit
			// Dispose call releases the pen.
			Dispose(false);
		}

		/// <summary>
		/// Gets the dashed line pen
		/// </summary>
		public Pen DashedLinePen
		{
			get
			{
				// Create one if required.
				if (_dashedLinePen == null)
				{
					// The pen takes GridLineColor at its first read. Setting GridLineColor
					// afterwards does not recolour it, so set the colour before the pen is first
					// used.
					_dashedLinePen = new Pen(this.GridLineColor, 1.0f);
					_dashedLinePen.DashStyle = DashStyle.Dash;
					// The pen is recorded here so Dispose can release it. If the pen was never
					// requested, the list is empty and Dispose releases nothing.
					_itemsToDispose.Add(_dashedLinePen);
				}

				return _dashedLinePen;
			}
		}
		/// <summary>
		/// Gets or sets the grid line color
		/// </summary>
		public Color GridLineColor
		{
			get {return _gridLineColor;}
			set {_gridLineColor = value;}
		}
		/// <summary>
		/// Gets or sets the default link color
		/// </summary>
		public Color LinkDefaultColor
		{
			get {return _defaultLinkColor;}
			set {_defaultLinkColor = value;}
		}
		/// <summary>
		/// Gets or sets the hover link color
		/// </summary>
		public Color LinkHoverColor
		{
			get {return _hoverLinkColor;}
			set {_hoverLinkColor = value;}
		}
		/// <summary>
		/// Gets or sets the disabled link color
		/// </summary>
		public Color LinkDisabledColor
		{
			get {return _disabledLinkColor;}
			set {_disabledLinkColor = value;}
		}
		/// <summary>
		/// Gets or sets the foreground color
		/// </summary>
		public Color ForeColor
		{
			get {return _foreColor;}
			set {_foreColor = value;}
		}
		/// <summary>
		/// Gets or sets the header background color
		/// </summary>
		public Color HeaderBackground
		{
			get {return _headerBackgroundColor;}
			set {_headerBackgroundColor = value;}
		}
		/// <summary>
		/// Gets or sets the header foreground color
		/// </summary>
		public Color HeaderForeColor
		{
			get {return _headerForeColor;}
			set {_headerForeColor = value;}
		}
		/// <summary>
		/// Implements the IDisposable method
		/// </summary>
		public void Dispose()
		{
			// Do the actual dispose
			this.Dispose(true);
			// Prevent the Garbage Collector from calling Dispose
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Performs the dispose operation
		/// </summary>
		private void Dispose(Boolean disposing)
		{
			// Other managed objects are touched only on an explicit Dispose, not from the
			// finalizer.
			if (disposing)
			{
				// Dispose of the collected items
				foreach(Object o in _itemsToDispose)
				{
					((IDisposable)o).Dispose();
				}
			}
		}
	}
}
