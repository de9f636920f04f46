namespace com.bravoro.zendetro.controls.element
{
    partial class SLTPEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SLTPEditor));
            this.removeButton = new System.Windows.Forms.Button();
            this.priceNumeric = new PFNumeric();
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // removeButton
            // 
            this.removeButton.BackColor = System.Drawing.Color.White;
            this.removeButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.removeButton.FlatAppearance.BorderSize = 0;
            this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeButton.Image = ((System.Drawing.Image)(resources.GetObject("removeButton.Image")));
            this.removeButton.Location = new System.Drawing.Point(84, 0);
            this.removeButton.Margin = new System.Windows.Forms.Padding(2);
            this.removeButton.Name = "removeButton";
            this.removeButton.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.removeButton.Size = new System.Drawing.Size(14, 20);
            this.removeButton.TabIndex = 1;
            this.removeButton.UseVisualStyleBackColor = false;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // priceNumeric
            // 
            this.priceNumeric.AltInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priceNumeric.CtrlInc = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.priceNumeric.Dock = System.Windows.Forms.DockStyle.Fill;
            this.priceNumeric.Location = new System.Drawing.Point(0, 0);
            this.priceNumeric.Name = "priceNumeric";
            this.priceNumeric.Size = new System.Drawing.Size(84, 20);
            this.priceNumeric.TabIndex = 0;
            this.priceNumeric.ThousandsSeparator = true;
            this.priceNumeric.ValueDescription = null;
            this.priceNumeric.ValueChanged += new System.EventHandler(this.priceNumeric_ValueChanged);
            this.priceNumeric.KeyDown += new System.Windows.Forms.KeyEventHandler(this.priceNumeric_KeyDown);
            // 
            // SLTPEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.priceNumeric);
            this.Controls.Add(this.removeButton);
            this.Name = "SLTPEditor";
            this.Size = new System.Drawing.Size(98, 20);
            ((System.ComponentModel.ISupportInitialize)(this.priceNumeric)).EndInit();
            this.ResumeLayout(false);
        }

        private PFNumeric priceNumeric;
        private System.Windows.Forms.Button removeButton;
    }
}
