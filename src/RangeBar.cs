#region " IMPORTS "

using System;
using System.Drawing;
using System.Windows.Forms;
#endregion


//####################################################################################

namespace RangeBar {
    #region " public class RangeBar "
    //######################################################################################################

    /// <summary>
    /// Represents a bar that contains ranges.
    /// </summary>
    public class RangeBar : UserControl {

        #region " private vars "
        /// <summary>
        /// This is the parent span. Its start and end act as Minimum and Maximum, and the
        /// constructor sets them to 0 and 100.
        /// </summary>
        private RangeObject priv_MyRange = new RangeObject(0, 0);
        private System.Collections.Generic.List<RangeObject> priv_ListOfRangeObjects = new System.Collections.Generic.List<RangeObject>();
        /// <summary>
        /// This holds the painted rectangles in the same order as the list of ranges. It stays
        /// empty until UpdateRectangles runs.
        /// </summary>
        private Rectangle[] priv_MyRectangles = new Rectangle[] { };
        private Color priv_BackColor1 = Color.Aqua;
        private Color priv_BackColor2 = Color.DarkBlue;
        private float priv_BackGradientAngle = 90;

        private Color priv_RangeColor1 = Color.DarkOrchid;
        private Color priv_RangeColor2 = Color.Black;
        private float priv_RangeGradientAngle = 90;
        #endregion

        #region " events "
        /// <summary>
        /// This is the method that will handle the RangeHit event.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">This holds the event arguments</param>
        public delegate void RangeHitEventHandler(object sender, RangeHitEventArgs e);

        /// <summary>
        /// This event is raised when the users clicks on a range.
        /// </summary>
        public event RangeHitEventHandler RangeHit;
        #endregion

        #region " public constructor "
        /// <summary>
        /// Default Constructor
        /// </summary>
        public RangeBar() {
            InitializeComponent();

            // Default control number Range
            this.priv_MyRange.Start = 0;
            this.priv_MyRange.End = 100;

            // For the designer
            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime) {
                RangeObject R = new RangeObject(20, 30);
                // This uses the size at this point in construction, which InitializeComponent has
                // just set to 528 by 83.
                R.UpdateRectangle(this.priv_MyRange.Start, this.priv_MyRange.End, this.Width, this.Height);
                this.priv_ListOfRangeObjects.Add(R);
                R = null;

                R = new RangeObject(50, 75);
                R.UpdateRectangle(this.priv_MyRange.Start, this.priv_MyRange.End, this.Width, this.Height);
                this.priv_ListOfRangeObjects.Add(R);
                R = null;
                UpdateRectangles();
            }
        }
        #endregion

        #region " public properties "

