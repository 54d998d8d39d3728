using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfControls
{
	/// <summary>
	/// Содержит внутренний код пользовательского элемента управления для обратной связи
	/// </summary>
	public partial class FeedbackControl
	{
		#region Public events

		/// <summary>
		/// Событие нажатия на кнопку закрытия
		/// </summary>
		public event EventHandler CloseButtonClick;

		/// <summary>
		/// Событие нажатия на кнопку отправки обратной связи
		/// </summary>
		public event EventHandler<FeedbackEventArgs> SendButtonClick;

		#endregion

		#region Public properties

		// Выбранная оценка
		private int _selectedRating;
		/// <summary>
		/// Setting a value of zero or less does not hide the tags panel or disable the send button;
		/// once shown by a positive rating, they stay shown.
		/// </summary>
		public int SelectedRating
		{
			get { return _selectedRating; }
			set
			{
				_selectedRating = value;
				if (_selectedRating > 0)
				{
					TagsPanel.Visibility = Visibility.Visible;
					TagsLabel.Text = GetTagsLabel(_selectedRating);
					SendButton.IsEnabled = true;
				}
			}
		}

		#endregion

		#region Internal calculations

		// Коллекция контролов звездочек
		private Path[] _allStars;

		#endregion
		/// <summary>
		/// Конструктор
		/// </summary>
		public FeedbackControl()
		{
			InitializeComponent();
 
			// Stars are collected in panel order; each star's Tag must parse as an integer,
			// because hover and highlight compare stars by that number.
			_allStars = this.RatingPanel.Children.OfType<Path>().ToArray();
			// Name is the text shown in the list, and Value is the code sent in
			// FeedbackEventArgs.Tags.
			TagInfo[] tags = new TagInfo[] 
			{ 
				new TagInfo() { Name="Тарифы", Value="fees" },
				new TagInfo() { Name="Доступность инструментов", Value="symbols" },
				new TagInfo() { Name="Торговые поручения", Value="trade" },
				new TagInfo() { Name="Графики", Value="charts" },
				new TagInfo() { Name ="Позиции и портфель", Value="positions"},
				new TagInfo() { Name="Аналитика", Value ="analytics"},
				new TagInfo() { Name="Роботы", Value ="robots"}		
			}; 
			TagsList.ItemsSource = tags;
		}

		/// <summary>
		/// Обработчик наведения мыши на звездочку
		/// </summary>
		private void OnStarMouseEnter(object sender, MouseEventArgs e)
		{
			int mouseTag = int.Parse((sender as Path).Tag.ToString());
			// Hovering fills every star whose Tag is at most the hovered one, so hovering star 3
			// fills stars 1 to 3.
			foreach (Path star in _allStars.Where(x => int.Parse(x.Tag.ToString()) <= mouseTag))
			{
				star.Fill = Brushes.White;
				RatingLabel.Text = GetRatingLabel(mouseTag);
			}
		}

		/// <summary>
		/// Обработчик убирания мыши со звездочек
		/// </summary>
		private void OnStarMouseLeave(object sender, MouseEventArgs e)
		{
			HighlightRating();
		}

		/// <summary>
		/// Подсвечивает выбранные звездочки оценки
		/// </summary>
		private void HighlightRating()
		{
			// Only stars above the selected rating are cleared, so stars filled by hover at or
			// below it stay white; with rating 0 all five clear.
			foreach (Path star in _allStars.Where(x => int.Parse(x.Tag.ToString()) > SelectedRating))
			{
				star.Fill = Brushes.Transparent;
			}
			RatingLabel.Text = GetRatingLabel(SelectedRating);
		}

		/// <summary>
		/// Обработчик клика по звездочкам
		/// </summary>
		private void OnStarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The handler sits on the panel, so the star comes from OriginalSource; a click that
			// lands on a non-Path element gives null here.
			Path clickedStar = e.OriginalSource as Path;
			if (clickedStar == null)
				return;
			SelectedRating = int.Parse(clickedStar.Tag.ToString());
			// Highlighting runs after the rating is set, so it clears against the new value.
			this.HighlightRating();
		}

		/// <summary>
		/// Возваращает надпись для оценки
		/// </summary>
		private string GetRatingLabel(int rating)
		{
			switch (rating)
			{
				case 1:
					return "Очень плохо";
				case 2:
					return "Плохо";
				case 3:
					return "Слабо";
				case 4:
					return "Хорошо";
				case 5:
					return "Отлично";
				default:
					// Rating 0, before any click, gives an empty label.
					return string.Empty;
			}
		}

		/// <summary>
		/// Возвращает надпись с вопросом по тегам для текущей оценки
		/// </summary>
		private string GetTagsLabel(int rating)
		{
			switch (rating)
			{
				case 1:
					return "Что вызвало наибольше проблемы?";
				case 2:
				case 3:
					return "Что вас разочаровало?";
				case 4:
					return "Что необходимо доработать?";
				case 5:
					return "Что вам понравилось больше всего?";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Обработчик нажатия на кнопку закрытия
		/// </summary>
		private void OnCloseButtonClick(object sender, MouseButtonEventArgs e)
		{
			this.CloseButtonClick?.Invoke(this, null);
		}

		/// <summary>
		/// Обработчик нажатия на кнопку закрытия
		/// </summary>
		private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.CloseButtonClick?.Invoke(this, null);
		}

		/// <summary>
		/// Обработчик нажатия на кнопку отправки результата обратной связи
		/// </summary>
		private void OnSendButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// The event fires before the panels switch, so handlers still see the form as it was
			// filled in.
			this.SendButtonClick?.Invoke(this,
				new FeedbackEventArgs()
				{
					Comment = CommentTextBox.Text,
					Rating = SelectedRating,
					Tags = TagsList.SelectedItems.OfType<TagInfo>().Select(x => x.Value).ToArray(),
				});

			// After sending, the thank-you panel replaces the form, and the form is never shown
			// again by this control.
			SendedPanel.Visibility = Visibility.Visible;
			FeedbackPanel.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Аргументы события отправки обратной связи
		/// </summary>
		public class FeedbackEventArgs : EventArgs
		{
			public int Rating { get; set; }
			public string Comment { get; set; }
			public string[] Tags { get; set; }
		}


		/// <summary>
		/// Информация о тэге обратной связи
		/// </summary>
		public class TagInfo
		{
			public string Name { get; set; }
			public string Value{ get; set; }

		}
	}
}
