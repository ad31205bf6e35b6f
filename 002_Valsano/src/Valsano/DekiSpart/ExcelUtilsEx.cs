/*
 * Pastes images into the active Excel sheet, sized in points from their pixel size and resolution.
 * Both WriteFigure methods open the file with PctFigView. When IsLormedorPicture is true they
 * render it to a temporary EMF, which the finally block deletes. Other files are pasted directly.
 * WriteFigureActiveCell shrinks the image to fit a 17 cm square at the active cell.
 * WriteFigureAdjustCellWidth scales it to a given range's width and may enlarge that range's last
 * row. WritePictureActiveCell skips PctFigView and caps the size at an 8 cm square.
 */
using System;
using System.IO;

using Valsano.Utils;
using Valsano.Utils.Configuration;
using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;

using Valsano.DekiSpart.Drawing;

namespace Valsano.DekiSpart
{
    public static class ExcelUtilsEx
    {
        /// <summary>
        /// Upper limit in points for the row height WriteFigureAdjustCellWidth will set. Beyond it
        /// the image is shrunk instead.
        /// </summary>
        private const double _margin = 400;

        #region 管理図を貼り付ける

        public static void WriteFigureActiveCell(IExcelApplication application, String fileName, bool maxAdjust)
        {
            // Pastes with zero top and left margins.
            WriteFigureActiveCell(application, fileName, maxAdjust, 0, 0);
        }

        /// <summary>
        /// Loads a figure file, converts it to a temporary EMF if it is a Lormedor picture, and
        /// pastes it at the active cell. Does nothing if the file does not exist.
        /// </summary>
        public static void WriteFigureActiveCell(
            IExcelApplication application,
            String fileName,
            bool maxAdjust,
            double topMargin,
            double LeftMargin)
        {
            // A missing file returns without any message.
            if (File.Exists(fileName))
            {
                String imageFilePath = "";
                bool isTempFile = false;
                PctFigView pctFigView = new PctFigView();
                try
                {
                    if (pctFigView.Load(fileName))
                    {
                        if (pctFigView.IsLormedorPicture())
                        {
                            isTempFile = true;
                            PathString temp = new PathString(LormedorEnvironmentWrapper.GetTempFileName());
                            // The temp name is deleted and given an .emf extension so
                            // SaveImageFile writes a fresh EMF file. If saving fails,
                            // imageFilePath stays empty and the conversion message is shown.
                            temp.DeleteFile();
                            temp.SetExt(".emf");
                            if (pctFigView.SaveImageFile(temp.Path, DrawStyle.Color))
                            {
                                imageFilePath = temp.Path;
                            }
                        }
                        else
                        {
                            // The user's own file is pasted. isTempFile stays false, so the
                            // finally block never deletes it.
                            imageFilePath = pctFigView.FileName;
                        }
                    }
                    if (imageFilePath != "")
                    {
                        if (ExcelUtils.IsValidPictureType(imageFilePath))
                        {
                            FileStream fileStream = new FileStream(imageFilePath, FileMode.Open, FileAccess.Read);
                            System.Drawing.Image image = System.Drawing.Image.FromStream(fileStream);
                            // A resolution below 1 is treated as 96 dpi so the point size stays
                            // finite.
                            float hResolution = image.HorizontalResolution;
                            if (hResolution < 1)
                            {
                                hResolution = 96;
                            }
                            float vResolution = image.VerticalResolution;
                            if (vResolution < 1)
                            {
                                vResolution = 96;
                            }
                            // Points are pixels divided by dpi times 72; for example, 960 px at 96
                            // dpi is 10 inches, or 720 pt.
                            double width = image.Size.Width / hResolution * 72;
                            double height = image.Size.Height / vResolution * 72;
                            fileStream.Close();
                            if (maxAdjust)
                            {
                                // The 17 cm limit is converted to points by Excel, about 481.9 pt,
                                // and used for both sides. The larger ratio only ever shrinks,
                                // never enlarges: 720 by 360 pt gives a ratio of about 1.49 and
                                // becomes about 482 by 241 pt.
                                double windowWidth = application.CentimetersToPoints(17d);
                                double windowHeight = windowWidth;
                                double resolution = Math.Max(width / windowWidth, height / windowHeight);
                                if (resolution > 1)
                                {
                                    width /= resolution;
                                    height /= resolution;
                                }
                            }
                            IExcelRange activeRange = application.ActiveRange;
                            // Without an active cell the window's visible range is used. If that
                            // is also null, nothing is pasted and a message asks the user to
                            // select a cell.
                            if (activeRange == null)
                            {
                                activeRange = application.ActiveWindow.VisibleRange;
                            }
                            if (activeRange != null)
                            {
                                IExcelShape excelShape = application.ActiveSheet.WritePicture(imageFilePath, activeRange.Column, activeRange.Row, width, height, topMargin, LeftMargin);
                                // The aspect ratio is locked after the picture is placed, so later
                                // resizing in Excel keeps its proportions.
                                excelShape.LockAspectRatio = true;
                            }
                            else
                            {
                                MessageBoxEx.Show("画像を貼り付ける位置がわかりません。\nセルを選択してから、再度実行してください。");
                            }
                        }
                        else
                        {
                            MessageBoxEx.Show("指定された形式の画像を貼り付けることができませんでした。\n\n[" + fileName + "]");
                        }
                    }
                    else
                    {
                        MessageBoxEx.Show("画像に変換することができませんでした。[" + fileName + "]");
                    }
                }
                finally
                {
                    // Runs even if pasting throws, so the temporary EMF is removed in every case;
                    // the user's original file is never deleted.
                    pctFigView.Dispose();

                    if (isTempFile && imageFilePath != "")
                    {
                        File.Delete(imageFilePath);
                    }
                }
            }
        }
        
