// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): the presenter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using PresentationMode = NControl.Mvvm.BaseModel.PresentationMode;

namespace NControl.Mvvm
{
    public interface IPresenter
    {
        /// <summary>Pushes the view model's view on the current navigation page, then initializes the view model.</summary>
        Task ShowViewModelAsync<TViewModel>(object parameter = null, bool animate = true) where TViewModel : BaseViewModel;

        /// <summary>
        /// Shows the view model's view modally in its own navigation page, then initializes the view model.
        /// <paramref name="dismissedCallback"/> gets the success flag given when the modal is dismissed.
        /// </summary>
        Task ShowViewModelModalAsync<TViewModel>(Action<bool> dismissedCallback = null, object parameter = null, bool animate = true)
            where TViewModel : BaseViewModel;

        /// <summary>Dismisses the topmost view model shown with the given mode (pop, or close the modal).</summary>
        Task DismissViewModelAsync(PresentationMode presentationMode = PresentationMode.Default, bool success = true);

        /// <summary>
        /// Shows an alert on the current page. With a cancel text the answer is whether accept was chosen;
        /// with none there is one button and the answer is true.
        /// </summary>
        Task<bool> ShowMessageAsync(string title, string message, string accept = "OK", string cancel = null);
    }

    /// <summary>
    /// Shows view models as their views (the page class deriving from BaseContentsView of the view model,
    /// normally FooView for FooViewModel) on the Xamarin.Forms navigation stack of Application.Current.MainPage:
    /// the MainPage itself when it is a NavigationPage, else the NavigationPage that is its Detail.
    /// </summary>
    public class Presenter : IPresenter
    {
        readonly Stack<ModalEntry> _modals = new Stack<ModalEntry>();
        static readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>();

        public async Task ShowViewModelAsync<TViewModel>(object parameter = null, bool animate = true)
            where TViewModel : BaseViewModel
        {
            HideMenu();
            var view = CreateView<TViewModel>(PresentationMode.Default, out var viewModel);
            await CurrentNavigation.PushAsync(view, animate);
            await viewModel.EnsureInitializedAsync(parameter);
        }

        public async Task ShowViewModelModalAsync<TViewModel>(Action<bool> dismissedCallback = null, object parameter = null, bool animate = true)
            where TViewModel : BaseViewModel
        {
            HideMenu();
            var view = CreateView<TViewModel>(PresentationMode.Modal, out var viewModel);
            var navigationPage = new NavigationPage(view);
            await MainPage.Navigation.PushModalAsync(navigationPage, animate);
            lock (_modals)
                _modals.Push(new ModalEntry { Page = navigationPage, DismissedCallback = dismissedCallback });
            await viewModel.EnsureInitializedAsync(parameter);
        }

        public async Task DismissViewModelAsync(PresentationMode presentationMode = PresentationMode.Default, bool success = true)
        {
            if (presentationMode == PresentationMode.Modal)
            {
                await DismissModalAsync(success);
                return;
            }

            var navigation = CurrentNavigation;
            if (navigation.NavigationStack.Count > 1)
            {
                var page = await navigation.PopAsync();
                Release(page);
            }
            else if (ModalCount > 0)
            {
                // the page is the root of a modal: closing it closes the modal
                await DismissModalAsync(success);
            }
        }

        public async Task<bool> ShowMessageAsync(string title, string message, string accept = "OK", string cancel = null)
        {
            var page = CurrentPage;
            if (cancel == null)
            {
                await page.DisplayAlert(title, message, accept ?? "OK");
                return true;
            }
            return await page.DisplayAlert(title, message, accept ?? "OK", cancel);
        }

        #region Navigation stack

        int ModalCount
        {
            get { lock (_modals) return _modals.Count; }
        }

        static Page MainPage =>
            Application.Current?.MainPage ?? throw new InvalidOperationException("The application has no MainPage to show view models on.");

