/*
 * Runs inside the service host and forwards printer start, stop, naming and index lookups to
 * native routines, wrapping the name string in a `StringBuilder`.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.Text;
    using Native;

    [Serializable]
    internal class PDFPrinterService : IPDFPrinterService
    {
        public void StartPDFPrinterWithStdCall()
        {
            PdfPrinterNative.StartPDFPrinterWithStdCall();
        }

        public void StopPDFPrinter()
        {
            PdfPrinterNative.StopPDFPrinter();
        }

        public void TeachPrinterNameStdCall(int index, string name)
        {
            // The name is copied into a builder and the index passes through unchanged.
            PdfPrinterNative.TeachPrinterNameStdCall(index, new StringBuilder(name));
        }

        public int GetPDFMakerIndex(int AKind)
        {
            return PdfPrinterNative.GetPDFMakerIndex(AKind);
        }
    }
}
