using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 枚举 image 和string绑定
    /// 根据枚举类型保存的值确定其 在resources下的布局 前滚 后往 后滚 前往 分类
    /// </summary>
    public class EnumToImageSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var arg = values[0].ToString();                                     // = 对象的名字
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;          // 取出程序目录
            var path = Path.Combine(baseDirectory, @"Resources/Images/", parameter.ToString(), (arg + ".png")); //根据参数找目录
            System.Drawing.Image img = new System.Drawing.Bitmap(path);        //资源目录变为string类型 得使用path构建一个Image 
            ImageSource image = null;
            if (img != null)
            {
                // The stream is left open and rewound after the write; the bitmap is not
                // disposed.
                MemoryStream stream = new MemoryStream();
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var convert = new ImageSourceConverter();
                image = (ImageSource)convert.ConvertFrom(stream);
            }

            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
