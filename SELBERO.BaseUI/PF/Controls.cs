/*
 * Holds two controls: a header that shows two variables of a DisplayManager's source, and a
 * spinning progress ring drawn on a timer. The header binds once, registers with the manager and
 * refreshes both labels through the UI-thread helper on each UpdateFromSource. The ring's timer
 * runs only while the control is visible, and each tick advances the step that OnPaint uses to
 * fade the arcs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SELBERO.BaseUI.GenericControl;
using SELBERO.BaseUI.GenericControl.BaseData;

namespace SELBERO.PF.BaseUi.UI.Controls
{
    /// <summary>
    /// The header of a GUI: the device name and the device family from their variables.
    /// </summary>
    public class ctrlHeaderControl : UserControl, IBoundControl
    {
        private readonly Label m_Name;
        private readonly Label m_Family;
        private DisplayManager m_Manager;

        public ctrlHeaderControl()
        {
            m_Family = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
            // The name label docks left and is added after the fill label, so the family text
            // takes the rest of the width.
            m_Name = new Label { Dock = DockStyle.Left, Width = 250, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
            m_Name.Font = new Font(m_Name.Font, FontStyle.Bold);
            Controls.Add(m_Family);
            Controls.Add(m_Name);
        }

        public string VariableDeviceName { get; set; } = "";

        public string VariableDeviceFamily { get; set; } = "";

        public bool ShowBorder
        {
            get { return BorderStyle == BorderStyle.FixedSingle; }
            set { BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None; }
        }

        IEnumerable<string> IBoundControl.BoundVariables => new[] { VariableDeviceName, VariableDeviceFamily };

        void IBoundControl.Bind(DisplayManager manager)
        {
            if (m_Manager != null)
            {
                return;
            }
            m_Manager = manager;
            // The header binds without checking that its variables exist; Read handles missing
            // ones.
            manager.Register(this);
            ((IBoundControl)this).UpdateFromSource();
        }

        void IBoundControl.UpdateFromSource()
        {
            BaseControl.OnUiThread(this, () =>
            {
                m_Name.Text = Read(VariableDeviceName);
                m_Family.Text = Read(VariableDeviceFamily);
            });
        }

        private string Read(string variableName)
        {
            // A missing variable falls back to the source's label for that name, or to an empty
            // text.
            if (m_Manager.Source.Exists(variableName))
            {
                return Convert.ToString(m_Manager.Source.GetValue(variableName));
            }
            return m_Manager.Source.GetLabel(variableName) ?? "";
        }

        protected override void Dispose(bool disposing)
        {
            m_Manager?.Unregister(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A turning ring of arcs telling that a search runs.
    /// </summary>
    public class ctrlProgressCircle : Control
    {
        private readonly Timer m_Timer = new Timer { Interval = 100 };
        private int m_Step;

        public ctrlProgressCircle()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            m_Timer.Tick += (s, e) =>
            {
                // The step wraps at the arc count; Math.Max stops a zero count from dividing by
                // zero.
                m_Step = (m_Step + 1) % Math.Max(1, NumberOfArcs);
                Invalidate();
            };
        }

        public int NumberOfArcs { get; set; } = 12;

        public Color RingColor { get; set; } = Color.White;

        public int RingThickness { get; set; } = 10;

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The timer follows Visible, so a hidden ring stops repainting.
            m_Timer.Enabled = Visible;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int arcs = Math.Max(1, NumberOfArcs);
            float sweep = 360f / arcs;
            // The ring is drawn in the largest square that fits, inset by one pixel.
            int size = Math.Min(Width, Height) - 2;
            var bounds = new Rectangle(1, 1, size, size);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The pen is at most a quarter of the square's side and at least one pixel wide.
            int thickness = Math.Max(1, Math.Min(RingThickness, size / 4));
            using (var ring = new Pen(RingColor, thickness))
            {
                e.Graphics.DrawEllipse(ring, bounds);
            }
            for (int i = 0; i < arcs; i++)
            {
                // Example with 12 arcs and m_Step 3: arc 2 gives (2+12-3)%12+1 = 12, so alpha is
                // 255, and arc 3 gives 1, so alpha is 21. The brightest arc sits just behind the
                // step and moves one arc per tick.
                int alpha = 255 * ((i + arcs - m_Step) % arcs + 1) / arcs;
                using (var pen = new Pen(Color.FromArgb(alpha, ForeColor), thickness))
                {
                    // Each arc starts at its slot and covers 70% of it, leaving a gap: 12 arcs
                    // give 30° slots and 21° arcs.
                    e.Graphics.DrawArc(pen, bounds, i * sweep, sweep * 0.7f);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the timer is held across paints; the pens are disposed after each use.
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
