// Stand-in for the ZenterixFX framework's image loader: downloads an image and decodes it at the given width.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ZenterixFX.Log;

namespace ZenterixFX.UILibrary.Helper
{
    public static class ImageFunc
    {
        private static readonly HttpClient Http = new HttpClient();

        /// <summary>Returns the frozen image, or null when the download or decoding fails.</summary>
        public static async Task<BitmapImage> GetImgAsync(string url, int width)
        {
            try
            {
                byte[] bytes = await Http.GetByteArrayAsync(url);
                var img = new BitmapImage();
                img.BeginInit();
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.DecodePixelWidth = width;
                img.StreamSource = new MemoryStream(bytes);
                img.EndInit();
                img.Freeze();
                return img;
            }
            catch (Exception e)
            {
                Logging.Impl.Error($"GetImgAsync {url} failed: {e.Message}");
                return null;
            }
        }
    }
}
