using System;
using System.Reflection;

namespace BRADEVIO.Serialization
{
    /// <summary>
    /// Binds a field or property, by name, of a target object, to read and write it.
    /// </summary>
    [Serializable]
    public class PropertyBinder
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public UnityEngine.Object target;
        public string memberName;

        private FieldInfo field;
        private PropertyInfo property;

        /// <summary>
        /// Finds the target's field, else property, named memberName.
        /// </summary>
        public void Bind()
        {
            Type type = target.GetType();
            field = type.GetField(memberName, Flags);
            property = field == null ? type.GetProperty(memberName, Flags) : null;
        }

        /// <summary>
        /// The bound member's current value.
        /// </summary>
        public object GetValue()
        {
            return field != null ? field.GetValue(target) : property.GetValue(target);
        }

        /// <summary>
        /// Writes the bound member.
        /// </summary>
        public void SetValue(object value)
        {
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else
            {
                property.SetValue(target, value);
            }
        }
    }
}
