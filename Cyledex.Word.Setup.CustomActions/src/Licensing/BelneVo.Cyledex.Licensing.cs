/*
 * Declares an assembly attribute, allowed once per assembly, that turns a year, month and day into
 * the DateTime exposed by ReleaseDate.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Cyledex.Licensing
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class ProductReleaseDateAttribute : Attribute
    {
        public ProductReleaseDateAttribute(int year, int month, int day)
        {
            // An impossible date such as month 13 makes this constructor throw
            // ArgumentOutOfRangeException.
            ReleaseDate = new DateTime(year, month, day);
        }

        public DateTime ReleaseDate { get; private set; }
    }
}
