/*
 * Draws a row of rounded, pill-shaped captions inside a grid cell and maps later clicks back to a
 * caption index. Draw lays out Items from left to right and records a hit rectangle for each
 * caption. OnClick tests points against the rectangles from the most recent Draw, so clicks only
 * work after a draw. MainColor must be set before Draw, because it creates the pens and brushes
 * that Draw uses.
 */
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GUI.Controls
{
	public class CellTabBar: IDisposable
	{
		#region fields & properties;
		/// <summary>
		/// -1 means no caption is selected.
		/// </summary>
		private int _selectedIndex = -1;

		private Brush _brush;
		private Pen _pen,_pen1;
		private Brush _brushFill;

		public IList<string> Items { get; set; }

		public int SelectedItemIndex
		{
			get => _selectedIndex;
			set
			{
				// Rejects indexes at or beyond Items.Count; negative values are accepted.
				if (value >= Items.Count)
					throw new InvalidOperationException();
				_selectedIndex = value;
			}
		}

		/// <summary>
		/// The setter creates a full-colour brush and pen for text and the selected outline, plus
		/// alpha-50 versions for unselected outlines and the selected fill.
		/// </summary>
		public Color MainColor 
		{
			get
			{
				return _pen.Color;
			}
			set
			{
				_brush = new SolidBrush(value);
				_pen = new Pen(_brush);
                _pen1 = new Pen(new SolidBrush(Color.FromArgb(50, value)));
                _brushFill = new SolidBrush(Color.FromArgb(50, value));
            }

		}
		#endregion

		private List<Rectangle> CaptionsBounds = new List<Rectangle>();

		private static StringFormat _format = new StringFormat()
		{
			Alignment = StringAlignment.Center,
			LineAlignment = StringAlignment.Center,
		};

		#region Drawing;
		public void Draw(int padding, RowCellCustomDrawEventArgs e)
		{
			Rectangle bounds = e.Bounds;
			Graphics graphics = e.Graphics;

			Rectangle rc  = new Rectangle();
			int currentLeft = bounds.Left;

			CaptionsBounds.Clear();

			for (int i = 0; i < Items.Count; i++)
			{
				string item = Items[i];

				// The measured width gets 8 px of padding. For example, 40 px of text gives a 48
				// px pill, and the next pill starts 48 + padding further right.
				Size itemSize = graphics.MeasureString(item, e.Appearance.Font).ToSize();
				itemSize.Width += 8;

				rc = new Rectangle(
					new Point(currentLeft, bounds.Top + (bounds.Height - itemSize.Height) / 2),
					itemSize);

				Pen pen = _pen;
				if (i != _selectedIndex)
                    pen = _pen1;

                using (GraphicsPath path = new GraphicsPath())
				{
					Rectangle draw = rc;
					// Two half-circle arcs with a diameter equal to the height, joined by
					// CloseFigure into a capsule shape.
					path.AddArc(new Rectangle(draw.Left, draw.Top, draw.Height, draw.Height), 90, 180);
					path.AddArc(new Rectangle(draw.Right - draw.Height + 1, draw.Top, draw.Height, draw.Height), -90, 180);
					path.CloseFigure();
					graphics.DrawPath(pen, path);
					if (i == _selectedIndex)
						graphics.FillPath(_brushFill, path);
				}
				e.Appearance.DrawString(e.Cache, item, rc, _brush, _format);

				// Widens the hit area to the left by padding/2 while keeping its right edge, and
				// adds 3 px above and below.
				rc.Width += padding / 2;
				rc.Height += 6;
				rc.X -= padding / 2;
				rc.Y -= 3;
				CaptionsBounds.Add(rc);

				currentLeft += itemSize.Width + padding;
			}

			// Marks the cell as painted, so the grid does not draw its default content over the
			// tabs.
			e.Handled = true;
		}
		#endregion;

		#region Mouse interaction support;

		/// <summary>
		/// The first rectangle containing the point wins. A click outside every caption keeps the
		/// old index, and the event fires only when the index changes.
		/// </summary>
		public void OnClick(Point point, Rectangle bounds)
		{
			int oldIndex = _selectedIndex;
			for (int i = 0; i < CaptionsBounds.Count; i++)
			{
				if (CaptionsBounds[i].Contains(point))
				{
					_selectedIndex = i;
					break;
				}
			}

			if (_selectedIndex == oldIndex)
				return;

			if (SelectionChanged == null)
				return;

			SelectionChanged(_selectedIndex);
		}

		public delegate void SelectionChangedHandler(int selectedItemIndex);

		public event SelectionChangedHandler SelectionChanged;

		#endregion;

		#region " IDisposable implementation "

		#region " IDisposable Support "
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Releases the brush and pen only when called from Dispose(); the finalizer path does
			// nothing.
			if (disposing)
			{
				if (_brush != null)
				{
					_brush.Dispose();
					_brush = null;
				}
				if (_pen != null)
				{
					_pen.Dispose();
					_pen = null;
				}
			}
		}

		~CellTabBar()
		{
			Dispose(false);
		}
		#endregion


		#endregion;
	}
}
