/*
 * Tracks which page of a fixed array a wizard shows. The next and previous commands only step the
 * page number. Its setter clamps the number into the array and, when Set reports a change,
 * announces CurrentPage and raises PageChanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using WpfControls.Common;

namespace WpfControls.Wizards
{
    /// <summary>
    /// Page state of WizardControl: the current page and its number, kept within the page list.
    /// </summary>
    public class WizardViewModel : BindableBase
    {
        private readonly UserControl[] pages;
        private int currentPageNumber;

        public WizardViewModel(UserControl[] pages)
        {
            this.pages = pages;
            NextCommand = new SimpleCommand(() => CurrentPageNumber++);
            PreviousCommand = new SimpleCommand(() => CurrentPageNumber--);
        }

        public event Action PageChanged;

        public ICommand NextCommand { get; }

        public ICommand PreviousCommand { get; }

        public UserControl CurrentPage => pages.Length == 0 ? null : pages[currentPageNumber];

        public int CurrentPageNumber
        {
            get => currentPageNumber;
            set
            {
                // Clamps into 0..Length-1. With 3 pages, 5 gives 2 and -1 gives 0, so Next on the
                // last page changes nothing and raises no event. With no pages, Min gives -1 and
                // Max brings it back to 0.
                if (Set(ref currentPageNumber, Math.Max(0, Math.Min(value, pages.Length - 1))))
                {
                    OnPropertyChanged(nameof(CurrentPage));
                    PageChanged?.Invoke();
                }
            }
        }
    }
}
