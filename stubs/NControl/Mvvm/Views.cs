// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): views and binding helpers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace NControl.Mvvm
{
    /// <summary>
    /// Page of a view model: resolves its view model from the Container, binds to it (BindingContext, Title)
    /// and builds its contents with CreateContents.
    /// </summary>
    public abstract class BaseContentsView<TViewModel> : ContentPage where TViewModel : BaseViewModel
    {
        protected BaseContentsView()
        {
            ViewModel = Container.Resolve<TViewModel>();
            BindingContext = ViewModel;
            SetBinding(TitleProperty, new Binding(nameof(BaseViewModel.Title)));
            Content = CreateContents();
        }

        public TViewModel ViewModel { get; }

        protected abstract View CreateContents();

        /// <summary>The binding path of a view-model property, e.g. vm => vm.CurrentRoom.Name gives "CurrentRoom.Name".</summary>
        public string NameOf(Expression<Func<TViewModel, object>> property)
        {
            return PropertyNameHelper.GetPropertyName(property);
        }

        public string NameOf<TModel>(Expression<Func<TModel, object>> property)
        {
            return PropertyNameHelper.GetPropertyName(property);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModelStarter.Start(ViewModel);
        }
    }

    static class ViewModelStarter
    {
        /// <summary>Initializes a view model that nothing initialized yet (a root page), without waiting.</summary>
        internal static async void Start(BaseViewModel viewModel)
        {
            try
            {
                await viewModel.EnsureInitializedAsync(null);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"NControl.Mvvm: initializing {viewModel.GetType().Name} failed: {ex}");
            }
        }
    }

    public static class PropertyNameHelper
    {
        /// <summary>The member path of the expression: m => m.A.B gives "A.B".</summary>
        public static string GetPropertyName<T>(Expression<Func<T, object>> property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));

            var body = property.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;

            var names = new List<string>();
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }

            if (names.Count == 0 || !(body is ParameterExpression))
                throw new ArgumentException($"'{property}' is not a property path.", nameof(property));

            return string.Join(".", names);
        }
    }

    public static class BindingExtensions
    {
        /// <summary>Binds the property to the path on the binding context and returns the object.</summary>
        public static T BindTo<T>(this T bindable, BindableProperty property, string path,
            IValueConverter converter = null, string stringFormat = null) where T : BindableObject
        {
            bindable.SetBinding(property, new Binding(path, converter: converter, stringFormat: stringFormat));
            return bindable;
        }

        /// <summary>Binds the property of each created item to the path on the item.</summary>
        public static DataTemplate BindTo(this DataTemplate template, BindableProperty property, string path,
            IValueConverter converter = null, string stringFormat = null)
        {
            template.SetBinding(property, new Binding(path, converter: converter, stringFormat: stringFormat));
            return template;
        }
    }

    /// <summary>ListView that runs ItemSelectedCommand with the selected item and then clears the selection.</summary>
    public class ListViewEx : ListView
    {
        public static readonly BindableProperty ItemSelectedCommandProperty =
            BindableProperty.Create(nameof(ItemSelectedCommand), typeof(ICommand), typeof(ListViewEx));

        public ListViewEx()
        {
            ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem == null)
                    return;

                var command = ItemSelectedCommand;
                if (command != null && command.CanExecute(e.SelectedItem))
                    command.Execute(e.SelectedItem);

                SelectedItem = null;
            };
        }

        public ICommand ItemSelectedCommand
        {
            get { return (ICommand)GetValue(ItemSelectedCommandProperty); }
            set { SetValue(ItemSelectedCommandProperty, value); }
        }
    }

    public class BoolNegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }

    /// <summary>ObservableCollection that adds or replaces many items with one Reset notification.</summary>
    public class ObservableCollectionWithAddRange<T> : ObservableCollection<T>
    {
        public ObservableCollectionWithAddRange()
        {
        }

        public ObservableCollectionWithAddRange(IEnumerable<T> items) : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items)
                Items.Add(item);
            RaiseReset();
        }

        public void ReplaceRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var list = new List<T>(items); // the source may be this collection
            Items.Clear();
            foreach (var item in list)
                Items.Add(item);
            RaiseReset();
        }

        void RaiseReset()
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
