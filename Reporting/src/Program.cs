/*
 * Fills a Word template with data from a view model into an XPS file, then opens the file on
 * success or writes each error to debug output.
 */
using EvalReport;
using System.Diagnostics;
using Cyledex.Documents.Reporting;

namespace Reporting
{
    class Program
    {
        static void Main(string[] args)
        {
            string outputFilePath = "Eval.xps";
            // This relative path resolves against the process's working directory, so the template
            // is found only when the program runs from the expected folder.
            string templateFilePath = @"..\..\EvalReportTemplate.docx";
            EvalReportViewModel viewmodel = new EvalReportViewModel();

            DocumentGenerator generator = new DocumentGenerator(viewmodel);
            DocumentGenerationResult result = generator.GenerateDocument(templateFilePath, outputFilePath);

            if (result.HasErrors)
            {
                foreach (Error error in result.Errors)
                    Debug.WriteLine(error);
            }
            else
            {
                Process.Start(outputFilePath);
            }
        }
    }
}
