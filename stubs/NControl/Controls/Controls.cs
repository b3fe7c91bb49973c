// Replacement of NControl.Controls written for this project (the package is not served by the registry): FontAwesomeLabel and WizardLayout.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace NControl.Controls
{
    /// <summary>Label in the FontAwesome icon font; the constants are the icons' characters.</summary>
    public class FontAwesomeLabel : Label
    {
        public const string FAAngleRight = "\uf105";
        public const string FAEye = "\uf06e";
        public const string FAEyeSlash = "\uf070";

        public FontAwesomeLabel()
        {
            FontFamily = "FontAwesome";
        }
    }

    /// <summary>Shows one of its Pages at a time: the one at index Page.</summary>
    public class WizardLayout : ContentView
    {
        public static readonly BindableProperty PageProperty = BindableProperty.Create(
            nameof(Page), typeof(int), typeof(WizardLayout), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((WizardLayout)bindable).ShowPage());

        IList<View> _pages = new List<View>();

        public IEnumerable<View> Pages
        {
            get { return _pages; }
            set
            {
                _pages = (value ?? Enumerable.Empty<View>()).ToList();
                ShowPage();
            }
        }

        public int Page
        {
            get { return (int)GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }

        /// <summary>A page indicator is not drawn here; the flag is kept for the callers.</summary>
        public bool IsPagerVisible { get; set; } = true;

        void ShowPage()
        {
            Content = Page >= 0 && Page < _pages.Count ? _pages[Page] : null;
        }
    }
}