        public static void WriteFigureAdjustCellWidth(IExcelApplication application, IExcelRange range, String fileName)
        {
            // Fits to the range with zero top and left margins.
            WriteFigureAdjustCellWidth(application, range, fileName, 0, 0);
        }

        public static void WriteFigureAdjustCellWidth(
            IExcelApplication application,
            IExcelRange range,
            String fileName,
            double topMargin,
            double leftMargin)
        {
            if (File.Exists(fileName))
            {
                String imageFilePath = "";
                bool isTempFile = false;
                // A null range falls back to the visible range. If that is also null, the method
                // returns before the figure is loaded.
                if (range == null)
                {
                    range = application.ActiveWindow.VisibleRange;
                }
                if (range == null)
                {
                    MessageBoxEx.Show("画像を貼り付ける位置がわかりません。\nセルを選択してから、再度実行してください。");
                    return;
                }
                PctFigView pctFigView = new PctFigView();
                try
                {
                    if (pctFigView.Load(fileName))
                    {
                        if (pctFigView.IsLormedorPicture())
                        {
                            isTempFile = true;
                            PathString temp = new PathString(LormedorEnvironmentWrapper.GetTempFileName());
                            temp.DeleteFile();
                            temp.SetExt(".emf");
                            if (pctFigView.SaveImageFile(temp.Path, DrawStyle.Color))
                            {
                                imageFilePath = temp.Path;
                            }
                        }
                        else
                        {
                            imageFilePath = pctFigView.FileName;
                        }
                    }
                    if (imageFilePath != "")
                    {
                        if (ExcelUtils.IsValidPictureType(imageFilePath))
                        {
                            FileStream fileStream = new FileStream(imageFilePath, FileMode.Open, FileAccess.Read);
                            System.Drawing.Image image = System.Drawing.Image.FromStream(fileStream);
                            float hResolution = image.HorizontalResolution;
                            if (hResolution < 1)
                            {
                                hResolution = 96;
                            }
                            float vResolution = image.VerticalResolution;
                            if (vResolution < 1)
                            {
                                vResolution = 96;
                            }
                            double width = image.Size.Width / hResolution * 72;
                            double height = image.Size.Height / vResolution * 72;
                            fileStream.Close();

                            // The image is scaled to exactly the range width less 6 pt and the
                            // left margin, enlarging as well as shrinking. A 300 pt range with no
                            // margin gives 294 pt, so 720 by 360 pt becomes 294 by 147 pt.
                            double newWidth = range.Width - 6 - leftMargin;
                            double resolution1 = width / newWidth;
                            width /= resolution1;
                            height /= resolution1;

                            // The height needed includes 6 pt and the top margin. Only when the
                            // range is shorter than that does the last row grow.
                            double newHeight = height + 6 + topMargin;
                            if (range.Height < newHeight)
                            {
                                // Index of the range's last row: a range over rows 5 to 7 gives 3
                                // + 5 - 1 = 7.
                                int nowLowNo = range.EntireRow.Count + range.Row - 1;
                                IExcelRange nextRow = application.ActiveSheet.GetRowRange(nowLowNo, nowLowNo);

                                // The last row grows by the shortfall; for example, range height
                                // 100, needed 153 and row height 20 gives 73.
                                float nextHeihgt = (float)newHeight - range.Height + nextRow.RowHeight;

                                // Up to _margin the row simply grows. Past it the row is set to
                                // 400 pt, and the image is shrunk to fit the range's reported
                                // height less 6 pt and the top margin, never enlarged.
                                if (nextHeihgt <= _margin)
                                {
                                    nextRow.RowHeight = nextHeihgt;
                                }
                                else
                                {
                                    nextRow.RowHeight = (float)_margin;

                                    double newHeightTemp = range.Height - 6 - topMargin;
                                    double resolution2 = height / newHeightTemp;
                                    if (resolution2 > 1)
                                    {
                                        width /= resolution2;
                                        height /= resolution2;
                                    }
                                }
                            }

                            // Placed at the range's column and row, with the margins passed
                            // through as offsets.
                            IExcelShape excelShape = application.ActiveSheet.WritePicture(imageFilePath, range.Column, range.Row, width, height, topMargin, leftMargin);
                            excelShape.LockAspectRatio = true;
                        }
                        else
                        {
                            MessageBoxEx.Show("指定された形式の画像を貼り付けることができませんでした。\n\n[" + fileName + "]");
                        }
                    }
                    else
                    {
                        MessageBoxEx.Show("画像に変換することができませんでした。[" + fileName + "]");
                    }
                }
                finally
                {
                    pctFigView.Dispose();

                    if (isTempFile && imageFilePath != "")
                    {
                        File.Delete(imageFilePath);
                    }
                }
            }
        }

