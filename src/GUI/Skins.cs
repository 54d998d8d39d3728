namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;

    /// <summary>
    /// The terminal's look: the skin applied to all DevExpress controls (saved as
    /// Config.SkinName) and the images that go with it. The skin image files are not in the
    /// repository, so Images gives a blank placeholder image for every name.
    /// </summary>
    public class Skins
    {
        private static readonly Skins instance = new Skins();
        private readonly DataTable _skinsTable = new DataTable("Skins");

        public static Skins Instance
        {
            get { return instance; }
        }

        private Skins()
        {
            _skinsTable.Columns.Add("SkinName", typeof(string));
            Images = new SkinImages();
        }

        /// <summary>
        /// Raised after a skin was applied.
        /// </summary>
        public event EventHandler SkinChanged;

        /// <summary>
        /// The column holding the skin name in the rows of the skin list.
        /// </summary>
        public DataColumn SkinNameDataColumn
        {
            get { return _skinsTable.Columns["SkinName"]; }
        }

        public SkinImages Images { get; private set; }

        /// <summary>
        /// Makes the skin the look of all controls and remembers it in the layout.
        /// </summary>
        public void ApplySkin(string skinName)
        {
            if (string.IsNullOrEmpty(skinName))
                return;
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = skinName;
            Config.Instance.SkinName = skinName;
            if (SkinChanged != null)
                SkinChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Images of the skin by name; each name gets a blank 16x16 image made on first use.
        /// </summary>
        public class SkinImages
        {
            private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

            public object this[string name]
            {
                get
                {
                    Image image;
                    lock (_images)
                    {
                        if (!_images.TryGetValue(name, out image))
                        {
                            image = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            _images[name] = image;
                        }
                    }
                    return image;
                }
            }
        }
    }
}
