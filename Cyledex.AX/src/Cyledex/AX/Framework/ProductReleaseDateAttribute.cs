using System;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Provides the product release date of a product component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ProductReleaseDateAttribute : Attribute
    {
        private readonly DateTime _dateTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductReleaseDateAttribute"/> class.
        /// </summary>
        /// <param name="year">The release year</param>
        /// <param name="month">The release month</param>
        /// <param name="day">The release day</param>
        public ProductReleaseDateAttribute(int year, int month, int day)
        {
            // Throws ArgumentOutOfRangeException for an impossible date such as month 13 or 30
            // February.
            _dateTime = new DateTime(year, month, day);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductReleaseDateAttribute"/> class.
        /// </summary>
        /// <param name="dateString">The release date string</param>
        public ProductReleaseDateAttribute(string dateString) 
        {
            // Parsing follows the current culture, so the same string can give a different date,
            // or fail, on another machine.
            _dateTime = DateTime.Parse(dateString);
        }

        /// <summary>
        /// Product components release date
        /// </summary>
        public DateTime ReleaseDate => _dateTime;
    }
}