        /// <summary>The navigation of the topmost modal, else of the main navigation page.</summary>
        INavigation CurrentNavigation
        {
            get
            {
                lock (_modals)
                    if (_modals.Count > 0)
                        return _modals.Peek().Page.Navigation;
                return MainNavigationPage(MainPage)?.Navigation ?? MainPage.Navigation;
            }
        }

        /// <summary>The page on top: the last page of the current navigation.</summary>
        Page CurrentPage
        {
            get
            {
                var stack = CurrentNavigation.NavigationStack;
                if (stack.Count > 0)
                    return stack[stack.Count - 1];
                return MainNavigationPage(MainPage)?.CurrentPage ?? MainPage;
            }
        }

        static NavigationPage MainNavigationPage(Page page)
        {
            switch (page)
            {
                case NavigationPage navigationPage: return navigationPage;
#pragma warning disable CS0618 // MasterDetailPage is what the app's MainPage is
                case MasterDetailPage masterDetail: return masterDetail.Detail as NavigationPage;
#pragma warning restore CS0618
                case FlyoutPage flyout: return flyout.Detail as NavigationPage;
                default: return null;
            }
        }

        static void HideMenu()
        {
            switch (Application.Current?.MainPage)
            {
#pragma warning disable CS0618
                case MasterDetailPage masterDetail: masterDetail.IsPresented = false; break;
#pragma warning restore CS0618
                case FlyoutPage flyout: flyout.IsPresented = false; break;
            }
        }

        async Task DismissModalAsync(bool success)
        {
            ModalEntry entry;
            lock (_modals)
            {
                if (_modals.Count == 0)
                    throw new InvalidOperationException("No view model is shown modally.");
                entry = _modals.Pop();
            }

            await MainPage.Navigation.PopModalAsync();
            foreach (var page in entry.Page.Navigation.NavigationStack.ToList())
                Release(page);
            entry.DismissedCallback?.Invoke(success);
        }

        /// <summary>A dismissed view's view model no longer receives messages.</summary>
        static void Release(Page page)
        {
            if (page?.BindingContext is BaseViewModel viewModel)
                MvvmApp.Current?.MessageHub?.Unsubscribe(viewModel);
        }

        class ModalEntry
        {
            public NavigationPage Page;
            public Action<bool> DismissedCallback;
        }

        #endregion

        #region View lookup

        static Page CreateView<TViewModel>(PresentationMode mode, out BaseViewModel viewModel) where TViewModel : BaseViewModel
        {
            var page = (Page)Activator.CreateInstance(ViewTypeFor(typeof(TViewModel)));
            viewModel = page.BindingContext as BaseViewModel
                ?? throw new InvalidOperationException($"{page.GetType().Name} has no view model as its binding context.");
            viewModel.PresentationMode = mode;
            return page;
        }

        /// <summary>
        /// The page class of the view model's assembly that derives from BaseContentsView&lt;TViewModel&gt;;
        /// among several, the one named after the view model without "Model".
        /// </summary>
        static Type ViewTypeFor(Type viewModelType)
        {
            lock (_views)
            {
                if (_views.TryGetValue(viewModelType, out var known))
                    return known;

                var baseView = typeof(BaseContentsView<>).MakeGenericType(viewModelType);
                var conventionalName = viewModelType.Name.EndsWith("ViewModel")
                    ? viewModelType.Name.Substring(0, viewModelType.Name.Length - "Model".Length)
                    : viewModelType.Name + "View";

                var candidates = viewModelType.Assembly.GetTypes()
                    .Where(t => !t.IsAbstract && baseView.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    .OrderBy(t => t.Name == conventionalName ? 0 : 1)
                    .ToList();

                if (candidates.Count == 0)
                    throw new InvalidOperationException(
                        $"No view for {viewModelType.Name}: expected a page class deriving from BaseContentsView<{viewModelType.Name}> (e.g. {conventionalName}).");

                return _views[viewModelType] = candidates[0];
            }
        }

        #endregion
    }
}
