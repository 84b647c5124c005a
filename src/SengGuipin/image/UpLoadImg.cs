/*
 * Saves uploaded files under the site's upload folder and returns their relative path. updateImg
 * redraws the image at a chosen size, with an optional watermark, while FileImg writes the bytes
 * unchanged. Both build the path through NewPath, which also creates the folder. The watermark
 * flag lives in the current request's items and updateImg clears it after use, so it must be set
 * again before each watermarked upload; strWate is static and shared by all requests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web;

namespace SengGuipin.image
{
    /// <summary>
    /// 图片上传，文件存于站点 upload 目录
    /// </summary>
    public class UpLoadImg
    {
        /// <summary>
        /// 是否加水印，只对本次请求的下一次 updateImg 有效
        /// </summary>
        public static bool blWate
        {
            // Comparing with true makes a missing or non-bool item read as false.
            get { return true.Equals(HttpContext.Current.Items["UpLoadImg.blWate"]); }
            set { HttpContext.Current.Items["UpLoadImg.blWate"] = value; }
        }
        /// <summary>
        /// 水印图片的物理路径
        /// </summary>
        public static string strWate;

        /// <summary>
        /// 是否为图片
        /// </summary>
        public static bool ImgType(HttpPostedFile hpf)
        {
            try
            {
                using (Image.FromStream(hpf.InputStream)) { return true; }
            }
            catch
            {
                return false;
            }
            finally
            {
                // Rewinds the stream whether or not decoding succeeded, so a later FromStream or
                // SaveAs reads the file from its start.
                hpf.InputStream.Position = 0;
            }
        }

        /// <summary>
        /// 上传图片：压缩到 intSize 的宽高（0 为原尺寸），需要时加水印
        /// </summary>
        /// <returns>站点内的相对路径</returns>
        public static string updateImg(HttpPostedFile hpf, string strFileName, int[] intSize)
        {
            string strPath = NewPath(strFileName, hpf);
            using (Image img = Image.FromStream(hpf.InputStream))
            {
                // Each side is chosen on its own, so {800, 0} on a 1000x600 image gives 800x600,
                // stretching the image rather than keeping its aspect ratio.
                int intWidth = intSize[0] == 0 ? img.Width : intSize[0];
                int intHeight = intSize[1] == 0 ? img.Height : intSize[1];
                using (Bitmap bmp = new Bitmap(intWidth, intHeight))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.DrawImage(img, 0, 0, intWidth, intHeight);
                        if (blWate)
                        {
                            using (Image wate = Image.FromFile(strWate))
                            {
                                // Places the watermark at its own size in the bottom-right corner;
                                // for example, a 100x40 mark on an 800x600 image lands at (700,
                                // 560).
                                g.DrawImage(wate, intWidth - wate.Width, intHeight - wate.Height, wate.Width, wate.Height);
                            }
                        }
                    }
                    blWate = false;
                    bmp.Save(HttpContext.Current.Server.MapPath("~/" + strPath), img.RawFormat);
                }
            }
            return strPath;
        }

        /// <summary>
        /// 原样保存文件
        /// </summary>
        /// <param name="strFileName">文件名，空则自动命名</param>
        public static string FileImg(string strFileName, HttpPostedFile hpf)
        {
            string strPath = NewPath(strFileName, hpf);
            hpf.SaveAs(HttpContext.Current.Server.MapPath("~/" + strPath));
            return strPath;
        }

        public static string FileImg(HttpPostedFile hpf)
        {
            return FileImg("", hpf);
        }

        private static string NewPath(string strFileName, HttpPostedFile hpf)
        {
            if (strFileName == null || strFileName == "") { strFileName = DateTime.Now.ToString("yyyyMMddHHmmssfff"); }
            // A name without an extension takes the upload's extension in lower case, so the name
            // photo with a posted file a.JPG gives upload/photo.jpg.
            if (Path.GetExtension(strFileName) == "") { strFileName += Path.GetExtension(hpf.FileName).ToLower(); }
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/upload/"));
            return "upload/" + strFileName;
        }
    }
}
