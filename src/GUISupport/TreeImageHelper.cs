using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ValleTia.GUISupport
{
    /// <summary>
    /// Small state images for lists and trees (WPF): a grey, red or green dot for "Unknown",
    /// "Blocked" and "OK".
    /// </summary>
    public static class TreeImageHelper
    {
        private static readonly Dictionary<string, ImageSource> _images = new Dictionary<string, ImageSource>
        {
            ["Unknown"] = Dot(Colors.Gray),
            ["Blocked"] = Dot(Colors.OrangeRed),
            ["OK"] = Dot(Colors.LimeGreen),
        };

        /// <summary>The image of that name, or null.</summary>
        public static ImageSource GetImage(string name)
        {
            ImageSource image;
            return _images.TryGetValue(name, out image) ? image : null;
        }

        private static ImageSource Dot(Color color)
        {
            var image = new DrawingImage(new GeometryDrawing(new SolidColorBrush(color), null, new EllipseGeometry(new Point(8, 8), 6, 6)));
            image.Freeze();
            return image;
        }
    }
}
