/*
 * Converts enum values to and from the text of their DescriptionAttribute, so a property grid or
 * other TypeDescriptor user can show readable labels instead of member names. ConvertTo finds the
 * member's field by name and returns its description, or the plain member name when it has none.
 * ConvertFrom scans the enum's public fields for a matching description and otherwise parses the
 * text as a member name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace App.Descriptions {
	internal class DescriptionEnumConverter : EnumConverter {
		private Type enumType;

		public DescriptionEnumConverter(Type type) : base(type) {
			enumType = type;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			return destType == typeof(string);
		}

		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType) {
			// The field is found through the member's name, so the value must correspond to a
			// named member of enumType.
			FieldInfo field = enumType.GetField(Enum.GetName(enumType, value));
			DescriptionAttribute nameAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			if (nameAttribute != null) {
				return nameAttribute.Description;
			}

			return value.ToString();
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
			return srcType == typeof(string);
		}

		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value) {
			// GetFields with no flags also returns the enum's public instance field value__, which
			// carries no DescriptionAttribute and so never matches.
			foreach (FieldInfo field in enumType.GetFields()) {
				DescriptionAttribute nameAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));

				if (nameAttribute != null && (String)value == nameAttribute.Description) {
					return Enum.Parse(enumType, field.Name);
				}
			}

			// Text that matches no description is parsed as a member name; Enum.Parse is
			// case-sensitive here and throws ArgumentException on text that names no member.
			return Enum.Parse(enumType, (string)value);
		}
	}
}
