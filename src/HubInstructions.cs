/*
 * Shows instruction text in a borderless read-only rich text box framed by padding panels and
 * sizes the control's height to fit that text. Setting ContentDescription loads the value as RTF,
 * or as plain text if that fails, and then calls AdjustSize. AdjustSize adds the top and bottom
 * panel heights to a height that CalculateTextboxHeight measures line by line. OnResize also calls
 * AdjustSize, so a width change re-measures the wrapped text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Sage.Windows.Forms.Controls.HubControl.Properties;
using System.Drawing.Drawing2D;


namespace Sage.Windows.Forms.Controls.HubControl
{
    /// <summary>
    /// Custom user control for displaing hub content instructions.
    /// </summary>
    sealed public class HubInstructions : UserControl
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public HubInstructions()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods & Properties

        /// <summary>
        /// Text associated with the instructions.
        /// </summary>
        [Browsable(false)]
        public string ContentDescription
        {
            get
            {
                return txtInstructions.Text;
            }
            set
            {
                try
                {
                    // Assigning text that is not valid RTF makes the Rtf setter throw, and the
                    // catch then loads the value as plain text.
                    txtInstructions.Rtf = value.Trim();
                }
                catch // assume not rtf and just set the text
                {
                    // build a string by line so that blank lines are preserved
                    string seperators = "\r\n";
                    // Splitting on both characters turns each "\r\n" into an extra empty piece.
                    // Empty and whitespace-only pieces are dropped, and exactly one blank line is
                    // put between kept lines: "A\r\n\r\nB" splits to "A","","","","B" and becomes
                    // "A","","B".
                    string[] split = value.Split(seperators.ToCharArray());
                    System.Collections.Specialized.StringCollection lines = new System.Collections.Specialized.StringCollection();

                    foreach (string splitVal in split)
                    {
                        if (splitVal.Trim().Length > 0) // is this a real value
                        {
                            if (lines.Count > 0)
                            {
                                lines.Add("");
                            }
                            lines.Add(splitVal.Trim());
                        }
                    }

                    // Lines takes a string array, so the collection is copied into one.
                    string[] linesArray = new string[lines.Count];
                    lines.CopyTo(linesArray, 0);
                    this.txtInstructions.Lines = linesArray;

                }
                // Runs after either branch, so the height follows the new content.
                this.AdjustSize();
            }
        }

        /// <summary>
        /// Adjust the size of the control.
        /// </summary>
        public void AdjustSize()
        {
            // Example: top 10, bottom 10 and measured text 39 give a height of 59.
            this.Height = pnlTopOffset.Height + pnlBottomOffset.Height + this.CalculateTextboxHeight();
        }

        #endregion 

        #region Event Handling Methods/Overrides
        /// <summary>
        /// Used to handle any resizing on the control.
        /// </summary>
        /// <param name="e">EventArgs</param>
        override protected void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.AdjustSize();
        }
        #endregion

        #region Private/protected Methods & Properties

        // Calculate the height of the textbox.
        private int CalculateTextboxHeight()
        {
            int height = txtInstructions.Height;
            // Measures with the text box's own graphics so its font and device apply; the object
            // is disposed once measuring ends.
            Graphics ownerGraphics = txtInstructions.CreateGraphics();

            if (ownerGraphics != null)
            {
                float offset = 3;      
                int width = txtInstructions.Width;
                
                // Blank lines are measured as this resource string wrapped at the box width, so
                // they take up vertical space.
                SizeF emptyLineSize = ownerGraphics.MeasureString(Resources.WGSTRING, txtInstructions.Font, width);

                if ((txtInstructions.Lines != null) && (txtInstructions.Lines.Length > 0))
                {
                    foreach (string line in txtInstructions.Lines)
                    {
                        SizeF textSize;

                        if (string.IsNullOrEmpty(line))
                        {
                            textSize = emptyLineSize;
                        }
                        else
                        {
                            // ToSize truncates to whole pixels here, while the blank-line size
                            // keeps its fraction.
                            textSize = ownerGraphics.MeasureString(line, txtInstructions.Font, width).ToSize();
                        }

                        if (offset > 0)
                        {
                            offset += 3;
                        }
                        offset += textSize.Height;
                    }
                }

                if (offset > 0)
                {
                    // Convert.ToInt32 rounds the float to the nearest integer.
                    height = Convert.ToInt32(offset);
                }
                ownerGraphics.Dispose();
            }
            // Without a graphics object, the box's current height is returned unchanged.
            return height;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer Generated Code

        private Panel pnlDescriptionArea;
        private Panel pnlDescOffset;
        /// <summary>
        /// The heights of this panel and pnlBottomOffset, set from resources, are the padding that
        /// AdjustSize adds.
        /// </summary>
        private Panel pnlTopOffset;
        private Panel pnlBottomOffset;
        private Panel pnlRightSpacer;
        private RichTextBox txtInstructions;
        private System.ComponentModel.IContainer components = null;
       
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Sage.Windows.Forms.Controls.HubControl.HubInstructions));
            this.pnlDescriptionArea = new System.Windows.Forms.Panel();
            this.txtInstructions = new System.Windows.Forms.RichTextBox();
            this.pnlTopOffset = new System.Windows.Forms.Panel();
            this.pnlBottomOffset = new System.Windows.Forms.Panel();
            this.pnlRightSpacer = new System.Windows.Forms.Panel();
            this.pnlDescOffset = new System.Windows.Forms.Panel();
            this.pnlDescriptionArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDescriptionArea
            // 
            this.pnlDescriptionArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(224)))), ((int)(((byte)(243)))));
            this.pnlDescriptionArea.Controls.Add(this.txtInstructions);
            this.pnlDescriptionArea.Controls.Add(this.pnlTopOffset);
            this.pnlDescriptionArea.Controls.Add(this.pnlBottomOffset);
            this.pnlDescriptionArea.Controls.Add(this.pnlRightSpacer);
            this.pnlDescriptionArea.Controls.Add(this.pnlDescOffset);
            resources.ApplyResources(this.pnlDescriptionArea, "pnlDescriptionArea");
            this.pnlDescriptionArea.Name = "pnlDescriptionArea";
            // 
            // txtInstructions
            // 
            resources.ApplyResources(this.txtInstructions, "txtInstructions");
            this.txtInstructions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(224)))), ((int)(((byte)(243)))));
            this.txtInstructions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtInstructions.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.txtInstructions.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(82)))), ((int)(((byte)(77)))), ((int)(((byte)(73)))));
            this.txtInstructions.Name = "txtInstructions";
            this.txtInstructions.ReadOnly = true;
            this.txtInstructions.TabStop = false;
            // 
            // pnlTopOffset
            // 
            this.pnlTopOffset.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pnlTopOffset, "pnlTopOffset");
            this.pnlTopOffset.Name = "pnlTopOffset";
            // 
            // pnlBottomOffset
            // 
            this.pnlBottomOffset.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pnlBottomOffset, "pnlBottomOffset");
            this.pnlBottomOffset.Name = "pnlBottomOffset";
            // 
            // pnlRightSpacer
            // 
            resources.ApplyResources(this.pnlRightSpacer, "pnlRightSpacer");
            this.pnlRightSpacer.Name = "pnlRightSpacer";
            // 
            // pnlDescOffset
            // 
            this.pnlDescOffset.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pnlDescOffset, "pnlDescOffset");
            this.pnlDescOffset.Name = "pnlDescOffset";
            // 
            // HubInstructions
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pnlDescriptionArea);
            resources.ApplyResources(this, "$this");
            this.Name = "HubInstructions";
            this.pnlDescriptionArea.ResumeLayout(false);
            this.pnlDescriptionArea.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