        public static void WritePictureActiveCell(IExcelApplication application, String fileName, bool maxAdjust)
        {
            // A null or empty name is rejected before File.Exists, and nothing is shown for a
            // missing file.
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                if (ExcelUtils.IsValidPictureType(fileName))
                {
                    double width = 0;
                    double height = 0;
                    // The using blocks close the stream and image once the size is read, before
                    // Excel opens the file.
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        using (System.Drawing.Image image = System.Drawing.Image.FromStream(fileStream))
                        {
                            float hResolution = image.HorizontalResolution;
                            if (hResolution < 1)
                            {
                                hResolution = 96;
                            }
                            float vResolution = image.VerticalResolution;
                            if (vResolution < 1)
                            {
                                vResolution = 96;
                            }
                            width = image.Size.Width / hResolution * 72;
                            height = image.Size.Height / vResolution * 72;
                        }
                    }
                    if (maxAdjust)
                    {
                        // Caps at an 8 cm square, about 226.8 pt, and only shrinks, like the 17 cm
                        // cap in WriteFigureActiveCell.
                        double windowWidth = application.CentimetersToPoints(8d);
                        double windowHeight = windowWidth;
                        double resolution = Math.Max(width / windowWidth, height / windowHeight);
                        if (resolution > 1)
                        {
                            width /= resolution;
                            height /= resolution;
                        }
                    }
                    // A using statement accepts a null resource and skips Dispose, so the null
                    // check inside still handles both ranges being absent.
                    using (IExcelRange activeRange = application.ActiveRange ?? application.ActiveWindow.VisibleRange)
                    {
                        if (activeRange == null)
                        {
                            MessageBoxEx.Show("画像を貼り付ける位置がわかりません。\nセルを選択してから、再度実行してください。");
                            return;
                        }
                        using (IExcelSheet excelSheet = application.ActiveSheet)
                        {
                            // The sheet and shape objects are disposed as soon as the picture is
                            // placed and its aspect ratio locked.
                            using (IExcelShape excelShape = excelSheet.WritePicture(fileName, activeRange.Column, activeRange.Row, width, height, 0, 0))
                            {
                                excelShape.LockAspectRatio = true;
                            }
                        }
                    }
                }
                else
                {
                    MessageBoxEx.Show("指定された形式の画像を貼り付けることができませんでした。\n\n[" + fileName + "]");
                }
            }
        }
        #endregion
    }
}
