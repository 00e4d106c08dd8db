using System;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Patterns for form input. Both are anchored, so the whole value must match.
    /// </summary>
    public static class RegexFilter
    {
        /// <summary>
        /// Only numbers, letters are permitted AND only spaces, dash or underscore are permitted so long as they
        /// are not first character.
        /// i.e. would allow "Some Thing99 - 10" but not "- Thing" or "Thing -"
        /// </summary>
        public const string AlphanumericPlusSpacers = @"^[a-zA-Z0-9](?:[\w -]*[a-zA-Z0-9])?$";

        /// <summary>
        /// Matches "5", ".5" and "0.25". It rejects "5.", "-1" and "1e3", so negative and exponent
        /// values fail.
        /// </summary>
        public const string Decimal = @"^(\d*\.)?\d+$";
    }
}
