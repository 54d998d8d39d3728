/*
 * Places a popup menu above its DropDownButton, centered on it, so that when the menu is shown
 * near the edge of an enclosing CreateTrendRobot it is pulled left to stay inside it. The
 * placement happens in CalcLocationInfo, which starts from the base location, adds a centering
 * offset, clamps the right edge to 10 pixels inside the nearest CreateTrendRobot ancestor, then
 * lifts the point by the popup and button heights. Without a DropDownButton the base placement is
 * used unchanged.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.MAT {
    // задача класса корректировка позиционирования PopupMenu в случаи если кнопка выходит за границы CreateTrendRobot
    public class PopupMenuDescendant : PopupMenu {

        public PopupMenuDescendant(IContainer container) : base(container) { }

        public PopupMenuDescendant() { }

        public PopupMenuDescendant(BarManager manager) : base(manager) { }

        protected override void ShowDXDropDownControlCore(
            System.Windows.Forms.Control control,
            System.Drawing.Point pos) {
            base.ShowDXDropDownControlCore(control, pos);
        }

        /// <summary>
        /// Button the menu is aligned to; leaving it null keeps the standard DevExpress placement.
        /// </summary>
        public DropDownButton DropDownButton { get; set; }

        protected override LocationInfo CalcLocationInfo(System.Drawing.Point p) {
            LocationInfo loc = base.CalcLocationInfo(p);
            if (DropDownButton == null)
                return loc;

            IPopup popup = base.SubControl;
            var popupWidth = popup.PopupForm.Width;
            // Integer division, e.g. button 100, popup 160 gives leftDx = -30, so the popup
            // overhangs 30 pixels on each side.
            var leftDx = (DropDownButton.Width - popupWidth) / 2; // центрируем относительно кнопки

            var creator = DropDownButton.Parent;
            // Walks up the parent chain; if no CreateTrendRobot is found, no right-edge clamping
            // happens.
            while (creator != null && !(creator is CreateTrendRobot)) {
                creator = creator.Parent;
            }

            if (creator is CreateTrendRobot) {
                // Example: loc.X 500, leftDx -30, popup 160 ends at 630; creator at X 400, width
                // 200 gives limit 590, so leftDx becomes -70.
                if (loc.Location.X + leftDx + popupWidth > creator.Location.X + creator.Width - 10) {
                    leftDx -= loc.Location.X + leftDx + popupWidth - (creator.Location.X + creator.Width - 10);
                }
            }

            var h = popup.PopupForm.Height + DropDownButton.Height; // сдвигаем вверх
            return new LocationInfo(new Point(loc.Location.X + leftDx, loc.Location.Y - h));
        }
    }
}
