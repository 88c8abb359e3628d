using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace TelviLix.Utils
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Return display name from enumerator
        /// </summary>
        /// <param name="enumValue">enum for reading display name</param>
        /// <returns>display name from display attribute</returns>
        public static string GetDisplayName(this Enum enumValue)
        {
            return enumValue.GetType().GetMember(enumValue.ToString()).First().GetCustomAttribute<DisplayAttribute>().GetName();
        }
    }
}
