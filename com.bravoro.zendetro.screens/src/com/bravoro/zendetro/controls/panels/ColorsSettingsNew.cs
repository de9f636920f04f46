/*
 * Moves grid colors between an application panel and a generic property editor through the ICaller
 * contract. Properties reads the current colors out as named DynProperty entries holding ARGB
 * integers, and callBack takes the edited list back and pushes the values onto the controls.
 * ColorsSettingsNew covers the main table, its detail grid and the panel's stored colors, while
 * ColorsSettingsCells hands per-cell colors to the list's own cell handling. The display names
 * used when the list is built are the same strings callBack looks up, so they must change
 * together.
 */
using System;
using System.Collections;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels{

public class ColorsSettingsNew : ICaller{
    	private ApplicationPanelNew p;
	    public ArrayList properties;
	    public ColorsSettingsNew(ApplicationPanelNew p)	{
		    this.p = p;
		}
		public virtual ArrayList Properties{
			get{
				// Each read builds a new list and also overwrites the public properties field with
				// it, so that field holds only the latest snapshot.
				properties = new ArrayList();

				// Without a list, only the stored panel colors are returned and the seven grid
				// entries are skipped.
				if (p.list2 != null)
				{
					// ToArgb packs the color into one int, which callBack turns back with
					// Color.FromArgb; opaque white, for example, reads as -1 and is restored as
					// white.
					properties.Add(new DynProperty("Cell background color", p.list2.table.DefaultCellStyle.BackColor.ToArgb(), 2, "colors_param"));
					properties.Add(new DynProperty("Cell foreground color", p.list2.table.DefaultCellStyle.ForeColor.ToArgb(), 2, "colors_param"));
					properties.Add(new DynProperty("Selection background color", p.list2.table.DefaultCellStyle.SelectionBackColor.ToArgb(), 2, "colors_param"));
					properties.Add(new DynProperty("Selection foreground color", p.list2.table.DefaultCellStyle.SelectionForeColor.ToArgb(), 2, "colors_param"));
					properties.Add(new DynProperty("Grid color", p.list2.table.GridColor.ToArgb(), 2, "colors_param"));
					properties.Add(new DynProperty("Background color", p.list2.table.BackgroundColor.ToArgb(), 2, "colors_param"));
					properties.Add(new DynProperty("Alternative row background color", p.list2.table.AlternatingRowsDefaultCellStyle.BackColor.ToArgb(), 2, "colors_param"));
				}
			    // Panel colors under the same group key are appended after the grid entries
			    // whether or not a list exists.
			    properties.AddRange(p.getColors("colors_param"));
			
				return properties;
			}
		}

		public virtual void callBack(ArrayList properties){
			if(p.list2 != null && p.list2.table != null)
			{
				// Values are applied one by one, so an exception from a missing name or a non-int
				// value keeps the earlier assignments and skips the rest, detail grid included.
				try{
					p.list2.table.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Cell background color"));
					p.list2.table.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Cell foreground color"));

					p.list2.table.GridColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Grid color"));
					p.list2.table.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Selection background color"));
					p.list2.table.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Selection foreground color"));
					p.list2.table.BackgroundColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Background color"));
					
					p.list2.table.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Alternative row background color"));
					
					// The detail grid gets the same colors, looked up again by the same names.
					if (p.list2.detailPanel != null)
					{
						p.list2.detailPanel.DetailGrid.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Cell background color"));
						p.list2.detailPanel.DetailGrid.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Cell foreground color"));
						p.list2.detailPanel.DetailGrid.GridColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Grid color"));
						p.list2.detailPanel.DetailGrid.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Selection background color"));
						p.list2.detailPanel.DetailGrid.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Selection foreground color"));
						p.list2.detailPanel.DetailGrid.BackgroundColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Background color"));
						
						p.list2.detailPanel.DetailGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb((int)DynProperty.getPropValue(properties,"Alternative row background color"));
						
					}
				}
				catch(Exception exc){
					Console.Out.WriteLine(exc.StackTrace);
				}
			}

			// Runs even when there is no list or the grid update threw, so the panel's stored
			// colors still receive the full edited list.
			p.setColors(properties);
		}
	}//class

    public class ColorsSettingsCells : ICaller{
    	private ApplicationPanelNew p;
	    public ColorsSettingsCells(ApplicationPanelNew p){
		    this.p = p;
		}
		public virtual ArrayList Properties{
			get{
				// With no list there are no cells to color, so an empty list is returned.
				if (p.list2 == null) return new ArrayList();
				// Cell colors come from a cell instance supplied by the list, not from the grid
				// styles.
				Cell c = p.list2.GetCellInstance();
				return c.ColorProperties;
			}
		}

		/// <summary>
		/// The edited values go back to the list in one call; without a list nothing happens.
		/// </summary>
		public virtual void callBack(ArrayList properties){
			if(p.list2 != null){
				p.list2.ApplyColorPropertiesToCells(properties);
			}
		}
	}//class
}//namespace
