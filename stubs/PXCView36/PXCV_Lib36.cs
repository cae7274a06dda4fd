// Stand-in for the PDF-XChange Viewer SDK (PXCV_Lib36, PXCV_Error and the GDI DeviceCap values), a native
// renderer these machines lack. It opens the document for real with PdfPig and answers its page count and
// page sizes in points; an unreadable or missing file gives an error code. It draws nothing and checks no
// licence: the key and code are taken as given.
using System;
using System.Collections.Generic;
using UglyToad.PdfPig;

namespace PXCView36
{
    public enum DeviceCap
    {
        HORZRES = 8,
        VERTRES = 10,
        PHYSICALWIDTH = 110,
        PHYSICALHEIGHT = 111,
        PHYSICALOFFSETX = 112,
        PHYSICALOFFSETY = 113
    }

    public class PXCV_Lib36
    {
        public enum PXCV_RenderMode { pxvrm_Viewing = 0, pxvrm_Printing = 1, pxvrm_Exporting = 2 }

        [Flags]
        public enum PXV_CommonRenderParameters_Flags
        {
            pxvrf_UseVectorRenderer = 0x01,
            pxvrf_ApplyPrinterExtents = 0x02,
            pxvrf_ApplyPageBound = 0x04
        }

        public struct PXV_CommonRenderParameters
        {
            public IntPtr WholePageRect;
            public IntPtr DrawRect;
            public int Flags;
            public PXCV_RenderMode RenderTarget;
        }

        private static readonly Dictionary<IntPtr, PdfDocument> Documents = new Dictionary<IntPtr, PdfDocument>();
        private static int _lastHandle;

        public static int PXCV_Init(out IntPtr pDoc, string Key, string DevCode)
        {
            lock (Documents)
            {
                pDoc = new IntPtr(++_lastHandle);
                Documents[pDoc] = null;
            }
            return PXCV_Error.OK;
        }

        public static int PXCV_ReadDocumentW(IntPtr pDoc, string pwFileName, int Flags)
        {
            try
            {
                PdfDocument document = PdfDocument.Open(pwFileName);
                lock (Documents) Documents[pDoc] = document;
                return PXCV_Error.OK;
            }
            catch (System.IO.IOException) { return PXCV_Error.FILE_NOT_READ; }
            catch (Exception) { return PXCV_Error.DOCUMENT_BROKEN; }
        }

        public static int PXCV_GetPagesCount(IntPtr pDoc, out int count)
        {
            PdfDocument document = Find(pDoc);
            count = document == null ? 0 : document.NumberOfPages;
            return document == null ? PXCV_Error.NO_DOCUMENT : PXCV_Error.OK;
        }

        public static int PXCV_GetPageDimensions(IntPtr pDoc, int page, out double width, out double height)
        {
            width = height = 0;
            PdfDocument document = Find(pDoc);
            if (document == null) return PXCV_Error.NO_DOCUMENT;
            if (page < 0 || page >= document.NumberOfPages) return PXCV_Error.PAGE_OUT_OF_RANGE;
            var p = document.GetPage(page + 1);
            width = p.Width;
            height = p.Height;
            return PXCV_Error.OK;
        }

        /// <summary>
        /// Unlike the SDK call, which renders the page into the device context, this one only
        /// checks the handle and page index and returns that code. hDC and pParams are ignored, so
        /// nothing is drawn.
        /// </summary>
        public static int PXCV_DrawPageToDC(IntPtr pDoc, int page, IntPtr hDC, ref PXV_CommonRenderParameters pParams)
        {
            double width, height;
            return PXCV_GetPageDimensions(pDoc, page, out width, out height);
        }

        public static int PXCV_Delete(IntPtr pDoc)
        {
            PdfDocument document = Find(pDoc);
            if (document != null) document.Dispose();
            lock (Documents) Documents.Remove(pDoc);
            return PXCV_Error.OK;
        }

        private static PdfDocument Find(IntPtr pDoc)
        {
            PdfDocument document;
            lock (Documents) return Documents.TryGetValue(pDoc, out document) ? document : null;
        }
    }

    public class PXCV_Error
    {
        internal const int OK = 0;
        internal const int FILE_NOT_READ = -2112608255;
        internal const int DOCUMENT_BROKEN = -2112608254;
        internal const int NO_DOCUMENT = -2112608253;
        internal const int PAGE_OUT_OF_RANGE = -2112608252;

        public static bool IS_DS_FAILED(int code) { return code < 0; }

        public static string TranslateIntErrorToString(int code)
        {
            switch (code)
            {
                case OK: return "No error";
                case FILE_NOT_READ: return "The file could not be read";
                case DOCUMENT_BROKEN: return "The file is not a readable PDF document";
                case NO_DOCUMENT: return "No document is open";
                case PAGE_OUT_OF_RANGE: return "The page does not exist";
                default: return "Error 0x" + code.ToString("X8");
            }
        }

        public static void ShowDSError(int code)
        {
            System.Diagnostics.Trace.WriteLine("PDF error: " + TranslateIntErrorToString(code));
        }
    }
}
