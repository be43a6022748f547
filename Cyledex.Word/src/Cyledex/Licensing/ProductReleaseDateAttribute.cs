/*
 * Marks an assembly, at most once, with a product release date given as year, month and day.
 */
using System;

namespace Cyledex.Licensing
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class ProductReleaseDateAttribute : Attribute
    {
        private DateTime _productReleaseDate;

        public ProductReleaseDateAttribute(int year, int month, int day)
        {
            // An impossible date, such as month 13, makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            this.ReleaseDate = new DateTime(year, month, day);
        }

        public DateTime ReleaseDate
        {
            get { return this._productReleaseDate; }
            private set { this._productReleaseDate = value; }
        }
    }
}
