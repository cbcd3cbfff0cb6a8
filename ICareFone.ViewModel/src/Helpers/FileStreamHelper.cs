/*
 * Loads a file's full contents into a byte array for image display, returning null when the path
 * is blank, the file is missing or reading fails.
 */
using System;
using System.IO;

namespace ICareFone.ViewModel.Helpers
{
    public class FileStreamHelper
    {
        /// <summary>
        /// 获取图片的字节
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public static Byte[] GetImageByte(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return null;
            }

            Byte[] imageBytes = null;
            try
            {
                FileStream fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
                // The array is sized from the stream length and filled by a single Read call.
                imageBytes = new Byte[fs.Length];
                fs.Read(imageBytes, 0, imageBytes.Length);
                fs.Close();

            }
            catch (Exception)
            {
            }

            return imageBytes;
        }

    }
}
