/*
 * Turns a multi-binding's first value into a WPF ImageSource. A System.Drawing.Image is saved as
 * PNG into a memory stream and read back through ImageSourceConverter. Any other non-null value
 * becomes the URI "{parameter}/{value}.png", loaded by a BitmapImage. Null gives null.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 类型转string匹配 读取工作目录下的图片资源 imagepath newlogs
    /// 枚举类型转imageSource 使用类型将类型字符串保存为图片资源
    /// 实现了参数传入功能
    /// </summary>
    public class ImgSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a System.Drawing.Image takes the stream path; every other non-null type goes to
            // the URI branch.
            var img = values[0] as System.Drawing.Image;
            System.Windows.Media.ImageSource image = null;
            if (img != null)
            {
                MemoryStream stream = new MemoryStream();
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the position at the end, so it is rewound before the converter
                // reads.
                stream.Position = 0;
                var convert = new System.Windows.Media.ImageSourceConverter();
                image = (System.Windows.Media.ImageSource)convert.ConvertFrom(stream);
            }
            else if (values[0] != null)
            {
                // BitmapImage.UriSource  must be in a form like `/MyAssembly;component/Images/logo.png`
                var path = String.Format(@"{0}/{1}", parameter.ToString(), (values[0].ToString() + ".png"));
                // Example: parameter "Images" and value Radio give "Images/Radio.png".
                var uriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                // The URI is resolved when EndInit runs.
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = uriSource;
                bitmap.EndInit();
                image = bitmap;
            }
            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
