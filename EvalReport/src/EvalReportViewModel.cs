/*
 * Holds the data model of an evaluation report and fills it with fixed sample values:
 * EvalReportViewModel creates one Eval, whose constructor sets an evaluation number, a barcode
 * value, dates, two mailing blocks, four blood spot samples, two test results and three product
 * categories. Each ProductCategory starts with four empty Products, and EvalGraph starts with one
 * Series.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;

namespace EvalReport
{
    public class EvalReportViewModel
    {
        public EvalReportViewModel()
        {
            // A new view model therefore never has a null Eval; it carries the sample data below.
            Eval = new Eval();
        }

        public Eval Eval { get; set; }
    }

    public class Eval
    {
        public Eval()
        {
            this.EvalNumber = "D2016 08 25 003 U";
            // Ten digits; passed to StringToBarcode this gives START C and five packed pairs, 11,
            // 63, 84, 84 and 06, since the length is even and every character is a digit.
            this.Barcode = "1163848406";
            // Invariant culture reads these strings month first, so the result does not depend on
            // the server's culture settings.
            this.ArrivedDate = DateTime.Parse("08/25/2016", CultureInfo.InvariantCulture);
            this.ClosedDate = DateTime.Parse("08/25/2016", CultureInfo.InvariantCulture);
            // Lines are separated by CRLF, so the address spans three lines wherever line breaks
            // are kept.
            this.MailingInfoLeft = "Sample Clinic\r\n100 Example Ave\r\nSpringfield, ST  00000";
            this.MailingInfoRight = "Jane Patient";
            
            this.Samples = new List<Sample>();
            this.Samples.Add(new Sample() { SampleType = "Blood Spot", CollectionStamp = DateTime.Parse("08/22/16 06:45", CultureInfo.InvariantCulture) });
            this.Samples.Add(new Sample() { SampleType = "Blood Spot", CollectionStamp = DateTime.Parse("08/22/16 09:00", CultureInfo.InvariantCulture) });
            this.Samples.Add(new Sample() { SampleType = "Blood Spot", CollectionStamp = DateTime.Parse("08/22/16 18:30", CultureInfo.InvariantCulture) });
            this.Samples.Add(new Sample() { SampleType = "Blood Spot", CollectionStamp = DateTime.Parse("08/22/16 22:45", CultureInfo.InvariantCulture) });

            this.Tests = new List<Test>();
            // Result, Level and Range are plain strings; nothing here parses or compares them, so
            // Level is set by hand.
            this.Tests.Add(new Test() { Name = "Serotonin (Urine)", Result = "32", Level = "L", Range = "47.6-140.3" });
            this.Tests.Add(new Test() { Name = "5-HIAA (Urine)", Result = "11800", Level = "", Range = "2205-11816" });

            this.ProductCategories = new List<ProductCategory>();
            this.ProductCategories.Add(new ProductCategory() { Id = 1, Name = "Prod1"});
            this.ProductCategories.Add(new ProductCategory() { Id = 2, Name = "Prod2"});
            this.ProductCategories.Add(new ProductCategory() { Id = 3, Name = "Prod3"});
        }

        public string EvalNumber { get; set; }
        public string Barcode { get; set; }
        public DateTime ArrivedDate { get;set;}
        public DateTime ClosedDate { get;set;}
        public string MailingInfoLeft { get; set; }
        public string MailingInfoRight { get; set; }
        public List<Sample> Samples { get; set; }
        public List<Test> Tests { get; set; }
        public List<ProductCategory> ProductCategories { get; set; }
    }

    public class Sample
    {
        public string SampleType { get; set; }
        public DateTime CollectionStamp { get; set; }
    }

    public class Test
    {
        public string Name { get; set; }
        public string Result { get; set; }
        public string Level { get; set; }
        public string Range { get; set; }
    }

    public class EvalGraph
    {
        public EvalGraph()
        {
            this.Series = new List<Series>();
            // Title is left null; only YValue is set.
            this.Series.Add(new Series() { YValue = 0.2 });
        }
        public List<Series> Series { get; set; }
    }

    public class Series
    {
        public string Title { get; set; }
        public double YValue { get; set; }
    }

    public class ProductCategory
    {
        public ProductCategory()
        {
            Products = new List<Product>();
            // Four Product instances with no data are added for every category, including the
            // three built in Eval.
            Products.Add(new Product());
            Products.Add(new Product());
            Products.Add(new Product());
            Products.Add(new Product());
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Product> Products { get; set; }
    }

    public class Product
    {
        public Product()
        {
            
        }
    }
}
