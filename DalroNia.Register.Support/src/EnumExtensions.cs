using System;
using System.ComponentModel;
using System.Reflection;

namespace DalroNia.Register.Support
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's Description attribute; null for a value without one.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute?.Description;
        }
    }
}
