/*
 * Serves as a container for toolbar and panel ImageList objects, whose images InitializeComponent
 * loads from the form's embedded resources. Instance lazily creates and caches one form. The
 * explicit IImageList members hand out the same lists as the public fields, so callers on either
 * path share one set of images.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.bravoro.zendetro.client.builtin
{
	public class ImageLists : System.Windows.Forms.Form, com.bravoro.zendetro.util.IImageList
	{
		public System.Windows.Forms.ImageList imageList_IndicatorsToolBar;
		/// <summary>
		/// Unlike the other lists, this one loads no image stream and starts empty, set only to
		/// 16x16 pixels at 32-bit color.
		/// </summary>
		public System.Windows.Forms.ImageList imageList_PanelsGroup;
		public System.Windows.Forms.ImageList imageList_DrawingToolBar;
		public System.Windows.Forms.ImageList imageList_PanelsToolBar;
		public System.Windows.Forms.ImageList imageList_TicTypeToolBar;
		public System.Windows.Forms.ImageList imageList_WindowsToolBar;
		public System.Windows.Forms.ImageList imageList_MainToolBar;
		public System.Windows.Forms.ImageList imageList_ActionToolbar;
		public System.Windows.Forms.ImageList imageList_ChartTypeToolBar;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds a new form, and with it a fresh copy of every list, on each call; Instance calls
		/// it once and keeps the result.
		/// </summary>
		public static ImageLists GetInstance()
		{
			ImageLists il = new ImageLists();
			return il;
		}

		public ImageLists()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The lists were created with components as their container, so disposing it disposes
			// all of them too.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageLists));
            this.imageList_IndicatorsToolBar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_PanelsGroup = new System.Windows.Forms.ImageList(this.components);
            this.imageList_DrawingToolBar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_PanelsToolBar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_TicTypeToolBar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_WindowsToolBar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_MainToolBar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_ActionToolbar = new System.Windows.Forms.ImageList(this.components);
            this.imageList_ChartTypeToolBar = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList_IndicatorsToolBar
            // 
            this.imageList_IndicatorsToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_IndicatorsToolBar.ImageStream")));
            this.imageList_IndicatorsToolBar.TransparentColor = System.Drawing.Color.White;
            this.imageList_IndicatorsToolBar.Images.SetKeyName(0, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(1, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(2, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(3, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(4, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(5, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(6, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(7, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(8, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(9, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(10, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(11, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(12, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(13, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(14, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(15, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(16, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(17, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(18, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(19, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(20, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(21, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(22, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(23, "");
            this.imageList_IndicatorsToolBar.Images.SetKeyName(24, "");
            // 
            // imageList_PanelsGroup
            // 
            this.imageList_PanelsGroup.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList_PanelsGroup.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList_PanelsGroup.TransparentColor = System.Drawing.Color.White;
            // 
            // imageList_DrawingToolBar
            // 
            this.imageList_DrawingToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_DrawingToolBar.ImageStream")));
            this.imageList_DrawingToolBar.TransparentColor = System.Drawing.Color.White;
            this.imageList_DrawingToolBar.Images.SetKeyName(0, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(1, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(2, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(3, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(4, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(5, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(6, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(7, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(8, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(9, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(10, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(11, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(12, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(13, "");
            this.imageList_DrawingToolBar.Images.SetKeyName(14, "");
            // 
            // imageList_PanelsToolBar
            // 
            this.imageList_PanelsToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_PanelsToolBar.ImageStream")));
            this.imageList_PanelsToolBar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_PanelsToolBar.Images.SetKeyName(0, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(1, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(2, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(3, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(4, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(5, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(6, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(7, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(8, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(9, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(10, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(11, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(12, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(13, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(14, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(15, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(16, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(17, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(18, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(19, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(20, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(21, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(22, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(23, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(24, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(25, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(26, "depth.ico");
            this.imageList_PanelsToolBar.Images.SetKeyName(27, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(28, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(29, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(30, "");
            this.imageList_PanelsToolBar.Images.SetKeyName(31, "");
            // 
            // imageList_TicTypeToolBar
            // 
            this.imageList_TicTypeToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_TicTypeToolBar.ImageStream")));
            this.imageList_TicTypeToolBar.TransparentColor = System.Drawing.Color.White;
            this.imageList_TicTypeToolBar.Images.SetKeyName(0, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(1, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(2, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(3, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(4, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(5, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(6, "");
            this.imageList_TicTypeToolBar.Images.SetKeyName(7, "");
            // 
            // imageList_WindowsToolBar
            // 
            this.imageList_WindowsToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_WindowsToolBar.ImageStream")));
            this.imageList_WindowsToolBar.TransparentColor = System.Drawing.Color.White;
            this.imageList_WindowsToolBar.Images.SetKeyName(0, "");
            this.imageList_WindowsToolBar.Images.SetKeyName(1, "");
            this.imageList_WindowsToolBar.Images.SetKeyName(2, "");
            this.imageList_WindowsToolBar.Images.SetKeyName(3, "");
            this.imageList_WindowsToolBar.Images.SetKeyName(4, "");
            this.imageList_WindowsToolBar.Images.SetKeyName(5, "");
            // 
            // imageList_MainToolBar
            // 
            this.imageList_MainToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_MainToolBar.ImageStream")));
            this.imageList_MainToolBar.TransparentColor = System.Drawing.Color.White;
            this.imageList_MainToolBar.Images.SetKeyName(0, "");
            this.imageList_MainToolBar.Images.SetKeyName(1, "open.bmp");
            this.imageList_MainToolBar.Images.SetKeyName(2, "save.bmp");
            this.imageList_MainToolBar.Images.SetKeyName(3, "");
            this.imageList_MainToolBar.Images.SetKeyName(4, "");
            this.imageList_MainToolBar.Images.SetKeyName(5, "");
            this.imageList_MainToolBar.Images.SetKeyName(6, "");
            this.imageList_MainToolBar.Images.SetKeyName(7, "");
            this.imageList_MainToolBar.Images.SetKeyName(8, "");
            this.imageList_MainToolBar.Images.SetKeyName(9, "general.ico");
            this.imageList_MainToolBar.Images.SetKeyName(10, "mailserver.ico");
            this.imageList_MainToolBar.Images.SetKeyName(11, "sounds.ico");
            this.imageList_MainToolBar.Images.SetKeyName(12, "hotkeys.ico");
            this.imageList_MainToolBar.Images.SetKeyName(13, "workspaces.ico");
            this.imageList_MainToolBar.Images.SetKeyName(14, "panelssettings.ico");
            this.imageList_MainToolBar.Images.SetKeyName(15, "saveus.bmp");
            this.imageList_MainToolBar.Images.SetKeyName(16, "");
            this.imageList_MainToolBar.Images.SetKeyName(17, "");
            // 
            // imageList_ActionToolbar
            // 
            this.imageList_ActionToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_ActionToolbar.ImageStream")));
            this.imageList_ActionToolbar.TransparentColor = System.Drawing.Color.White;
            this.imageList_ActionToolbar.Images.SetKeyName(0, "");
            this.imageList_ActionToolbar.Images.SetKeyName(1, "");
            this.imageList_ActionToolbar.Images.SetKeyName(2, "");
            this.imageList_ActionToolbar.Images.SetKeyName(3, "");
            this.imageList_ActionToolbar.Images.SetKeyName(4, "");
            this.imageList_ActionToolbar.Images.SetKeyName(5, "");
            this.imageList_ActionToolbar.Images.SetKeyName(6, "");
            this.imageList_ActionToolbar.Images.SetKeyName(7, "");
            this.imageList_ActionToolbar.Images.SetKeyName(8, "");
            this.imageList_ActionToolbar.Images.SetKeyName(9, "");
            this.imageList_ActionToolbar.Images.SetKeyName(10, "");
            this.imageList_ActionToolbar.Images.SetKeyName(11, "");
            this.imageList_ActionToolbar.Images.SetKeyName(12, "");
            this.imageList_ActionToolbar.Images.SetKeyName(13, "");
            this.imageList_ActionToolbar.Images.SetKeyName(14, "");
            this.imageList_ActionToolbar.Images.SetKeyName(15, "");
            this.imageList_ActionToolbar.Images.SetKeyName(16, "");
            this.imageList_ActionToolbar.Images.SetKeyName(17, "");
            this.imageList_ActionToolbar.Images.SetKeyName(18, "");
            this.imageList_ActionToolbar.Images.SetKeyName(19, "");
            this.imageList_ActionToolbar.Images.SetKeyName(20, "");
            this.imageList_ActionToolbar.Images.SetKeyName(21, "");
            this.imageList_ActionToolbar.Images.SetKeyName(22, "");
            this.imageList_ActionToolbar.Images.SetKeyName(23, "to-exel.bmp");
            this.imageList_ActionToolbar.Images.SetKeyName(24, "save-snapshot.bmp");
            this.imageList_ActionToolbar.Images.SetKeyName(25, "clipboard.bmp");
            this.imageList_ActionToolbar.Images.SetKeyName(26, "find.bmp");
            this.imageList_ActionToolbar.Images.SetKeyName(27, "email-snapshot.bmp");
            // 
            // imageList_ChartTypeToolBar
            // 
            this.imageList_ChartTypeToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_ChartTypeToolBar.ImageStream")));
            this.imageList_ChartTypeToolBar.TransparentColor = System.Drawing.Color.White;
            this.imageList_ChartTypeToolBar.Images.SetKeyName(0, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(1, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(2, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(3, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(4, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(5, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(6, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(7, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(8, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(9, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(10, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(11, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(12, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(13, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(14, "");
            this.imageList_ChartTypeToolBar.Images.SetKeyName(15, "");
            // 
            // ImageLists
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(788, 418);
            this.Name = "ImageLists";
            this.Text = "ImageLists";
            this.ResumeLayout(false);
        }
		#endregion

		//Singleton access
		static ImageLists _instance;

		public static ImageLists Instance
		{
			get
			{
				if (_instance == null)
					return _instance= GetInstance();
				else
					return _instance;
			}
		}

		/// <summary>
		/// These explicit implementations are reached only through an IImageList reference, and
		/// each returns the matching public field.
		/// </summary>
		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_IndicatorsToolBar
		{
			get
			{
				return imageList_IndicatorsToolBar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_PanelsGroup
		{
			get
			{
				return imageList_PanelsGroup;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_ActionToolbar
		{
			get
			{
				return imageList_ActionToolbar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_DrawingToolBar
		{
			get
			{
				return imageList_DrawingToolBar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_PanelsToolBar
		{
			get
			{
				return imageList_PanelsToolBar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_TicTypeToolBar
		{
			get
			{
				return imageList_TicTypeToolBar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_ChartTypeToolBar
		{
			get
			{
				return imageList_ChartTypeToolBar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_WindowsToolBar
		{
			get
			{
				return imageList_WindowsToolBar;
			}
		}

		System.Windows.Forms.ImageList com.bravoro.zendetro.util.IImageList.imageList_MainToolBar
		{
			get
			{
				return imageList_MainToolBar;
			}
		}
	}
}
