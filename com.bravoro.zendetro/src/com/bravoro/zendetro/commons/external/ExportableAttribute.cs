/*
 * Class-only marker attribute, usable once per class and not inherited by subclasses, that records
 * whether the class is exportable; the parameterless form means true.
 */
using System;

namespace com.bravoro.zendetro.commons.external
{

	[Serializable, AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=false)]
	public class ExportableAttribute : Attribute
	{
		private bool isExportable;
		
		public bool Exportable
		{
			get
			{
				return this.isExportable;
			}			
		}

		public ExportableAttribute(bool isExportable) : base()
		{
			this.isExportable = isExportable;
		}

		public ExportableAttribute() : this(true)
		{
		}
	}
}
