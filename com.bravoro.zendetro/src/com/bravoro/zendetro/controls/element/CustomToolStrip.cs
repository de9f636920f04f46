/*
 * A tool strip that appends a customise drop-down when it is built and redefines Enabled to leave
 * that drop-down out. Reading Enabled is true if any other item is enabled. Setting it changes
 * every other item, while the customise item stays usable.
 */
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Description of CustomToolStrip.
	/// </summary>
	public class CustomToolStrip:ToolStrip
	{
		System.ComponentModel.IContainer components;
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		
		/// <summary>
		/// The component container is disposed only on explicit disposal; on the finalizer path
		/// only the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Indepotent component disposal
			if (disposing)
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
            // dispose the base class
			base.Dispose (disposing);
		}

		public CustomToolStrip () : base()
		{
			this.InitializeComponent();
			ToolStripCustomiseMenuItem dd=new ToolStripCustomiseMenuItem();
			// Inserting at Items.Count places it after the items present at that moment; items
			// added later follow it.
			this.Items.Insert(this.Items.Count,dd);
		}
		
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint (pe);
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}
		/// <summary>
		/// Because this is declared with new, it only applies when the strip is referenced as
		/// CustomToolStrip; a ToolStrip-typed reference reaches the base Enabled.
		/// </summary>
		public new bool Enabled
		{
			get
			{
				bool enabled=false;
				foreach(ToolStripItem tsi in this.Items)
				{
					if(tsi.Enabled && !(tsi is ToolStripCustomiseMenuItem)) 
					{
						enabled=true;
					}
				}
				return enabled;
			}
			set
			{
				foreach(ToolStripItem tsi in this.Items)
				{
					if(!(tsi is ToolStripCustomiseMenuItem)) 
					{
						tsi.Enabled=value;
					}
				}
			}
		}
	}
}
