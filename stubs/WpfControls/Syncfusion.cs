/*
 * Replaces the Syncfusion parts the till calls (paid licence, not used here). RegisterLicense
 * registers nothing. PdfDocumentView is a device stand-in: Load keeps the file path and Print only
 * traces which file would go to which printer; no printer is driven.
 */
using System.Diagnostics;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.Windows.PdfViewer
{
    public class PdfDocumentView
    {
        private string filePath;

        public void Load(string path) => filePath = path;

        public void Print(string printerName) => Trace.WriteLine($"PdfDocumentView stand-in: {filePath} -> printer {printerName}");
    }
}
