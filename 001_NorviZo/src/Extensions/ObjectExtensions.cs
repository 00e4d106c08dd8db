/*
 * Reads a public property of any object by exact, case-sensitive name through reflection, and
 * returns null when the object itself is null.
 */
using System.Collections.Generic;
using System.Linq;

namespace NorviZo.Extensions
{
    public static class ObjectExtensions
    {
        public static object GetPropertyValue(this object myObject, string propertyName)
        {
            if (myObject == null)
            {
                return null;
            }

            return new List<System.Reflection.PropertyInfo>(myObject.GetType().GetProperties()).
                    FirstOrDefault(x => x.Name == propertyName).
                    GetValue(myObject, null);
        }
    }
}