        #region " overrides "
        /// <summary>
        /// This is the Background Color.  It is hidden since the back color is determined by BackgroundColor1 and BackgroundColor2.
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Color BackColor {
            // This only passes through to the base class. It is hidden because painting fills the
            // whole client area with the gradient instead.
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// This is the background image.  It is hidden since it's not supported.
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override Image BackgroundImage {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>
        /// This is the background image layout.  It is hidden since it's not supported.
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }
        #endregion

        /// <summary>
        /// Sets the Minimum Range.
        /// </summary>
        [System.ComponentModel.Category("Range"), System.ComponentModel.Description("Sets the Minimum Range.")]
        public double Minimum {
            get { return this.priv_MyRange.Start; }
            set {
                // Nothing checks that Minimum stays below Maximum. The rectangles are rescaled at
                // once with whatever pair is current.
                this.priv_MyRange.Start = value;
                UpdateRectangles();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Sets the Maximum Range.
        /// </summary>
        [System.ComponentModel.Category("Range"), System.ComponentModel.Description("Sets the Maximum Range.")]
        public double Maximum {
            get { return this.priv_MyRange.End; }
            set {
                // Nothing checks that Maximum stays above Minimum. Setting it equal to Minimum
                // makes the scale non-finite for every range.
                this.priv_MyRange.End = value;
                UpdateRectangles();
                this.Invalidate();
            }
        }

        /// <summary>
        /// This is the backgrounds' first gradient color.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("This is the backgrounds' first gradient color.")]
        public Color BackgroundColor1 {
            get { return this.priv_BackColor1; }
            set {
                this.priv_BackColor1 = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This is the backgrounds' second gradient color.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("This is the backgrounds' second gradient color.")]
        public Color BackgroundColor2 {
            get { return this.priv_BackColor2; }
            set {
                this.priv_BackColor2 = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This is the backgrounds' gradient angle.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("This is the backgrounds' gradient angle.")]
        public float BackgroundGradientAngle {
            get { return this.priv_BackGradientAngle; }
            set {
                this.priv_BackGradientAngle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This is the ranges' first gradient color.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("This is the ranges' first gradient color.")]
        public Color RangeColor1 {
            get { return this.priv_RangeColor1; }
            set {
                this.priv_RangeColor1 = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This is the ranges' second gradient color.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("This is the ranges' second gradient color.")]
        public Color RangeColor2 {
            get { return this.priv_RangeColor2; }
            set {
                this.priv_RangeColor2 = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This is the ranges' gradient angle.
        /// </summary>
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("This is the ranges' gradient angle.")]
        public float RangeGradientAngle {
            get { return this.priv_RangeGradientAngle; }
            set {
                this.priv_RangeGradientAngle = value;
                this.Invalidate();
            }
        }
        #endregion

        #region " form events "
        private void RangeBar_Resize(object sender, EventArgs e) {
            // A new width changes the scale, so every rectangle must be recomputed before
            // repainting.
            UpdateRectangles();
            this.Invalidate();
        }

        private void RangeBar_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
            System.Drawing.Brush Brush;
            // The background gradient fills the whole client area first. The range rectangles are
            // painted over it afterwards, so this order decides what shows on top.
            Brush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, this.priv_BackColor1, this.priv_BackColor2, this.priv_BackGradientAngle);
            e.Graphics.FillRectangle(Brush, this.ClientRectangle);
            Brush.Dispose();

            System.Drawing.Brush Brush2;
            foreach (Rectangle r in this.priv_MyRectangles) {
                // Each range gets its own gradient brush sized to its rectangle. The gradient
                // therefore spans the range, not the whole control. The brush refuses a rectangle
                // with no width, so such a range is left unpainted.
                if (r.Width == 0) { continue; }
                Brush2 = new System.Drawing.Drawing2D.LinearGradientBrush(r, this.priv_RangeColor1, this.priv_RangeColor2, this.priv_RangeGradientAngle);
                e.Graphics.FillRectangle(Brush2, r);
                Brush2.Dispose();
            }
        }
        #endregion

        #region " overrides "
        /// <summary>
        /// This checks if the mouse clicked within a range.
        /// </summary>
        /// <param name="e">EventArguments</param>
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);

            double HitValue = 0;
            // Every range that contains the click raises its own RangeHit, in list order. A click
            // where ranges overlap therefore raises the event more than once. The loop runs over a
            // copy, so a handler may add or remove ranges.
            foreach (RangeObject r in this.priv_ListOfRangeObjects.ToArray()) {
                if (r.IsInRange(e.X, out HitValue)) {
                    RangeHitEventArgs ee = new RangeHitEventArgs(HitValue, r.Start, r.End);
                    if (this.RangeHit != null) {
                        this.RangeHit(this, ee);
                    }
                }
            }
        }

        /// <summary>
        /// This destroys any component objects we may have.
        /// </summary>
        /// <param name="disposing">This determines which object we are destroying</param>
        protected override void Dispose(bool disposing) {
            // The components container is only created by designer code. It may be null, so it is
            // checked before disposing.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region " private methods "
        /// <summary>
        /// This redraws the rectangles within the ranges.
        /// </summary>
        private void UpdateRectangles() {
            // The array is rebuilt to match the list's size and order each time. Paint draws only
            // this snapshot, so any change to the list or to the span must call this method before
            // Invalidate.
            this.priv_MyRectangles = new Rectangle[this.priv_ListOfRangeObjects.Count];
            int i = 0;
            foreach (RangeObject r in this.priv_ListOfRangeObjects) {
                // Every range is rescaled against the current span and control size. That is why
                // Minimum, Maximum, resize, add and remove all route through here.
                r.UpdateRectangle(this.priv_MyRange.Start, this.priv_MyRange.End, this.Width, this.Height);
                this.priv_MyRectangles[i++] = r.Rect;
            }
        }
        #endregion

        #region " public methods "
        /// <summary>
        /// This adds a range to the control
        /// </summary>
        /// <param name="RangeStart">Start of the range</param>
        /// <param name="RangeEnd">End of the range</param>
        public void AddRange(double RangeStart, double RangeEnd) {
            // Equal start and end are allowed and give a zero-width rectangle. Values outside
            // Minimum to Maximum are not rejected and map to pixels off the visible area.
            if (RangeStart > RangeEnd) {
                throw new ArgumentOutOfRangeException("RangeEnd", RangeEnd, "RangeEnd value is less than RangeStart value.");
            }
            RangeObject R = new RangeObject(RangeStart, RangeEnd);
            // The rectangles are computed here and then again by UpdateRectangles below. The later
            // call is what puts the new range into the painted array.
            R.UpdateRectangle(this.priv_MyRange.Start, this.priv_MyRange.End, this.Width, this.Height);
            this.priv_ListOfRangeObjects.Add(R);
            R = null;
            UpdateRectangles();
            this.Invalidate();
        }

        /// <summary>
        /// This removes a range from the control
        /// </summary>
        /// <param name="RangeStart">Start of the range</param>
        /// <param name="RangeEnd">End of the range</param>
        public void RemoveRange(double RangeStart, double RangeEnd) {
            foreach (RangeObject r in this.priv_ListOfRangeObjects) {
                // Ranges match only by exact double equality with the values given to AddRange.
                // Only the first match is removed, so duplicates stay until removed one call at a
                // time.
                if (r.Start == RangeStart && r.End == RangeEnd) {
                    // Removing inside the foreach is only workable because the loop breaks right
                    // away. Iterating further after changing the list would make the enumerator
                    // throw.
                    this.priv_ListOfRangeObjects.Remove(r);
                    UpdateRectangles();
                    this.Invalidate();
                    break;
                }
            }
        }
        #endregion

        #region " private vars, methods, consts, etc. "
        private System.ComponentModel.IContainer components;

        private void InitializeComponent() {
            this.SuspendLayout();
            //
            // RangeBar
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RangeBar";
            this.Size = new System.Drawing.Size(528, 83);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RangeBar_Paint);
            this.Resize += new System.EventHandler(this.RangeBar_Resize);
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion

    #region " public class RangeHitEventArgs "
    //######################################################################################################

    /// <summary>
    /// This holds Range event arguments.
    /// </summary>
    public class RangeHitEventArgs : EventArgs {

        /// <summary>
        /// This is the value of the user's mouse click.
        /// </summary>
        public double HitValue;

        /// <summary>
        /// This is the start of the range that got hit.
        /// </summary>
        public double RangeStart;

        /// <summary>
        /// This is the end of the range that got hit.
        /// </summary>
        public double RangeEnd;

        /// <summary>
        /// This is the event constructor.
        /// </summary>
        /// <param name="HitValue">This is the value of the user's mouse click.</param>
        /// <param name="RangeStart">This is the start of the range that got hit.</param>
        /// <param name="RangeEnd">This is the end of the range that got hit.</param>
        public RangeHitEventArgs(double HitValue, double RangeStart, double RangeEnd) {
            this.HitValue = HitValue;
            this.RangeStart = RangeStart;
            this.RangeEnd = RangeEnd;
        }
    }
    #endregion

    #region " internal class RangeObject "
    //######################################################################################################

    /// <summary>
    /// This holds a single range.  It's internal because the order in this class must
    /// match the order of the ranges within the collection list.
    /// </summary>
    internal class RangeObject {
        private double priv_Start;
        private double priv_End;
        private int priv_DisplayStart;
        private int priv_DisplayEnd;
        private int priv_DisplayHeight;
        private double priv_scale;
        private double priv_ParentStart;



        /// <summary>
        /// Start of range
        /// </summary>
        public double Start {
            get { return this.priv_Start; }
            set { this.priv_Start = value; }
        }

        /// <summary>
        /// End of range
        /// </summary>
        public double End {
            get { return this.priv_End; }
            set { this.priv_End = value; }
        }

        /// <summary>
        /// Rectangle representing the range.
        /// </summary>
        public Rectangle Rect {
            // The rectangle always runs from the top edge at y 0 and is the full stored height.
            // Its width is the end pixel minus the start pixel.
            get { return new Rectangle(this.priv_DisplayStart, 0, (this.priv_DisplayEnd - this.priv_DisplayStart), this.priv_DisplayHeight); }
        }

        /// <summary>
        /// Creates a new RangeObject
        /// </summary>
        /// <param name="Start">Start of range</param>
        /// <param name="End">End of range</param>
        public RangeObject(double Start, double End) {
            this.priv_Start = Start;
            this.priv_End = End;
        }

        /// <summary>
        /// Sizes the rectangle within its parent container.
        /// </summary>
        /// <param name="ParentStart">Parent's beginning</param>
        /// <param name="ParentEnd">Parent's Ending</param>
        /// <param name="DisplayWidth">Width of parent's drawing area</param>
        /// <param name="DisplayHeight">Height of parent's drawing area</param>
        public void UpdateRectangle(double ParentStart, double ParentEnd, int DisplayWidth, int DisplayHeight) {
            // The scale is pixels per unit of the parent span. With the default span of 0 to 100
            // and the designer width of 528 it is 5.28. When ParentEnd equals ParentStart, this
            // double division gives infinity or NaN instead of throwing.
            priv_scale = DisplayWidth / (ParentEnd - ParentStart);
            priv_ParentStart = ParentStart;
            // The value is truncated toward zero, not rounded. A range from 20 to 30 on a span of
            // 0 to 100 at width 528 starts at pixel 105 (105.6 truncated) and ends at pixel 158
            // (158.4 truncated).
            this.priv_DisplayStart = (int)((this.priv_Start - ParentStart) * priv_scale);
            this.priv_DisplayEnd = (int)((this.priv_End - ParentStart) * priv_scale);
            this.priv_DisplayHeight = DisplayHeight;
        }

        /// <summary>
        /// Determines if a value is in range.
        /// </summary>
        /// <param name="TestValue">Input value</param>
        /// <param name="HitValue">Hit value</param>
        /// <returns>True if TestValue is in range.  The HitValue is the hit range value.</returns>
        public bool IsInRange(int TestValue, out double HitValue) {
            HitValue = 0;
            // Both ends are inclusive, so a click on either boundary pixel counts as a hit.
            // Overlapping ranges, or ranges that share a boundary pixel, can both match the same
            // click.
            if (TestValue >= priv_DisplayStart && TestValue <= priv_DisplayEnd) {
                // The click pixel is turned back into a value with the span start and scale from
                // the last UpdateRectangle call, so that call must come first. With the span
                // starting at 0 and a scale of 5.28, pixel 132 gives 25.
                HitValue = priv_ParentStart + TestValue / priv_scale;
                return true;
            } else {
                return false;
            }
        }
    }
    #endregion
}
