// Stand-in for DevExpress.Utils (ImageCollection), part of a commercial package that no registry
// serves: only the members the DC manager (011) calls. The images come from a resource stream
// holding one picture strip, cut into tiles of ImageSize.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace DevExpress.Utils
{
    /// <summary>
    /// The images of an ImageCollection as a resource holds them: a picture strip.
    /// </summary>
    public class ImageCollectionStreamer
    {
        public ImageCollectionStreamer(Stream stream)
        {
            Strip = new Bitmap(stream);
        }

        public Bitmap Strip { get; private set; }
    }

    public class ImageCollectionImages : List<Image>
    {
        private Dictionary<int, string> _Keys = new Dictionary<int, string>();

        public void SetKeyName(int index, string name)
        {
            _Keys[index] = name;
        }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        private ImageCollectionStreamer _ImageStream;

        public ImageCollection(IContainer container)
        {
            container.Add(this);
            ImageSize = new Size(16, 16);
            Images = new ImageCollectionImages();
        }

        public Size ImageSize { get; set; }
        public ImageCollectionImages Images { get; private set; }

        public ImageCollectionStreamer ImageStream
        {
            get { return _ImageStream; }
            set
            {
                _ImageStream = value;
                Images.Clear();
                Bitmap strip = value.Strip;
                int width = Math.Min(ImageSize.Width, strip.Width);
                int height = Math.Min(ImageSize.Height, strip.Height);
                for (int x = 0; x + width <= strip.Width; x += width)
                {
                    Images.Add(strip.Clone(new Rectangle(x, 0, width, height), strip.PixelFormat));
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
