using System;

namespace Galrovo.Platform
{
    /// <summary>
    /// The display text of an enum field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Keeps the text in Description.
        /// </summary>
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        /// <summary>
        /// The display text.
        /// </summary>
        public string Description { get; }
    }
}
