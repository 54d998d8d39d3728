/*
 * Custom DevExpress bar painting: CustomBarPainter draws each link through the animation helper,
 * using a CustomBarLinkObjectPainter for the link body and DrawLinkText for its caption. The link
 * painter passes its drawing to the controller taken from DrawParameters.Controller, through
 * RaiseCustomDraw.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.ViewInfo;

namespace GUI.Controls
{
    internal class CustomBarLinkObjectPainter : BarLinkObjectPainter
    {
        private CustomBarAndDockingController _controller;

        public CustomBarLinkObjectPainter(CustomBarAndDockingController controller)
        {
            _controller = controller;
        }

        public CustomBarLinkObjectPainter()
        {
        }

        /// <summary>
        /// The base drawing is not called; the controller receives the link info args instead,
        /// which are null if e is some other type.
        /// </summary>
        public override void DrawObject(ObjectInfoArgs e)
        {
            var args = e as BarLinkObjectInfoArgs;
            _controller.RaiseCustomDraw(args);
        }

        public override void DrawCaption(ObjectInfoArgs e, string caption, Font font, Brush brush, Rectangle bounds, StringFormat format)
        {
            base.DrawCaption(e, caption, font, brush, bounds, format);
        }
    }

    internal class CustomBarPainter : SkinBarPainter
    {
        public CustomBarPainter(DevExpress.XtraBars.Styles.BarManagerPaintStyle paintStyle) : base(paintStyle)
        {

        }

        protected override void DrawBarBackground(GraphicsInfoArgs e, BarControlViewInfo info)
        {
            base.DrawBarBackground(e, info);
        }

        /// <summary>
        /// A new link painter is made for every link drawn. The controller is cast with as, so it
        /// is null when the bar uses a different controller type.
        /// </summary>
        protected override void DrawLink(GraphicsInfoArgs e, BarControlViewInfo viewInfo, BarLinkViewInfo item)
        {
            DevExpress.Utils.Drawing.Animation.XtraAnimator.Current.DrawAnimationHelper(e.Cache, viewInfo.BarControl, item,
                new CustomBarLinkObjectPainter(DrawParameters.Controller as CustomBarAndDockingController), new BarLinkObjectInfoArgs(item), DrawLinkText, item);
        }

        /// <summary>
        /// Callback for the animation helper that draws only the link's text, using the link's own
        /// painter.
        /// </summary>
        void DrawLinkText(GraphicsCache cache, object info)
        {
            BarLinkViewInfo item = (BarLinkViewInfo)info;
            item.Painter.DrawLinkTextOnly(new BarLinkPaintArgs(cache, item, null));
        }
    }

}
