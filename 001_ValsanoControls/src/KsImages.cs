/*
 * Loads images embedded as manifest resources in this assembly, selected by an enum value. getName
 * builds the resource name from a fixed prefix, then a GIF or Bitmap folder, then a file name
 * chosen per enum value. GetKsImage opens that resource stream and decodes it into an Image. It
 * returns null when the resource is not found.
 */
using System.Reflection;
using System.IO;
using System.Drawing;

namespace Valsano.Controls
{
    public class KsImages
    {
        public enum IMAGE_TYPE {
            KS_BMP_OK         = 0,
            KS_BMP_CANCEL     = 1,
            KS_BMP_CLOSE      = 2,
            KS_BMP_RETRY      = 3,
            KS_BMP_DATA_NEW   = 4,
            KS_BMP_DATA_ADD   = 5,
            KS_BMP_DATA_INIT  = 6,
            KS_BMP_DATA_ERACE = 7,
            KS_BMP_DATA_EDIT  = 8,
            KS_BMP_DATA_COPY  = 9,
            KS_BMP_DATA_RENAME=10,
            KS_BMP_FOLDER_NEW =11,
            KS_BMP_FOLDER_DELETE=12,
            KS_BMP_IMPORT     =13,
            KS_BMP_EXPORT     =14,
            KS_BMP_UP         =15,
            KS_BMP_DOWN       =16,
            KS_BMP_BOOK_ADD   =17,
            KS_BMP_BOOK_EDIT  =18,
            KS_BMP_BOOK_ERASE =19,
            KS_BMP_BOOK_OPEN  =20,
            KS_BMP_KOJI       =21,
            KS_BMP_ARROW_LEFT =22,
            KS_BMP_ARROW_RIGHT=23,
            KS_BMP_SAVE=24,
            KS_BMP_OPEN=25,
            KS_BMP_COMBOBUTTON=26,
            /// <summary>
            /// KS_GIF_WAIT32 has the same value 100 as KS_GIF_START, so both resolve to the same
            /// GIF resource.
            /// </summary>
            KS_GIF_START      =100,
            KS_GIF_WAIT32     =100

        };

        // リソースイメージ取得関数
        public static Image GetKsImage(IMAGE_TYPE type)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // The stream is not closed here; Image.FromStream needs its source stream to stay open
            // for the lifetime of the image.
            Stream img = asm.GetManifestResourceStream(getName(type));
            // A missing resource yields null rather than an exception, so callers must check for
            // null.
            if (img == null) return null;
            return Image.FromStream(img);
        }

        private static string getName(IMAGE_TYPE type)
        {
            string program_name = "Valsano.Controls.Images.";
            // 100以上はGIFディレクトリ、それ以外はBitmapディレクトリ
            if ((int)type >= 100)
            {
                program_name += "GIF.";
            }
            else
            {
                program_name += "Bitmap.";
            }


            switch (type)
            {
                case IMAGE_TYPE.KS_BMP_OK: return program_name + "bksOK.bmp";
                case IMAGE_TYPE.KS_BMP_CANCEL: return program_name + "bksCancel.bmp";
                case IMAGE_TYPE.KS_BMP_CLOSE: return program_name + "DoorClose.bmp";
                case IMAGE_TYPE.KS_BMP_RETRY: return program_name + "bkRetry.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_NEW: return program_name + "DataNew.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_ADD: return program_name + "DataAdd.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_INIT: return program_name + "DataInit.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_ERACE: return program_name + "DataErase.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_EDIT: return program_name + "DataEdit.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_COPY: return program_name + "DataCopy.bmp";
                case IMAGE_TYPE.KS_BMP_DATA_RENAME: return program_name + "DataRename.bmp";
                case IMAGE_TYPE.KS_BMP_FOLDER_NEW: return program_name + "FolderNew.bmp";
                case IMAGE_TYPE.KS_BMP_FOLDER_DELETE: return program_name + "FolderDelete.bmp";
                case IMAGE_TYPE.KS_BMP_IMPORT: return program_name + "IMPORT.bmp";
                case IMAGE_TYPE.KS_BMP_EXPORT: return program_name + "EXPORT.bmp";
                case IMAGE_TYPE.KS_BMP_UP: return program_name + "UP.bmp";
                case IMAGE_TYPE.KS_BMP_DOWN: return program_name + "DOWN.bmp";
                case IMAGE_TYPE.KS_BMP_BOOK_ADD: return program_name + "BookAdd.bmp";
                case IMAGE_TYPE.KS_BMP_BOOK_EDIT: return program_name + "BookEdit.bmp";
                case IMAGE_TYPE.KS_BMP_BOOK_ERASE: return program_name + "BookErase.bmp";
                case IMAGE_TYPE.KS_BMP_BOOK_OPEN: return program_name + "BookOpen.bmp";
                case IMAGE_TYPE.KS_BMP_KOJI: return program_name + "Koji.bmp";
                case IMAGE_TYPE.KS_BMP_ARROW_LEFT: return program_name + "ArrowLeft.bmp";
                case IMAGE_TYPE.KS_BMP_ARROW_RIGHT: return program_name + "ArrowRight.bmp";
                case IMAGE_TYPE.KS_BMP_SAVE: return program_name + "Save.bmp";
                case IMAGE_TYPE.KS_BMP_OPEN: return program_name + "Open.bmp";
                case IMAGE_TYPE.KS_BMP_COMBOBUTTON: return program_name + "コンボボタン_16.bmp";
                case IMAGE_TYPE.KS_GIF_START: return program_name + "wait32.gif";
                // Enum values without a case here get an empty name, so no listed resource is
                // matched.
                default: return "";
            }

        }

    }
}
