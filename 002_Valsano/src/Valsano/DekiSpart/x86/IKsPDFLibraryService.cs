/*
 * LoadPDF and OpenPDF each return an IntPtr, and every other operation except KeycodeCheck takes
 * such a handle as its first argument, so one of the two must be called first. Passing an IntPtr
 * through a service contract sends only its number, so the handle means something only in the
 * process that issued it.
 */
namespace Valsano.DekiSpart.x86 {
    using System;
    using System.ServiceModel;

    /// <summary>
    /// KsPDFLibrary.dll を呼ぶためのインターフェース
    /// </summary>
    [ServiceContract()]
    internal interface IKsPDFLibraryService {
        [OperationContract()]
        bool KeycodeCheck();

        [OperationContract()]
        IntPtr LoadPDF(string fileName, string password);

        [OperationContract()]
        IntPtr OpenPDF(string fileName, string password);

        [OperationContract()]
        bool IsValidPDF(IntPtr pdfHandle);

        [OperationContract()]
        void MergePDF(IntPtr pdfHandle, string fileName, string password);

        [OperationContract()]
        void SavePDF(IntPtr pdfHandle, string fileName);

        [OperationContract()]
        void ClosePDF(IntPtr pdfHandle);

        [OperationContract()]
        bool SaveToImage(IntPtr pdfHandle, string fileName, int page);

        [OperationContract()]
        int GetPDFPageCount(IntPtr pdfHandle);

        [OperationContract()]
        bool ExistsThumbnail(IntPtr pdfHandle);

        [OperationContract()]
        bool ExistsBookmark(IntPtr pdfHandle);

        [OperationContract()]
        bool IsOpenActionDefault(IntPtr pdfHandle);

        [OperationContract()]
        bool IsA4Portrait(IntPtr pdfHandle, int page);
    }
}
