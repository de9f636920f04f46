/*
 * Shows a vertical stack of 20-pixel radio buttons and reports the chosen one through Value, which
 * returns the Tag of the first checked button. One constructor builds a two-button true/false
 * choice. The other builds one button per object in an array, with the object as its Tag and a
 * resource lookup as its text. Each button's CheckedChanged is passed on as ValueChanged, but only
 * after the constructor has finished and set firingEvents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
using System.ComponentModel;

namespace com.bravoro.zendetro.controls.element
{
    /// <summary>
    /// Панель переключения вариантов
    /// </summary>

    public class MultyChoicePanel : System.Windows.Forms.UserControl
    {
        #region Контроллер жизненного цикла
        private IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // MultyChoicePanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MultyChoicePanel";
            this.Size = new System.Drawing.Size(153, 29);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// The designer size gives a width of 153, which later buttons copy. Height is cut to 5
        /// here until a variant constructor sets the real height from its button count.
        /// </summary>
        public MultyChoicePanel()
        {
            InitializeComponent();
            AutoSize = false;
            AutoScaleMode = AutoScaleMode.None;
            Height = 5;
        }
        #endregion

        #region Обработка событий
        /// <summary>
        /// Switching a radio button raises CheckedChanged on both the button being cleared and the
        /// one being checked, so one user change reaches subscribers twice.
        /// </summary>
        public event EventHandler ValueChanged;
        /// <summary>
        /// Stays false while the buttons are created and pre-checked, so the initial selection
        /// raises no ValueChanged.
        /// </summary>
        private bool firingEvents = false;
        #endregion

        #region Включение вариантов в панель
        /// <summary>
        /// Создать панель переключения вариантов (да/нет)
        /// </summary>
        public MultyChoicePanel(string trueStr, string falseStr, bool value) : this()
        {
            RadioButton button = new RadioButton();
            //
            // buttonTrue
            //
            button.Text = trueStr;
            button.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            button.ForeColor = Color.FromArgb(40, 40, 40);
            button.Cursor = Cursors.Hand;
            button.AutoSize = false;
            button.Height = 20;
            button.AutoEllipsis = true;
            // The button takes the panel's current width, and the left and right anchors then
            // stretch it with the panel.
            button.Width = Width;
            button.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            button.Margin = new Padding(30, 3, 3, 0);
            button.CheckedChanged += ChildControlValueChanged;
            // The Tag is what Value returns when this button is checked: true here, false on the
            // second button.
            button.Tag = true;
            button.Left = 0;
            button.Top = 0;
            Controls.Add(button);
            if (value)
                button.Checked = true;
            //
            // buttonFalse
            //
            button = new RadioButton();
            button.Text = falseStr;
            button.Font = new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            button.ForeColor = Color.FromArgb(40, 40, 40);
            button.Cursor = Cursors.Hand;
            button.AutoSize = false;
            button.Height = 20;
            button.Width = Width;
            button.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            button.AutoEllipsis = true;
            button.Margin = new Padding(30, 3, 3, 0);
            button.CheckedChanged += ChildControlValueChanged;
            button.Tag = false;
            button.Left = 0;
            // The second button sits one row below the first, at 20 pixels, giving the panel its
            // total height of 40.
            button.Top = 20;
            Controls.Add(button);
            if (!value)
                button.Checked = true;
            Height = 40;
            firingEvents = true;
        }

        /// <summary>
        /// A variant is pre-checked when its ToString equals curValue.ToString, so an int 5 matches
        /// the string "5". With no match, nothing is checked and Value returns null.
        /// </summary>
        public MultyChoicePanel(object[] variants, object curValue) : this()
        {
            int curTop = 0;
            for (int i = 0; i < variants.Length; i++)
            {
                RadioButton button = new RadioButton();
                button.Text = Resources.getResource(variants[i].ToString());
                button.Font =  new Font("Tahoma", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
                button.ForeColor = Color.FromArgb(40, 40, 40);
                button.Cursor = Cursors.Hand;
                button.AutoSize = false;
                button.Width = Width;
                button.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                button.Height = 20;
                button.AutoEllipsis = true;
                button.Margin = new Padding(30, 3, 3, 0);
                button.CheckedChanged += ChildControlValueChanged;
                button.Tag = variants[i];
                button.Left = 0;
                button.Top = curTop;
                curTop += 20;
                Controls.Add(button);
                if ((curValue != null) && (variants[i] != null) && curValue.ToString() == variants[i].ToString())
                    button.Checked = true;
            }
            // The height is 20 pixels per variant, so an empty array gives a panel of height 0.
            Height = curTop;
            firingEvents = true;
        }
        #endregion

        #region Внутренние методы
        void ChildControlValueChanged(object sender, EventArgs e)
        {
            if ((firingEvents) && (ValueChanged != null))
                ValueChanged(this, e);
        }

        /// <summary>
        /// Установленное значение
        /// </summary>
        public object Value
        {
            // Every child is cast to RadioButton, so adding any other control to the panel makes
            // this getter throw.
            get
            {
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (((RadioButton)Controls[i]).Checked)
                        return ((RadioButton)Controls[i]).Tag;
                }
                return null;
            }
        }
        #endregion
    }
}
