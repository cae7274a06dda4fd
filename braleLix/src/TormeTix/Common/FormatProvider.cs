/*
 * Implements IFormatProvider by returning the requested type's name as its format object.
 */
using System;

namespace TormeTix.Common
{
    public class FormatProvider : IFormatProvider
    {
        public object GetFormat(Type formatType)
        {
            return formatType.Name;
        }
    }
}
